/*
 * Rebuilds the score list from GameData, sorted newest first or highest score first, with one
 * ScoreDisplay per game.
 */
using System.Linq;
using UnityEngine;

public class ScorePanel : MonoBehaviour
{
    [SerializeField]
    private Transform container;

    [SerializeField]
    private ScoreDisplay displayPrefab;

    public void Refresh(bool sortbyDate = true)
    {
        Clear();

        var playedGames = GameData.GetPlayedGames()
            .OrderByDescending(x => sortbyDate ? x.date : x.score);

        foreach (var game in playedGames)
        {
            var newDisplay = Instantiate(displayPrefab, container);
            // Every game whose score equals the high score is highlighted, so tied scores all get
            // the colour.
            newDisplay.Initalize(game, game.score == GameData.HighScore);
        }
    }

    public void Clear()
    {
        foreach (Transform child in container)
        {
            Destroy(child.gameObject);
        }
    }
}
