/*
 * Sways the object around Z between -swayAmount and +swayAmount degrees. offset shifts the phase.
 */
using UnityEngine;

public class TitleAnimation : MonoBehaviour
{
    public float offset;

    public float swaySpeed = 1f;

    public float swayAmount = 1f;

    private void Update()
    {
        transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Sin(offset + Time.time * swaySpeed) * swayAmount);
    }
}
