/*
 * Spawns the prefab at this position after a one-second delay, then again after each random wait
 * between the minimum and maximum wait times.
 */
using UnityEngine;

public class RollingEmoteSpawner : MonoBehaviour
{
    public GameObject prefab;

    public float minWaitTime = 1f;

    public float maxWaitTime = 1f;

    private float clock = 1f;

    private void Update()
    {
        if (clock <= 0)
        {
            clock = Random.Range(minWaitTime, maxWaitTime);
            Instantiate(prefab, transform.position, Quaternion.identity);
        }
        else
        {
            clock -= Time.deltaTime;
        }
    }
}
