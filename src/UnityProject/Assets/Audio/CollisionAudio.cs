/*
 * Registers with PhysicsAudio while enabled and forwards 2D collisions to collisionEvent, whose
 * empty default handler removes the need for a null check.
 */
using UnityEngine;

public delegate void Collision2DEvent(Collision2D collision);

public class CollisionAudio : MonoBehaviour
{
	private void OnEnable()
	{
		PhysicsAudio.AddCollisionEvent(this);
	}

	private void OnDisable()
	{
		PhysicsAudio.RemoveCollisionEvent(this);
	}


	public event Collision2DEvent collisionEvent = (collision) => { };

	private void OnCollisionEnter2D(Collision2D collision)
	{
		collisionEvent(collision);
	}
}
