using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game as Example/ starts it, each run on a UserData folder of its own.</summary>
static class Play
{
    /// <summary>A new run, with a GameData that starts afresh as a new process would, on a new folder unless given one.</summary>
    public static Player Start(string dataPath = null)
    {
        typeof(GameData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Random.InitState(7);
        return new Player(dataPath ?? Path.Combine(Path.GetTempPath(), "fruit-drop-tests", Guid.NewGuid().ToString("N"), "Data"));
    }

    public static Player NewGame()
    {
        Player player = Start();
        player.Do("press New Game");
        player.Wait(0.5f);
        return player;
    }

    /// <summary>Drops the dropper's fruit at the mouse's x, in pixels, and waits until it has landed.</summary>
    public static void Drop(this Player player, int x = 400)
    {
        player.Do($"mouse {x} 300");
        player.Do("click");
        player.Wait(1.5f);
    }

    /// <summary>Lowers the death line under the floor and drops a fruit, which ends the game.</summary>
    public static void EndGame(this Player player)
    {
        Find<DeathTrigger>().transform.position = new Vector3(0, -5, 0);
        player.Drop();
        player.Wait(3);
    }

    public static Fruit Fruit(int size, float x, float y) => DropManager.CreateNewDrop(size, new Vector3(x, y, 0), 0, Vector3.zero, 0, false, false);

    public static string UserData => Path.Combine(Application.dataPath, "..", "UserData");

    public static T Find<T>() where T : Object => Object.FindFirstObjectByType<T>();

    public static Fruit[] Fruits => Object.FindObjectsByType<Fruit>(FindObjectsSortMode.None);

    /// <summary>The score that PointCounter shows.</summary>
    public static int Score => int.Parse(Find<PointCounter>().GetComponent<Text>().text);
}
