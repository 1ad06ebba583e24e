/*
 * Turns 2D collisions into throttled impact sounds. CollisionAudio components are subscribed
 * through AddCollisionEvent. Each reported collision faster than 1 unit per second is queued in a
 * static set that merges both sides of the same contact. On each physics step, queued events at 2
 * or more play a fruit-on-fruit or a wall sound, and then the set is cleared. A real-time cooldown
 * lets at most one sound start every 0.1 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhysicsAudio : MonoBehaviour
{
    private static PhysicsAudio instance;
    private static HashSet<StoreCollisionEvent> collisionEvents = new HashSet<StoreCollisionEvent>();

    [SerializeField]
    private AudioSource audioSource;

    public AudioClipContainer dropCollision;

    public AudioClipContainer wallCollision;

    private float collisionAudioClock = 0;

    private void PlayCollisionAudio(AudioClipContainer audioClip)
    {
        if (audioClip == null)
        {
            return;
        }
        
        if (collisionAudioClock <= 0)
        {
            audioSource.PlayOneShot(audioClip, audioClip.volume);
            // Update counts the cooldown down with unscaled time, so it keeps running when the
            // time scale is changed or is zero.
            collisionAudioClock = 0.1f;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (collisionAudioClock > 0f)
        {
            collisionAudioClock -= Time.unscaledDeltaTime;
        }
    }

    private void FixedUpdate()
    {
        if (collisionEvents.Count == 0)
        {
            return;
        }

        foreach (var collisionEvent in collisionEvents) 
        {
            // Unity's null check is also true for colliders destroyed after the event was queued.
            if (collisionEvent.collider1 == null || collisionEvent.collider2 == null)
            {
                continue;
            }

            if (collisionEvent.velocity.magnitude >= 2f)
            {
                var fruit1 = collisionEvent.collider1.GetComponent<Fruit>();
                var fruit2 = collisionEvent.collider2.GetComponent<Fruit>();
                // Fruit against fruit uses dropCollision; any other pair, such as a fruit and a
                // wall, uses wallCollision.
                var audioClip = fruit1 != null && fruit2 != null ? dropCollision : wallCollision;

                PlayCollisionAudio(audioClip);
            }
        }

        collisionEvents.Clear();

    }

    public static void AddCollisionEvent(CollisionAudio collisionAudio)
    {
        collisionAudio.collisionEvent += OnCollision;
    }

    public static void RemoveCollisionEvent(CollisionAudio collisionAudio)
    {
        collisionAudio.collisionEvent -= OnCollision;
    }

    private static void OnCollision(Collision2D collision)
    {
        if (!instance.enabled)
        {
            return;
        }

        if (collision.relativeVelocity.magnitude > 1f)
        {
            collisionEvents.Add(new StoreCollisionEvent(collision));
        }
    }

    /// <summary>
    /// Equality ignores collider order, so the A-B and B-A reports of one contact are stored once,
    /// and the first stored velocity is kept.
    /// </summary>
    private struct StoreCollisionEvent
    {
        public Vector2 velocity;
        public Collider2D collider1;
        public Collider2D collider2;

        public StoreCollisionEvent(Collision2D collision)
        {
            velocity = collision.relativeVelocity;
            collider1 = collision.collider;
            collider2 = collision.otherCollider;
        }

        public override bool Equals(object obj)
        {
            StoreCollisionEvent compare = (StoreCollisionEvent)obj;

            if (obj is StoreCollisionEvent)
            {
                if (collider1 == compare.collider1 && collider2 == compare.collider2)
                {
                    return true;
                }

                if (collider1 == compare.collider2 && collider2 == compare.collider1)
                {
                    return true;
                }
            }

            return false;
        }

        public override int GetHashCode()
        {
            // A sum is symmetric, so swapped colliders get the same hash, which matches Equals.
            return collider1.GetHashCode() + collider2.GetHashCode();
        }
    }
}
