using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameDataTests
{
    [Fact]
    public void A_game_is_read_back_from_its_PNG_by_a_new_run_and_a_PNG_without_a_record_is_skipped()
    {
        Play.Start();
        GameData.AddGame(321, new Texture2D(64, 64));
        long date = GameData.GetPlayedGames()[0].date;
        File.WriteAllBytes(Path.Combine(Play.UserData, "Games", "plain.png"), new Texture2D(64, 64).EncodeToPNG());

        Play.Start(Application.dataPath);
        PlayedGame game = Assert.Single(GameData.GetPlayedGames());
        Assert.Equal((321, date, 64), (game.score, game.date, game.thumbnail.width));
        Assert.Equal(321, GameData.HighScore);
    }

    [Theory]
    [InlineData(-1, 0)]
    [InlineData(1, 4)]
    [InlineData(4, 15)]
    public void CalculateScore_gives_nothing_below_level_0_and_a_point_more_to_the_two_smallest(int level, int score)
    {
        Assert.Equal(score, GameUtilities.CalculateScore(level));
    }

    [Fact]
    public void SerializableDictionary_takes_its_entries_after_deserializing()
    {
        var dictionary = new SerializableDictionary<string, int>();
        FieldInfo entriesField = dictionary.GetType().GetField("entries", BindingFlags.NonPublic | BindingFlags.Instance);
        var entries = (IList)System.Activator.CreateInstance(entriesField.FieldType);
        object entry = System.Activator.CreateInstance(entriesField.FieldType.GetGenericArguments()[0]);
        entry.GetType().GetField("key").SetValue(entry, "Game");
        entry.GetType().GetField("value").SetValue(entry, 1);
        entries.Add(entry);
        entriesField.SetValue(dictionary, entries);

        dictionary.OnAfterDeserialize();

        Assert.Equal(1, dictionary["Game"]);
    }
}
