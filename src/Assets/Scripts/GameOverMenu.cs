/*
 * Shows the results panel. A score equal to or above the high score raises OnNewHighScore;
 * otherwise the high score text is filled in and OnNewScore is raised.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public sealed class GameOverMenu : MonoBehaviour
{
	[SerializeField] private Text highscoreValueText = default;
	public UnityEvent<string> OnNewScore;
	public UnityEvent<string> OnNewHighScore;

	public void ShowMenu(int highScore, int newScore)
	{
		gameObject.SetActive(true);

		if (newScore >= highScore)
			OnNewHighScore.Invoke(newScore.ToString("0"));
		else
		{
			highscoreValueText.text = highScore.ToString("0");
			OnNewScore.Invoke(newScore.ToString("0"));
		}
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
