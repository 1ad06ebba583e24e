using UnityEngine;

public class PhysicsExtension : MonoBehaviour
{
    public float depenetrationForce = 10f;

    private void FixedUpdate()
    {
        for (int i = 0; i < DropManager.PlayfieldDrops.Count; i++)
        {
            Fruit rigidbody1 = DropManager.PlayfieldDrops[i];

            if (rigidbody1 == null)
            {
                continue;
            }

            for (int j = i + 1; j < DropManager.PlayfieldDrops.Count; j++)
            {
                Fruit rigidbody2 = DropManager.PlayfieldDrops[j];

                if (rigidbody2 == null)
                {
                    continue;
                }

                Vector2 relative = rigidbody1.transform.position - rigidbody2.transform.position;
                float radius = (rigidbody1.transform.localScale.x + rigidbody2.transform.localScale.x) / 2f;
                
                if (relative.magnitude < radius * 0.8f)
                {
                    Vector2 force = relative.normalized * depenetrationForce;
                    
                    rigidbody1.rigidbody.AddForce(force);
                    rigidbody2.rigidbody.AddForce(-force);
                }
            }
        }
    }
}
