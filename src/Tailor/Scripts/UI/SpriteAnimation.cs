/*
 * Cycles sprites from animationLoop on whichever of a SpriteRenderer or Image sits on the object,
 * holding each for its waitTime. A fast 2D collision swaps in hitSprite for 0.3 seconds. While
 * overrideSprite is set, the loop keeps its timing but stops writing frames, then resumes from its
 * next frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpriteAnimation : MonoBehaviour
{
    [Serializable]
    public struct SpriteFrame
    {
        public Sprite sprite;

        public float waitTime;

        public SpriteFrame(Sprite sprite, float waitTime)
        {
            this.sprite = sprite;
            this.waitTime = waitTime;
        }
    }

    public SpriteFrame[] animationLoop;

    private SpriteRenderer spriteRenderer;

    private Image image;

    public Sprite hitSprite;

    private Sprite overrideSprite;

    private Coroutine animation;

    private Coroutine overrideSpriteAnimation;

    private void OnEnable()
    {
        image = GetComponent<Image>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Runs on each enable, starting again from the first frame.
        animation = StartCoroutine(Animation());
    }

    private void OnDisable()
    {
        if (animation != null)
        {
            StopCoroutine(animation);
        }
    }

    private IEnumerator Animation()
    {
        int index = 0;
        while (true)
        {
            // With an empty loop, or an index past a shortened array, it restarts at 0 and polls
            // each frame.
            if (animationLoop.Length != 0 && index < animationLoop.Length)
            {
                SpriteFrame frame = animationLoop[index];
                if (overrideSprite == null)
                {
                    if (spriteRenderer != null)
                    {
                        spriteRenderer.sprite = frame.sprite;
                    }
                    if (image != null)
                    {
                        image.sprite = frame.sprite;
                    }
                }
                index++;
                if (index >= animationLoop.Length)
                {
                    index = 0;
                }
                yield return new WaitForSeconds(frame.waitTime);
            }
            else
            {
                index = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    private IEnumerator OverrideSprite(Sprite sprite, float time)
    {
        // Needs a non-empty animationLoop and a SpriteRenderer. Only the renderer is changed, and
        // it is reset to the first frame, not the current one.
        Sprite startSprite = animationLoop[0].sprite;
        overrideSprite = sprite;
        if (overrideSprite != null)
        {
            spriteRenderer.sprite = overrideSprite;
        }
        yield return new WaitForSeconds(time);
        overrideSprite = null;
        spriteRenderer.sprite = startSprite;
        // Clearing the handle lets the next hard hit start a new override.
        overrideSpriteAnimation = null;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A relative speed above 3 triggers it. Hits during an active override are ignored.
        if (collision.relativeVelocity.magnitude > 3f && overrideSpriteAnimation == null)
        {
            overrideSpriteAnimation = StartCoroutine(OverrideSprite(hitSprite, 0.3f));
        }
    }
}
