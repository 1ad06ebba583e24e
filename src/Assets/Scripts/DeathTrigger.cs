/*
 * Ends the game when any playfield fruit that has touched something stays at or above this
 * trigger's height for more than one continuous second, and flags each such fruit to shake while
 * it is there.
 */
using UnityEngine;

public class DeathTrigger : MonoBehaviour
{
	private GameController gameController;

	private void Start()
	{
		gameController = FindFirstObjectByType<GameController>();
	}

	private float deathCounter = 0;
	private void Update()
	{
		bool overflow = false;
		foreach(Fruit fruit in DropManager.PlayfieldDrops)
		{
			if(fruit == null)
				continue;
			bool drop = fruit.transform.position.y >= (transform.position.y) && fruit.contact;
			fruit.isShaking = drop;
			if(drop)
				overflow = true;
		}
		if(overflow)
		{
			deathCounter += Time.deltaTime;
			if(deathCounter > 1)
			{
				gameController.GameOver();
				return;
			}
		}
		else
		{
			deathCounter = 0;
		}
	}
}
