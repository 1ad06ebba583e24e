/*
 * Cycles the sprite's colour through a gradient; progress wraps at 1, so a speed of 0.5 loops
 * every two seconds.
 */
using UnityEngine;

public class ColorOverTime : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    public Gradient gradient;

    public float speed = 1f;

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        float progress = (Time.time * speed) % 1;
        spriteRenderer.color = gradient.Evaluate(progress);
    }
}
