using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Steganography;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job of the game, played through the scenes that Example/ builds.</summary>
public class JobTests
{
    [Fact]
    public void Boot_keeps_the_GameManager_applies_the_saved_settings_and_opens_the_main_menu()
    {
        Play.Start();
        GameData.MasterVolume = 0.25f;
        GameData.FullscreenMode = 2;
        GameData.SaveGameData();

        Play.Start(Application.dataPath);

        Assert.Equal("MainMenu", Host.scene);
        Assert.NotNull(Play.Find<GameManager>());
        Assert.Equal((0.25f, FullScreenMode.FullScreenWindow), (AudioListener.volume, Screen.fullScreenMode));
    }

    [Fact]
    public void Main_menu_opens_the_start_panel_on_its_default_button_and_buttons_switch_panels()
    {
        Player player = Play.Start();
        string look = player.Do("look");
        Assert.Contains("\nMain: [New Game] [Options] [Scores] [Quit]\n", look);
        Assert.DoesNotContain("Options:", look);
        Assert.Contains("sounds: button", look);

        player.Do("press Options");
        Assert.Matches("\nOptions: Volume .*\npointer", player.Do("look"));
        player.Do("press Back");
        Assert.Contains("\nMain:", player.Do("look"));
        player.Do("press Scores");
        Assert.Matches("\nScores: .*\npointer", player.Do("look"));
    }

    [Fact]
    public void New_game_deletes_the_saved_game_and_starts_an_empty_playfield()
    {
        Player player = Play.Start();
        GameData.SaveLastGame(new SavedGame { drops = new List<PersistentFruit>(), canDrop = true });

        player.Do("press New Game");
        player.Wait(0.5f);

        Assert.False(GameData.HasSavedGame());
        string look = player.Do("look");
        Assert.Matches("scene: Game\n.*\nfruits:\ndropper: \\w+ at .*; next: \\w+", look);
        Assert.Equal(0, Play.Score);
    }

    [Fact]
    public void The_dropper_follows_the_mouse_inside_the_playfield_and_the_next_fruit_comes_after_a_touch()
    {
        Player player = Play.NewGame();
        GameController controller = Play.Find<GameController>();
        player.Do("mouse 800 300");
        float width = controller.dropper.DropRootTransform.localScale.x;
        Assert.Equal((controller.playfieldWidth - width) / 2, controller.dropper.transform.position.x, 3);

        player.Do("mouse 400 300");
        player.Do("click");
        player.Wait(0.3f);
        Fruit fruit = Assert.Single(Play.Fruits);
        Assert.False(fruit.contact || controller.dropper.isActive);
        player.Wait(1.2f);
        Assert.True(fruit.contact);
        Assert.True(controller.dropper.isActive);
    }

    [Fact]
    public void Two_fruits_of_one_size_become_one_of_the_next_and_the_score_counts_up()
    {
        Player player = Play.NewGame();
        Play.Fruit(0, -1, -3.7f);
        Play.Fruit(0, -0.45f, -3.7f);

        player.Wait(2);

        Assert.Equal(1, Assert.Single(Play.Fruits).Size);
        Assert.Equal(GameUtilities.CalculateScore(0), Play.Score);
        Assert.Equal(20, Play.Find<ParticleSystemManager>().GetComponent<ParticleSystem>().particleCount);
    }

    [Fact]
    public void A_fruit_resting_above_the_line_shakes_then_the_game_is_saved_in_a_PNG_and_ends()
    {
        Player player = Play.NewGame();
        Play.Find<DeathTrigger>().transform.position = new Vector3(0, -5, 0);
        player.Drop();
        Assert.True(Assert.Single(Play.Fruits).isShaking);

        player.Wait(3);

        Assert.Empty(Play.Fruits);
        var thumbnail = new Texture2D(2, 2);
        thumbnail.LoadImage(File.ReadAllBytes(Assert.Single(Directory.GetFiles(Path.Combine(Play.UserData, "Games")))));
        Assert.Equal(0, SerializationUtility.DeserializeBinary<PlayedGame>(SteganographyUtility.DecodeSteganography(thumbnail)).score);
        Assert.Contains("\nGame Over: New High Score \"0\" [Retry] [Menu]\n", player.Do("look"));
    }

