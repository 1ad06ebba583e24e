/*
 * Shows a preview of the next fruit to drop, copying its sprite, colour, scale and frame animation
 * from the prefab. Each new preview scales and spins in through curves over appearTime and spawns
 * a poof effect. Meanwhile Update bobs the object around its starting position and sways its
 * rotation, except during that intro. The onEnable and onDisable events fire when a preview is
 * shown or hidden.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public sealed class NextDropDisplay : MonoBehaviour
{
    private SpriteAnimation spriteAnimation;

    private SpriteRenderer spriteRenderer;

    private Vector3 scale;

    private Vector3 position;

    [SerializeField]
    private float appearTime = 0.3f;

    [SerializeField]
    private AnimationCurve appearScale;

    [SerializeField]
    private AnimationCurve appearRotation;

    public float bopSpeed = 1f;

    public float bopAmount = 1f;

    public float swaySpeed = 1f;

    public float swayAmount = 1f;

    public float swayOffset = 1f;

    public UnityEvent onEnable;

    public UnityEvent onDisable;

    private bool isAnimated;

    private void Awake()
    {
        // Bop offsets are added to this cached start, so the object never drifts.
        position = transform.position;
        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteAnimation = GetComponent<SpriteAnimation>();
    }

    public void SetNextDrop(Fruit prefab)
    {
        spriteRenderer.enabled = true;
        spriteRenderer.sprite = prefab.spriteRenderer.sprite;
        spriteRenderer.color = prefab.spriteRenderer.color;
        scale = prefab.transform.localScale;

        var otherAnimation = prefab.GetComponent<SpriteAnimation>();
        if (otherAnimation != null)
        {
            // Frames are copied into new SpriteFrame objects, so the display keeps its own array,
            // separate from the prefab's.
            spriteAnimation.animationLoop = otherAnimation.animationLoop
                .Select(x => new SpriteAnimation.SpriteFrame(x.sprite, x.waitTime))
                .ToArray();
            spriteAnimation.enabled = true;
        }
        else
        {
            spriteAnimation.enabled = false;
        }

        StartCoroutine(AppearAnimation());

        onEnable.Invoke();
    }

    public void Hide()
    {
        onDisable.Invoke();
        spriteRenderer.enabled = false;
        spriteAnimation.enabled = false;
    }

    private IEnumerator AppearAnimation()
    {
        isAnimated = true;

        spriteRenderer.transform.localScale = Vector3.zero;
        // Curve values blend from zero to this size, two-thirds of the way between unit scale and
        // the prefab's scale; inside the loop, the local float named scale is that blend factor,
        // not the field.
        Vector3 finalScale = Vector3.Lerp(Vector3.one, scale, 0.66f);
        ParticleSystemManager.CreatPoofParticles(transform.position, finalScale.x * 0.8f, 1.2f);

        float time = appearTime;
        float clock = 0f;
        while (clock < time)
        {
            float progress = Mathf.Clamp01(clock / time);
            float scale = appearScale.Evaluate(progress);
            float rotate = appearRotation.Evaluate(progress);
            spriteRenderer.transform.localScale = Vector3.Lerp(Vector3.zero, finalScale, scale);
            spriteRenderer.transform.localRotation = Quaternion.Euler(0, 0, rotate);

            clock += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        spriteRenderer.transform.localScale = finalScale;
        isAnimated = false;
    }

    private void Update()
    {
        float bopOffset = Mathf.Sin(Time.time * bopSpeed) * bopAmount;
        float swayOffset = Mathf.Sin(Time.time * swaySpeed + this.swayOffset) * swayAmount;
        transform.position = position + Vector3.up * bopOffset;
        
        // The SpriteRenderer sits on this same object, so the sway would overwrite the intro's
        // rotation; it is skipped while isAnimated is set.
        if (!isAnimated)
        { 
            transform.rotation = Quaternion.Euler(0f, 0f, swayOffset);
        }
    }
}
