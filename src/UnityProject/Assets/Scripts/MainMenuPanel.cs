/*
 * Holds a default button object and two UnityEvent fields, nothing more.
 */
using UnityEngine;
using UnityEngine.Events;

public class MainMenuPanel : MonoBehaviour
{
	public GameObject defaultButton;
	public UnityEvent OnEnable;
	public UnityEvent OnDisable;
}