    [Fact]
    public void Retry_starts_a_new_game_in_the_same_scene()
    {
        Player player = Play.NewGame();
        Play.Fruit(0, -1, -3.7f);
        Play.Fruit(0, -0.45f, -3.7f);
        player.EndGame();

        player.Do("press Retry");
        player.Wait(1);

        Assert.Matches("scene: Game\nHUD: Score \"0\"\nfruits:\ndropper: \\w+", player.Do("look"));
    }

    [Fact]
    public void Escape_stops_time_and_shows_the_scores_and_volume_and_Escape_goes_on()
    {
        Player player = Play.NewGame();
        player.Do("click");
        player.Do("key Escape");
        Vector3 falling = Play.Fruits[0].transform.position;
        player.Wait(1);

        Assert.Equal((0, falling), (Time.timeScale, Play.Fruits[0].transform.position));
        Assert.Contains("\nPause: Current Score \"Current Score: 0\" High Score \"High Score: 0\" Volume 0.50 Volume Text \"50%\" [Resume] [Menu]\n", player.Do("look"));
        player.Do("key Escape");
        Assert.Equal(1, Time.timeScale);
        Assert.DoesNotContain("Pause:", player.Do("look"));
    }

    [Fact]
    public void Leaving_for_the_menu_or_quitting_saves_the_game_and_Continue_brings_it_back()
    {
        Player player = Play.NewGame();
        player.Drop(300);
        player.Drop(500);
        string before = Playfield(player.Do("look"));

        player.Do("key Escape");
        player.Do("press Menu");
        player.Wait(0.5f);
        Assert.True(GameData.HasSavedGame());
        Assert.Contains("\nMain: [Continue] [New Game]", player.Do("look"));
        player.Do("press Continue");
        player.Wait(1.5f);

        Assert.False(GameData.HasSavedGame());
        Assert.Equal(before, Playfield(player.Do("look")));
        player.Do("quit");
        Assert.True(GameData.HasSavedGame());
    }

    static string Playfield(string look) => Regex.Match(look, "HUD.*\nfruits:.*\ndropper: [^;]*").Value;

    [Fact]
    public void Options_set_the_volume_and_window_mode_save_them_on_closing_and_the_next_start_applies_them()
    {
        Player player = Play.Start();
        player.Do("press Options");
        player.Do("slide Volume 0.3");
        player.Do("pick Window 1");
        Assert.Contains("\nOptions: Volume 0.30 Volume Text \"30%\" Window 1 [Back]\n", player.Do("look"));
        player.Wait(0.2f);
        player.Do("hover Back");
        Assert.Contains("sounds: button (0.18)", player.Do("look"));

        player.Do("press Back");
        Play.Start(Application.dataPath);

        Assert.Equal((0.3f, FullScreenMode.ExclusiveFullScreen), (AudioListener.volume, Screen.fullScreenMode));
    }

    [Fact]
    public void The_scores_panel_lists_the_past_games_from_their_PNGs_newest_or_highest_first()
    {
        Play.Start();
        foreach (int score in new[] { 30, 50, 40 })
            GameData.AddGame(score, new Texture2D(64, 64));
        Player player = Play.Start(Application.dataPath);

        player.Do("press Scores");
        string look = player.Do("look");
        Assert.Equal(new[] { "40", "50", "30" }, Scores(look));
        Assert.Matches("Thumbnail 64x64 Score \"50\" in #FFCC00 Date \"[A-Z]{3} \\d\\d, \\d{4} \\d\\d:\\d\\d [AP]M\"", look);
        player.Do("press By score");
        Assert.Equal(new[] { "50", "40", "30" }, Scores(player.Do("look")));
    }

    static IEnumerable<string> Scores(string look) => Regex.Matches(look, "Score \"(\\d+)\"").Select(match => match.Groups[1].Value);

    [Fact]
    public void Quit_saves_the_settings_and_the_games_and_ends_the_program()
    {
        Player player = Play.Start();
        GameData.AddGame(10, new Texture2D(64, 64));
        GameData.MasterVolume = 0.8f;
        Directory.GetFiles(Path.Combine(Play.UserData, "Games")).ToList().ForEach(File.Delete);

        player.Do("press Quit");

        Assert.True(Host.quit);
        Assert.Single(Directory.GetFiles(Path.Combine(Play.UserData, "Games")));
        Play.Start(Application.dataPath);
        Assert.Equal(0.8f, AudioListener.volume);
    }

