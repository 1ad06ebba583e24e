/*
 * Pushes deeply overlapping fruits apart each physics step, checking every pair in
 * DropManager.PlayfieldDrops once and skipping null entries.
 */
using UnityEngine;

public class PhysicsExtension : MonoBehaviour
{
    public float depenetrationForce = 10f;

    private void FixedUpdate()
    {
        for (int i = 0; i < DropManager.PlayfieldDrops.Count; i++)
        {
            Fruit fruit1 = DropManager.PlayfieldDrops[i];

            if (fruit1 == null)
            {
                continue;
            }

            for (int j = i + 1; j < DropManager.PlayfieldDrops.Count; j++)
            {
                Fruit fruit2 = DropManager.PlayfieldDrops[j];

                if (fruit2 == null)
                {
                    continue;
                }

                Vector2 relative = fruit1.transform.position - fruit2.transform.position;
                // localScale.x is used as a fruit's diameter, so this is the centre distance at
                // which two fruits touch: scales 1 and 2 give 1.5, and pushing starts below 1.2.
                float radius = (fruit1.transform.localScale.x + fruit2.transform.localScale.x) / 2f;
                
                if (relative.magnitude < radius * 0.8f)
                {
                    Vector2 force = relative.normalized * depenetrationForce;
                    
                    fruit1.rigidbody.AddForce(force);
                    fruit2.rigidbody.AddForce(-force);
                }
            }
        }
    }
}
