/*
 * Opens the pause overlay with the current score, the high score and the stored volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    [SerializeField]
    private Text currentScoreText;

    [SerializeField]
    private Text highScoreText;

    [SerializeField]
    private Slider volumeSlider;

    public void Open(int currentScore)
    {
        gameObject.SetActive(true);

        currentScoreText.text = string.Format("Current Score: {0}", currentScore);
        // The running game is not yet in the history, so a current score above the stored best is
        // shown as the high score.
        highScoreText.text = string.Format("High Score: {0}", currentScore < GameData.HighScore ? GameData.HighScore : currentScore);
        volumeSlider.value = GameData.MasterVolume;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
