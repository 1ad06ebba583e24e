/*
 * Decorative fruit that takes the look of a random fruit prefab, rolls left across the screen and
 * is destroyed once it passes x = -12.
 */
using UnityEngine;

public class RollingEmote : MonoBehaviour
{
    private const float maxDistance = 12f;

    public float linearVelocity = 1f;

    public float radius = 0.5f;

    public Transform rollingTransform;

    public SpriteRenderer spriteRenderer;

    public Transform shadow;

    public Fruit[] prefabs;

    private void Start()
    {
        linearVelocity *= Random.Range(0.8f, 1f);
        Fruit prefab = prefabs[Random.Range(0, prefabs.Length)];

        if (prefab != null)
        {
            // Two-thirds of the way from 1 to the prefab's scale: a prefab scale of 3 gives about
            // 2.33, and the radius becomes half of that.
            rollingTransform.localScale = Vector3.Lerp(Vector3.one, prefab.transform.localScale, 0.666f);
            shadow.localScale *= rollingTransform.localScale.x;
            radius = rollingTransform.localScale.x / 2f;
            spriteRenderer.sprite = prefab.spriteRenderer.sprite;
            spriteRenderer.color = prefab.spriteRenderer.color;
            spriteRenderer.flipX = Random.value > 0.5f;
            rollingTransform.localRotation = Quaternion.Euler(0f, 0f, Random.value * 360f);
            rollingTransform.localPosition = Vector3.up * radius;
        }
    }

    private void Update()
    {
        // v / r gives radians per second for rolling without slipping: v 1 and r 0.5 give 2 rad/s,
        // about 115° per second.
        float angularVelocity = (linearVelocity / radius) * Mathf.Rad2Deg;
        rollingTransform.Rotate(0f, 0f, angularVelocity * Time.deltaTime);
        transform.position += Vector3.left * linearVelocity * Time.deltaTime;

        if (transform.position.x < -maxDistance)
        {
            Destroy(gameObject);
        }
    }
}