    [Fact]
    public void Knocks_the_dropper_merges_and_the_counting_score_make_their_sounds()
    {
        Player player = Play.NewGame();
        for (int i = 0; i < 3; i++)
            player.Drop();
        Play.Fruit(0, -1.5f, -3.7f);
        Play.Fruit(0, -0.95f, -3.7f);
        player.Wait(1);

        var played = Host.played.Select(sound => Regex.Replace(sound.clip.name, " \\d$", "")).ToHashSet();
        Assert.Subset(played, new HashSet<string> { "button", "new drop", "drop", "wall knock", "knock", "pop", "coin" });
    }

    [Fact]
    public void The_menu_rolls_fruits_sways_the_title_and_turns_colours()
    {
        Player player = Play.Start();
        Transform title = Play.Find<TitleAnimation>().transform, rays = Play.Find<Rotate>().transform;
        SpriteRenderer background = Play.Find<ColorOverTime>().GetComponent<SpriteRenderer>();
        (Quaternion, Quaternion, Color) before = (title.rotation, rays.rotation, background.color);

        player.Wait(2);

        Assert.NotEqual(before, (title.rotation, rays.rotation, background.color));
        Assert.InRange(Play.Find<RollingEmote>().transform.position.x, -12, 7.9f);
    }

    [Fact]
    public void Fruits_and_displays_move_animate_and_push_apart()
    {
        Player player = Play.NewGame();
        Fruit strawberry = Play.Fruit(1, -0.05f, 0), grape = Play.Fruit(2, 0.05f, 0);
        player.Wait(0.05f);
        Assert.True(strawberry.rigidbody.velocity.x < 0 && grape.rigidbody.velocity.x > 0);

        var sprites = new HashSet<string>();
        var next = new HashSet<float>();
        for (int i = 0; i < 150; i++)
        {
            player.Do(i % 2 == 0 ? "mouse 100 300" : "mouse 700 300");
            sprites.Add(strawberry.spriteRenderer.sprite.name);
            next.Add(Play.Find<NextDropDisplay>().transform.position.y);
        }
        Assert.Subset(sprites, new HashSet<string> { "Strawberry", "Strawberry blink", "Strawberry hit" });
        Assert.True(next.Count > 10);
        Assert.NotEqual(0, grape.rigidbody.angularVelocity);
        Assert.NotEqual(Quaternion.identity, Object.FindObjectsByType<Transform>(FindObjectsSortMode.None).First(t => t.gameObject.name == "Peepo").localRotation);
        Assert.Contains(Object.FindObjectsByType<ParticleSystem>(FindObjectsSortMode.None), poof => poof.gameObject.name == "Poof(Clone)");

        player.Do("click");
        Assert.True(Play.Fruits.Last().transform.localScale.x < FruitContainer.Prefabs[Play.Fruits.Last().Size].transform.localScale.x);
    }

    [Fact]
    public void Round_Collider_rounds_a_fruits_points_and_GetHovered_names_the_UI_object_under_the_mouse()
    {
        Player player = Play.Start();
        player.Do("hover Scores");
        Assert.Equal("Scores", Play.Find<StandaloneInputModulev2>().GetHovered().name);

        var collider = Object.Instantiate(FruitContainer.Prefabs[0], Vector3.zero, Quaternion.identity).GetComponent<PolygonCollider2D>();
        collider.points = new[] { new Vector2(0, 0.8f), new Vector2(0.8f, 0.1f), new Vector2(0, -0.2f), new Vector2(-0.5f, 0) };
        typeof(Fruit).GetMethod("RoundCollider", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(collider.GetComponent<Fruit>(), null);

        Assert.Equal((0, 0.701f), (collider.points[0].x, (float)System.Math.Round(collider.points[0].y, 3)));
        Assert.Equal((0.701f, 0.067f), ((float)System.Math.Round(collider.points[1].x, 3), (float)System.Math.Round(collider.points[1].y, 3)));
    }
}
