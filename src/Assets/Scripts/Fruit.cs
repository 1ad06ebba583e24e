/*
 * Component on each playfield fruit. Init records its size, flip and mass and can pop it in, and
 * each collision with another fruit asks DropManager to merge the pair. contact becomes true on
 * any collision and is read elsewhere to gate dropping and game over. isShaking jitters the fruit
 * for rendering only: it is offset before each camera renders and put back after rendering.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fruit : MonoBehaviour
{
	public bool isShaking = false;
	private Vector3 preRenderPos;

	private void PreRender(Camera camera)
	{
		preRenderPos = transform.position;
		if(isShaking)
		{
			// Using a different frequency on each axis keeps the 0.01-unit jitter from tracing a
			// straight diagonal.
			transform.position += Vector3.up * Mathf.Sin(Time.time * 73f) * 0.01f;
			transform.position += Vector3.right * Mathf.Sin(Time.time * 54f) * 0.01f;
		}
	}
	private void PostRender(Camera camera)
	{
		transform.position = preRenderPos;
	}

	private void OnEnable()
	{
		Camera.onPreRender += PreRender;
		Camera.onPostRender += PostRender;
	}
	private void OnDisable()
	{
		Camera.onPreRender -= PreRender;
		Camera.onPostRender -= PostRender;
	}

	public float visualSize {get; private set;}


	private int size;
	public int Size => size;

	public bool flipped { get; private set; }
	public bool contact { get; private set; }
	public Color particleColor;

	private SpriteRenderer m_spriteRenderer;
	public SpriteRenderer spriteRenderer
	{
		get
		{
			if(m_spriteRenderer == null)
			{
				m_spriteRenderer = GetComponent<SpriteRenderer>();
			}
			return m_spriteRenderer;
		}
	}
	private Rigidbody2D m_rigidbody;
	public new Rigidbody2D rigidbody
	{
		get
		{
			if(m_rigidbody == null)
			{
				m_rigidbody = GetComponent<Rigidbody2D>();
			}
			return m_rigidbody;
		}
	}

	public void Init(int size, bool flipped, bool animate = true)
	{
		visualSize = transform.localScale.x;

		// Mass lies halfway between 1 and the x scale, so a scale of 2 gives a mass of 1.5.
		rigidbody.mass = Mathf.Lerp(1, transform.localScale.x, 0.5f);

		this.size = size;
		this.flipped = flipped;
		this.spriteRenderer.flipX = flipped;
		if(animate)
			StartCoroutine(StartAnimation());
	}

	private IEnumerator StartAnimation()
	{
		Vector3 scale = transform.localScale;
		float time = 0.06f;
		float clock = 0;
		while(clock < time)
		{
			float t = Mathf.Clamp01(clock / time);
			// The square-root curve grows the fruit fast at first. At t = 0.25 it is already half
			// size.
			transform.localScale = scale * Mathf.Pow(t, 0.5f);
			clock += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		transform.localScale = scale;
	}

	/// <summary>
	/// Run from the context menu, this pulls each collider point a third of the way toward the
	/// point at radius 0.5 that sits at the nearest multiple of step degrees.
	/// </summary>
	[ContextMenu("Round Collider")]
	private void RoundCollider()
	{
		PolygonCollider2D collider = GetComponent<PolygonCollider2D>();
		if(collider == null)
			return;
		Vector2[] points = collider.points;
		float step = 360/points.Length;
		for(int i = 0; i < points.Length;i++)
		{
			float angle = Vector3.SignedAngle(Vector2.up, points[i], Vector3.forward);
			angle = Mathf.Round(angle/ step) * step;
			Vector3 newPoint = Quaternion.Euler(0, 0, angle) * Vector2.up * 0.5f;
			points[i] = Vector2.Lerp(points[i], newPoint, 0.33f);
		}
		collider.points = points;
	}
	private void OnCollisionEnter2D(Collision2D collision) 
	{
		contact = true;
		if(collision.collider == null)
			return;
		Fruit otherDrop = collision.collider.GetComponent<Fruit>();
		if(otherDrop == null)
			return;

		DropManager.CombineDrops(this, otherDrop);
	}
}
