/*
 * Forwards score updates to the serialized PointCounter. Start and Update do nothing.
 */
using UnityEngine;

public class UiController : MonoBehaviour
{
    [SerializeField]
    private PointCounter pointCounter;

    public void UpdateScore(int newScore)
    {
        pointCounter.SetPoints(newScore);
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
