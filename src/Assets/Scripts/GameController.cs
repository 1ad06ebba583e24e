/*
 * Runs one round. It picks the current and next fruit, moves the dropper with the mouse inside the
 * playfield, and spawns the fruit on click. It then waits for that fruit to touch something before
 * offering another. Score is kept here and broadcast through OnScoreUpdate. An unfinished round is
 * saved on quitting or when leaving for the menu, and Start clears the field and then restores any
 * saved round. GameOver freezes every fruit and pops them one by one before showing the results.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class GameController : MonoBehaviour
{
	public static GameController Instance {get; private set;}

	public Dropper dropper;
	public NextDropDisplay nextDropDisplay;
	public GameOverMenu gameOverMenu;
	public PauseMenu pauseMenu;

	public ThumbnailCapture thumbnailCapture;

	public float playfieldWidth = 4;
	public int maxFruitIndex = 5;

	public AudioSource sfxMain;
	public AudioClipContainer popAudio;

	private int nextFruit;

	private bool canDrop = true;
	private int dropFruit;
	private bool dropFlipped;
	private float dropFruitWidth;
	private Fruit lastFruit;

	private bool isGameOver = false;
	private int score;
	public UnityEvent<int> OnScoreUpdate;

	public void PlaySound(AudioClip clip, float volume = 1)
	{
		if(clip == null)
			return;
		sfxMain.PlayOneShot(clip, volume);
	}

	public void AddScore(int level)
	{
		score += GameUtilities.CalculateScore(level);
		OnScoreUpdate.Invoke(score);
	}

	public void SetScore(int value)
	{
		score = value;
		OnScoreUpdate.Invoke(score);
	}

	private bool isPaused = false;
	public void TogglePause()
	{
		isPaused =  !isPaused;
		Time.timeScale = isPaused ? 0 : 1;
		if(isPaused)
			pauseMenu.Open(score);
		else
			pauseMenu.Close();
	}

	private void SaveGame()
	{
		// Keying by Fruit lets the last dropped fruit be stored as the same PersistentFruit object
		// that sits in the drops list.
		Dictionary<Fruit, PersistentFruit> drops = DropManager.GetDrops().ToDictionary(x => x, x => new PersistentFruit(x));

		GameData.SaveLastGame(new SavedGame()
		{
			score = score,
			dropID = dropFruit,
			dropFlipped = dropFlipped,
			canDrop = canDrop,
			nextDropID = nextFruit,
			lastDroppedFruit = lastFruit == null ? null : drops.ContainsKey(lastFruit) ? drops[lastFruit] : null,
			drops = new List<PersistentFruit>(drops.Values),
		});
	}
	private void LoadGame()
	{
		SavedGame savedGame = GameData.LoadLastGame();
		// The save is consumed on load, so it is gone even if this round is never saved again.
		GameData.DeleteLastGame();
		if(savedGame == null)
			return;

		Dictionary<PersistentFruit, Fruit> drops = savedGame.drops.ToDictionary(x=>x, x=> DropManager.CreateNewDrop(x));
		lastFruit = null;
		if(savedGame.lastDroppedFruit != null && drops.ContainsKey(savedGame.lastDroppedFruit))
		{
			lastFruit = drops[savedGame.lastDroppedFruit];
		}
		dropFruit = savedGame.dropID;
		nextFruit = savedGame.nextDropID;
		dropFlipped = savedGame.dropFlipped;
		Fruit fruitResource = FruitContainer.Prefabs[dropFruit];
		Fruit nextFruitResource = FruitContainer.Prefabs[nextFruit];
		dropper.SetDrop(fruitResource.spriteRenderer.sprite,
						fruitResource.spriteRenderer.color, 
						fruitResource.transform.localScale,
						dropFlipped);
		nextDropDisplay.SetNextDrop(nextFruitResource);
		dropFruitWidth = fruitResource.transform.localScale.x;
		canDrop = savedGame.canDrop;
		// If the last fruit was still falling, the dropper stays hidden, and Update reopens it
		// once that fruit reports contact.
		if(!canDrop)
			dropper.Drop();
		else 
			dropper.Appear();
		SetScore(savedGame.score);
	}

	private void OnApplicationQuit()
	{
		if(!isGameOver)
			SaveGame();
	}

	public void SwitchToMainMenu()
	{
		if(!isGameOver)
			SaveGame();
		GameData.SaveGameData();
		GameData.SaveGames();
		GameManager.SwitchToMainmenu();
	}

	public void GameOver()
	{
		if(isGameOver)
			return;
		isGameOver = true;
		StartCoroutine(GameOverCoroutine());
	}

	private IEnumerator GameOverCoroutine()
	{
		int currentScore = score;
		Texture2D frame = thumbnailCapture.GetThumbnail();
		GameData.AddGame(currentScore, frame);
		nextDropDisplay.Hide();
		dropper.Drop();
		canDrop = false;
		List<Fruit> fruits = DropManager.GetDrops(); 
		// Turning off simulation stops the pile from moving or colliding during the pop sequence.
		fruits.ForEach(x=>x.GetComponent<Rigidbody2D>().simulated = false);

		yield return new WaitForSeconds(1);
		int i = 0;
		while(i < fruits.Count)
		{
			DropManager.KillDrop(fruits[i]);
			yield return new WaitForSeconds(Random.Range(0.07f, 0.12f));
			i++;
		}
		gameOverMenu.ShowMenu(GameData.HighScore, currentScore);
	}

	public void ResetGame()
	{
		foreach (Fruit fruit in DropManager.GetDrops())
		{
			if(fruit == null)
				continue;
			Destroy(fruit.gameObject);
		}
		isGameOver = false;
		// Leaving canDrop false lets Update draw a fruit and show the dropper once the last fruit
		// is gone or has touched something.
		canDrop = false;
		GetNextFruit();
		SetScore(0);
		gameOverMenu.Close();
	}

	private void GetNextFruit()
	{
		dropFruit = nextFruit;
		// The integer Random.Range excludes its upper bound, so indices run from 0 to
		// maxFruitIndex - 1, which is 0 to 4 by default.
		nextFruit = Random.Range(0, maxFruitIndex);
			
		Fruit fruitResource = FruitContainer.Prefabs[dropFruit];
		Fruit nextFruitResource = FruitContainer.Prefabs[nextFruit];
		dropFlipped = Random.value > 0.5f;
		dropper.SetDrop(fruitResource.spriteRenderer.sprite,
						fruitResource.spriteRenderer.color, 
						fruitResource.transform.localScale,
						dropFlipped);
		nextDropDisplay.SetNextDrop(nextFruitResource);
		dropFruitWidth = fruitResource.transform.localScale.x;
	}

	private void Awake()
	{
		GameController.Instance = this;
	}

	void Start()
	{
		ResetGame();
		// Resetting first leaves a fresh round when there is no save, and LoadGame then overwrites
		// the fruit, the score and the dropper state.
		LoadGame();
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			TogglePause();
		}

		if(isGameOver || isPaused)
			return;

		if(!canDrop)
		{
			if(lastFruit != null)
			{
				// The next fruit is offered only after the previous one has touched something.
				canDrop = lastFruit.contact;
			} 
			else
				canDrop = true;

			if(canDrop)
			{
				GetNextFruit();
				dropper.Appear();
			}
		}

		if(dropper.isActive)
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// This keeps the held fruit inside the walls. With a width of 4 and a fruit width of
			// 1, x is limited to ±1.5.
			float borderPos = (playfieldWidth - dropFruitWidth)/2;
			float x = Mathf.Clamp(pos.x, -borderPos, borderPos);
			dropper.transform.position = new Vector3(x, transform.position.y, 0);

		}
		if(Input.GetMouseButtonDown(0) && canDrop)
		{
			lastFruit = DropManager.CreateNewDrop(dropFruit, dropper.DropRootTransform.position, dropper.DropRootTransform.rotation, dropFlipped);
			canDrop = false;
			dropper.Drop();
		}
	}
}
