/*
 * Spins the object about z at speed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour 
{
	public float speed = 1f;
	
	void Update()
    {
		transform.Rotate(0, 0, speed * Time.deltaTime);
	}
	
}
