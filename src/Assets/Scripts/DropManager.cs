/*
 * Keeps the static list of playfield fruit, and spawns, merges and removes fruit through it. When
 * two touching fruit of equal size merge, one fruit of the next size replaces them at their
 * midpoint, and OnDropCombined is raised with the old size. Every spawn goes through the
 * Instantiate overload, which adds the new fruit to the list. Static members reach the instance
 * stored in Awake, so they need an awakened DropManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class DropManager : MonoBehaviour
{
	private static DropManager instance;
	public UnityEvent<int> OnDropCombined;
	[SerializeField] private List<Fruit> playfieldDrops = new List<Fruit>();

	[SerializeField] private AudioSource dropAudioSource;
	[SerializeField] private AudioClipContainer dropAudioClips;
	public static List<Fruit> PlayfieldDrops => instance.playfieldDrops;
	public static List<Fruit> GetDrops() => new List<Fruit>(instance.playfieldDrops);

	private void Awake()
	{
		DropManager.instance = this;
	}

	public static void KillDrop(Fruit drop)
	{
		if (drop == null)
			return;
		ParticleSystemManager.CreatePopParticles(drop);
		instance.dropAudioSource.PlayOneShot(instance.dropAudioClips, instance.dropAudioClips.volume);
		PlayfieldDrops.Remove(drop);
		Destroy(drop.gameObject);
	}

	public static void CombineDrops(Fruit drop1, Fruit drop2)
	{
		if (drop1 == null || drop2 == null || drop1 == drop2)
			return;

		if(drop1.Size != drop2.Size)
			return;

		// Both fruit in a collision call this method. The first call removes both from the list,
		// so the second call stops here and the pair merges only once.
		if(!PlayfieldDrops.Contains(drop1) || !PlayfieldDrops.Contains(drop2))
			return;

		PlayfieldDrops.Remove(drop1);
		PlayfieldDrops.Remove(drop2);
		
		int oldLevel = drop1.Size;
		int newLevel = oldLevel + 1;

		// At the last prefab index the pair is destroyed with no replacement. For example, with 11
		// prefabs, two size-10 fruit simply vanish.
		if (newLevel < FruitContainer.Prefabs.Length)
		{
			Vector3 pos = (drop1.transform.position + drop2.transform.position)/2;

			Rigidbody2D rb1 = drop1.rigidbody;
			Rigidbody2D rb2 = drop2.rigidbody;

			// The merged fruit moves at a quarter of the summed velocities plus one unit upward,
			// and spins at a quarter of the summed angular velocities.
			Vector2 v = Vector2.Lerp(rb1.velocity, rb2.velocity, 0.5f) * 0.5f + Vector2.up;
			float w = Mathf.Lerp(rb1.angularVelocity, rb2.angularVelocity, 0.5f) * 0.5f;
			float rot = Mathf.LerpAngle(rb1.rotation, rb2.rotation, 0.5f);

			Fruit nfruit = CreateNewDrop(newLevel, pos, rot, v, w, Random.value > 0.5f);
			ParticleSystemManager.CreatePopParticles(nfruit);
			ParticleSystemManager.CreatPoofParticles(pos, Mathf.Lerp(nfruit.visualSize, 0.5f, 0.5f), 2);
		}

		Destroy(drop1.gameObject);
		Destroy(drop2.gameObject);
		instance.OnDropCombined.Invoke(oldLevel);
		instance.dropAudioSource.PlayOneShot(instance.dropAudioClips, instance.dropAudioClips.volume);
	}

	public static Fruit CreateNewDrop(PersistentFruit savedDrop) => CreateNewDrop(savedDrop.id, savedDrop.position, savedDrop.rotation, savedDrop.velocity, savedDrop.angularVelocity, savedDrop.flipped, false);

	public static Fruit CreateNewDrop(int level, Vector3 position, float rotation, Vector3 velocity, float angularVelocity, bool flipped, bool animated = true)
	{
		Fruit fruit = CreateNewDrop(level, position, Quaternion.identity, flipped, animated);

		Rigidbody2D rigidbody = fruit.rigidbody;
		rigidbody.rotation = rotation;
		rigidbody.velocity = velocity;
		rigidbody.angularVelocity = angularVelocity;

		return fruit;
	}

	public static Fruit CreateNewDrop(int level, Vector3 position, Quaternion rotation, bool flipped, bool animated = true)
	{
		Fruit fruit = Instantiate(FruitContainer.Prefabs[level], position, rotation);
		fruit.Init(level, flipped, animated);
		PlayfieldDrops.Add(fruit);
		return fruit;
	}
}
