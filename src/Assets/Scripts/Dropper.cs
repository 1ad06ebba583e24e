/*
 * Drives the holder that shows the fruit about to be dropped. SetDrop sets its sprite, Appear
 * grows it in along a scale curve and a rotation curve, and Drop shrinks it away and then
 * deactivates the object. Each frame, Update derives velocity and acceleration from how far the
 * transform moved and plays a whoosh on sharp acceleration. It also feeds that velocity into two
 * damped springs, whose x values tilt the character and the fishing line so they swing behind the
 * motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dropper : MonoBehaviour
{
	[SerializeField] private SpriteRenderer dropRenderer = default;
	[SerializeField] private Transform droppingPoint;

	[SerializeField] private Transform animationRoot;
	[SerializeField] private Transform peepo = default;
	[SerializeField] private Transform fishingLine = default;

	[SerializeField] private float velocityMultiplier = default;
	[SerializeField] private float springMultiplier = default;
	[SerializeField] private float damperMultiplier = default;

	[SerializeField] private float fishingLineVelocity = default;
	[SerializeField] private float fishingLineSpring = default;
	[SerializeField] private float fishingLineDamper = default;

	private Vector3 lastPos = default;

	private Vector3 velocity = default;
	private Vector3 peepoVelocity = default;
	private Vector3 peepoPosition = default;
	private Vector3 fLineVelocity = default;
	private Vector3 fLinePosition = default;

	public Transform DropRootTransform => droppingPoint.transform;
	public bool isActive { get; private set; }
	public float appearScaleAnimationTime = 0.2f;

	public AnimationCurve appearScaleAnimation;
	public AnimationCurve appearRotationAnimation;

	private Coroutine startAnimation;
	private Coroutine closeAnimation;


	public void SetDrop(Sprite sprite, Color color, Vector3 size, bool flipped)
	{
		dropRenderer.sprite = sprite;
		dropRenderer.color = color;
		dropRenderer.transform.localScale = size;
		dropRenderer.flipX = flipped;
	}

	private IEnumerator StartAnimation()
	{
		fishingLine.gameObject.SetActive(true);
		animationRoot.localScale = Vector3.zero;
		// The loop can end before t reaches 1, so rotation and scale are set to exactly identity
		// and one afterwards, whatever the curves return.
		float time = appearScaleAnimationTime;
		float clock = 0;
		while(clock < time)
		{
			float t = Mathf.Clamp01(clock / time);
			animationRoot.localScale = Vector3.one * appearScaleAnimation.Evaluate(t);
			animationRoot.rotation = Quaternion.Euler(0, 0, appearRotationAnimation.Evaluate(t));
			clock += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		animationRoot.rotation = Quaternion.identity;
		animationRoot.localScale = Vector3.one;
	}

	private IEnumerator CloseAnimation()
	{
		fishingLine.gameObject.SetActive(false);
		animationRoot.localScale = Vector3.one;
		float time = 0.2f;
		float clock = 0;
		while(clock < time)
		{
			float t = Mathf.Clamp01(clock / time);
			// The square root of 1 - t shrinks the holder slowly at first and fast at the end. At
			// t = 0.75 the scale is 0.5.
			animationRoot.localScale = Vector3.one * Mathf.Pow(1-t, 0.5f);
			clock += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		gameObject.SetActive(false);
	}

	public void Appear()
	{
		isActive = true;
		gameObject.SetActive(true);
		// Stopping a close that is still running keeps its final SetActive(false) from hiding the
		// dropper that was just shown.
		if(closeAnimation != null)
			StopCoroutine(closeAnimation);
		startAnimation = StartCoroutine(StartAnimation());

		if(newDropAudioVolume > 0)
			audioSource.PlayOneShot(newDropAudio, newDropAudioVolume);
		// Update does not run while the object is hidden, so lastPos is stale here. Resetting it
		// and the springs prevents a velocity spike on the first frame.
		peepoVelocity = peepoPosition = fLineVelocity = fLinePosition = lastVelocity = acceleration = Vector3.zero;
		lastPos = transform.position;
		// Blocks the whoosh for half a second after the dropper appears.
		whooshCountdown = 0.5f;
	}

	public void Drop()
	{
		ParticleSystemManager.CreatPoofParticles(transform.position, 0.5f, 1, false);
		isActive = false;
		if(startAnimation != null)
			StopCoroutine(startAnimation);
		// A coroutine cannot start on an inactive object, so the close is skipped when the dropper
		// is already hidden.
		if(gameObject.activeSelf)
			closeAnimation = StartCoroutine(CloseAnimation());
		if(dropAudioVolume > 0)
			audioSource.PlayOneShot(dropAudio, dropAudioVolume);
	}

	[SerializeField] private AudioSource audioSource;
	[SerializeField] private AudioClip dropAudio;
	[SerializeField, Range(0, 1)] private float dropAudioVolume;
	[SerializeField] private AudioClip newDropAudio;
	[SerializeField, Range(0, 1)] private float newDropAudioVolume;
	[SerializeField] private AudioClip whoosh;

	private float whooshCountdown = 0;
	private Vector3 lastVelocity;
	private Vector3 acceleration;
	private void Update()
	{
		// Paused frames skip all motion, so the springs hold still.
		if(Time.timeScale <= 0)
			return;
		Vector3 currentPos = transform.position;

		velocity = currentPos - lastPos;
		if(Time.deltaTime > 0)
			velocity /= Time.deltaTime;

		lastPos = currentPos;

		acceleration = velocity - lastVelocity;
		if(Time.deltaTime > 0)
			acceleration /= Time.deltaTime;

		lastVelocity = velocity;

		// The whoosh volume starts at 1/6 at the 300 threshold. For example, an acceleration of
		// 400 gives (400-250)/300 = 0.5, and 550 or more plays at full volume.
		if(acceleration.magnitude > 300 && whooshCountdown <= 0)
		{
			audioSource.PlayOneShot(whoosh, Mathf.Clamp01((acceleration.magnitude - 250)/300));
			// The next whoosh waits 40% of the clip's length. The wait is counted in unscaled
			// time.
			whooshCountdown = whoosh.length * 0.4f;
		}

		if(whooshCountdown > 0)
			whooshCountdown -= Time.unscaledDeltaTime;

		// Each step of the spring works in order: velocity pushes it, position pulls it back,
		// damping bleeds off speed, and then position integrates the new velocity.
		peepoVelocity += velocity * (velocityMultiplier * Time.deltaTime);
		peepoVelocity -= peepoPosition * (springMultiplier * Time.deltaTime);
		peepoVelocity -= peepoVelocity * (damperMultiplier * Time.deltaTime);
		peepoPosition += peepoVelocity * Time.deltaTime;

		fLineVelocity += velocity * (fishingLineVelocity * Time.deltaTime);
		fLineVelocity -= fLinePosition * (fishingLineSpring * Time.deltaTime);
		fLineVelocity -= fLineVelocity * (fishingLineDamper * Time.deltaTime);
		fLinePosition += fLineVelocity * Time.deltaTime;

		peepo.localRotation = Quaternion.Euler(0, 0, peepoPosition.x);
		fishingLine.localRotation = Quaternion.Euler(0, 0, fLinePosition.x);
	}
}
