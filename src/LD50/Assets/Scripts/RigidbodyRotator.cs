/*
 * Spins a 2D rigidbody by applying a constant torque every physics step. The direction is reversed
 * for sprites flipped on X, and the component disables itself when no Rigidbody2D exists.
 */
using UnityEngine;

public class RigidbodyRotator : MonoBehaviour
{
    private Rigidbody2D rigidbody;

    public float torque;

    private void Start()
    {
        rigidbody = GetComponent<Rigidbody2D>();
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

        if (spriteRenderer != null && spriteRenderer.flipX)
        {
            torque = -torque;
        }

        if (rigidbody == null)
        {
            enabled = false;
        }
    }

    private void FixedUpdate()
    {
        rigidbody.AddTorque(torque);
    }
}
