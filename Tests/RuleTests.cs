using UnityEngine;
using Xunit;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void Game_over_shows_a_lower_score_beside_the_high_score_and_an_equal_or_higher_one_as_new_high_score()
    {
        Player player = Play.NewGame();
        GameOverMenu menu = Play.Find<GameController>().gameOverMenu;

        menu.ShowMenu(40, 30);
        Assert.Contains("\nGame Over: Score \"30\" High Score \"40\" [Retry] [Menu]\n", player.Do("look"));
        menu.ShowMenu(40, 40);
        Assert.Contains("\nGame Over: New High Score \"40\" [Retry] [Menu]\n", player.Do("look"));
    }

    [Fact]
    public void Pause_shows_the_saved_high_score_until_the_current_score_passes_it()
    {
        Player player = Play.NewGame();
        GameData.AddGame(20, new Texture2D(64, 64));
        GameController controller = Play.Find<GameController>();

        controller.SetScore(10);
        player.Do("key Escape");
        Assert.Contains("High Score \"High Score: 20\"", player.Do("look"));
        player.Do("key Escape");
        controller.SetScore(30);
        player.Do("key Escape");
        Assert.Contains("High Score \"High Score: 30\"", player.Do("look"));
    }

    [Fact]
    public void Fruits_of_two_sizes_stay_apart_and_two_of_the_largest_vanish_for_their_score()
    {
        Player player = Play.NewGame();
        Fruit cherry = Play.Fruit(0, -1, -3.7f), grape = Play.Fruit(2, -0.25f, -3.5f);
        int largest = FruitContainer.Prefabs.Length - 1;
        Play.Fruit(largest, 0.5f, -2.6f);
        Play.Fruit(largest, 0.5f, 0.2f);

        player.Wait(4);

        Assert.Equal(new[] { cherry, grape }, Play.Fruits);
        Assert.Equal(GameUtilities.CalculateScore(largest), Play.Score);
    }

    [Fact]
    public void The_game_ends_only_after_more_than_a_second_above_the_line()
    {
        Player player = Play.NewGame();
        Play.Find<DeathTrigger>().transform.position = new Vector3(0, -5, 0);
        Fruit fruit = Play.Fruit(0, 0, -3.65f);
        while (!fruit.contact)
            player.Wait(0);

        player.Wait(0.9f);
        Assert.Empty(GameData.GetPlayedGames());
        player.Wait(0.2f);
        Assert.Single(GameData.GetPlayedGames());
    }
}
