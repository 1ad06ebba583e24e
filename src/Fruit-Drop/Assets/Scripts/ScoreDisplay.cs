/*
 * Fills one row of the score list with a played game's score, thumbnail and date, and colours the
 * score when it is the high score.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ScoreDisplay : MonoBehaviour
{
    [SerializeField]
    private RawImage thumbnail;

    [SerializeField]
    private Text scoreText;

    [SerializeField]
    private Text dateText;

    [SerializeField]
    private Color highScoreColor;

    private readonly string[] months = new string[]
    {
        "JAN",
        "FEB",
        "MAR",
        "APR",
        "MAY",
        "JUN",
        "JUL",
        "AUG",
        "SEP",
        "OCT",
        "NOV",
        "DEC"
    };

    public void Initalize(PlayedGame playedGame,  bool isHighScore)
    {
        scoreText.text = playedGame.score.ToString("0");
        if (isHighScore)
        {
            scoreText.color = highScoreColor;
        }

        DateTime dateTime = DateTime.FromFileTime(playedGame.date);
        // Month - 1 maps months 1–12 onto the array; the day is padded to two digits and the year
        // to four.
        string date = string.Format("{0} {1:00}, {2:0000}", months[dateTime.Month - 1], dateTime.Day, dateTime.Year);
        // Invariant culture keeps the AM/PM marker in English; hh is the 12-hour clock.
        string time = string.Format(CultureInfo.InvariantCulture, "{0:hh:mm tt}", dateTime);
        dateText.text = date + "\n" + time;

        if (playedGame.thumbnail != null)
        {
            thumbnail.texture = playedGame.thumbnail;
        }
    }
}
