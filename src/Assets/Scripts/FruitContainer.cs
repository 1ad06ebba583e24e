/*
 * Asset listing the fruit prefabs by size index, read through its singleton.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Fruit Container")]
public class FruitContainer : SingletonScriptableObject<FruitContainer>
{
	public Fruit[] FruitPrefabs;

	public static Fruit[] Prefabs => Instance.FruitPrefabs;
}
