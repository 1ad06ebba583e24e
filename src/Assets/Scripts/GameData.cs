/*
 * Persists the settings, a resumable in-progress game and a history of finished games under a
 * UserData folder above the application's data path. Settings and the resumable game are
 * binary-serialized with SerializationUtility into their own files. Each finished game's record is
 * serialized and hidden inside the pixels of its thumbnail PNG through SteganographyUtility. A
 * lazily built static instance loads the settings and every qualifying thumbnail on first use, and
 * the static accessors read or change that shared state. Changes reach disk only when SaveGameData
 * or SaveGames runs, and every file operation first makes sure the folders exist.
 */
using Sirenix.Serialization;
using Steganography;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class PersistentGameData
{
    /// <summary>
    /// Read by ApplySettings: 0 is windowed, 1 is exclusive fullscreen, and any other value is a
    /// borderless fullscreen window.
    /// </summary>
    public int fullScreenMode;

    public float masterVolume = 0.5f;
}

[Serializable]
public class PlayedGame
{
    /// <summary>
    /// Windows file time taken from DateTime.UtcNow.ToFileTime when the game is added; FromFileTime
    /// turns it back into local time for display.
    /// </summary>
    public long date;

    public int score;

    /// <summary>
    /// Left out of the serialized record because the record itself is written into this texture's
    /// pixels; it is reattached after loading.
    /// </summary>
    [NonSerialized]
    public Texture2D thumbnail;

    public PlayedGame(long date, int score, Texture2D thumbnail)
    {
        this.date = date;
        this.score = score;
        this.thumbnail = thumbnail;
    }
}

/// <summary>
/// Snapshot of an in-progress game, written to lastGame.sav and read back by LoadLastGame.
/// </summary>
[Serializable]
public class SavedGame
{
    public int score;

    public int dropID;

    public bool dropFlipped;

    public bool canDrop;

    public int nextDropID;

    public PersistentFruit lastDroppedFruit;

    public List<PersistentFruit> drops;
}

[Serializable]
public class PersistentFruit
{
    public int id;

    public bool flipped;
    
    public SerializableVector3 position;

    public float rotation;

    public SerializableVector3 velocity;

    public float angularVelocity;

    /// <summary>
    /// Position keeps the transform's z, while velocity comes from a 2D rigidbody and converts with
    /// z set to 0.
    /// </summary>
    public PersistentFruit(Fruit fruit)
    {
        id = fruit.Size;
        flipped = fruit.flipped;
        position = fruit.transform.position;
        rotation = fruit.rigidbody.rotation;
        velocity = fruit.rigidbody.velocity;
        angularVelocity = fruit.rigidbody.angularVelocity;
    }
}

/// <summary>
/// Float triple kept in save data; the implicit conversions let fields be assigned from Unity
/// vectors and read back as Vector3.
/// </summary>
[Serializable]
public struct SerializableVector3
{
    public float x;
    public float y;
    public float z;

    public SerializableVector3(Vector3 vector)
    {
        this.x = vector.x;
        this.y = vector.y;
        this.z = vector.z;
    }

    public SerializableVector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    /// <summary>
    /// A Vector2 goes through Unity's implicit Vector3 conversion, so z becomes 0; a Vector4
    /// likewise loses w.
    /// </summary>
    public static implicit operator SerializableVector3(Vector2 vector)
    {
        return new SerializableVector3(vector);
    }

    public static implicit operator SerializableVector3(Vector3 vector)
    {
        return new SerializableVector3(vector);
    }

    public static implicit operator SerializableVector3(Vector4 vector)
    {
        return new SerializableVector3(vector);
    }

    public static implicit operator Vector3(SerializableVector3 vector)
    {
        return new Vector3(vector.x, vector.y, vector.z);
    }
}

public class GameData
{
    /// <summary>
    /// Built on the first Instance access and reused after that.
    /// </summary>
    private static GameData _instance;
    private PersistentGameData gameData;
    private List<PlayedGame> previousGames;
    private int highScore;

    public static string SavePath
    {
        get
        {
            // One level above the data path, so in the editor the folder sits beside Assets in the
            // project folder.
            return $"{Application.dataPath}/../UserData";
        }
    }

    private static string PreviousGamesPath
    {
        get
        {
            return $"{SavePath}/Games";
        }
    }

    private static string SaveFilePath
    {
        get
        {
            return $"{SavePath}/gamedata.dat";
        }
    }

    private static string LastGameFilePath
    {
        get
        {
            return $"{SavePath}/lastGame.sav";
        }
    }

    public static bool HasSavedGame()
    {
        return File.Exists(LastGameFilePath);
    }

    public static void SaveLastGame(SavedGame savedGame)
    {
        if (savedGame == null)
        {
            return;
        }

        CheckSaveDirectory();
        byte[] data = SerializationUtility.SerializeBinary(savedGame);
        File.WriteAllBytes(LastGameFilePath, data);
    }

    public static void DeleteLastGame()
    {
        CheckSaveDirectory();
        if (HasSavedGame())
        {
            File.Delete(LastGameFilePath);
        }
    }

    public static SavedGame LoadLastGame()
    {
        CheckSaveDirectory();
        // Null means there is no save, so callers must treat null as starting fresh.
        if (!HasSavedGame())
        {
            return null;
        }

        return SerializationUtility.DeserializeBinary<SavedGame>(File.ReadAllBytes(LastGameFilePath));
    }

    /// <summary>
    /// Creates UserData and its Games subfolder when missing; every read and write calls this
    /// first, so a fresh install works.
    /// </summary>
    private static void CheckSaveDirectory()
    {
        if (!Directory.Exists(SavePath))
        {
            Directory.CreateDirectory(SavePath);
        }

        if (!Directory.Exists(PreviousGamesPath))
        {
            Directory.CreateDirectory(PreviousGamesPath);
        }
    }

    private static GameData Instance
    {
        get
        {
            if (_instance == null)
            {
                CheckSaveDirectory();
                string dataPath = SaveFilePath;

                // Every file in Games is examined, but only PNGs of at most 2048 KiB are decoded.
                string[] thumbnailFiles = Directory.GetFiles(PreviousGamesPath);
                PersistentGameData storedGameData;

                List<PlayedGame> previousGames = new List<PlayedGame>();
                foreach (var file in thumbnailFiles)
                {
                    FileInfo fileInfo = new FileInfo(file);
                    // Integer division: a 2,098,175-byte file gives 2048 and is kept, while
                    // 2,098,176 bytes gives 2049 and is skipped.
                    if (fileInfo.Extension != ".png" || fileInfo.Length / 1024 > 2048)
                    {
                        continue;
                    }

                    byte[] thumbnail = File.ReadAllBytes(file);
                    // LoadImage replaces the 2x2 size with the PNG's own dimensions.
                    Texture2D loadedTexture = new Texture2D(2, 2);
                    loadedTexture.LoadImage(thumbnail);
                    // The game record is recovered from the image's pixels, so one file both shows
                    // the game and carries its data.
                    PlayedGame playedGame = SerializationUtility.DeserializeBinary<PlayedGame>(SteganographyUtility.DecodeSteganography(loadedTexture));

                    // Only a non-null record is kept, and it gets the texture it was read from as
                    // its thumbnail.
                    if (playedGame != null)
                    {
                        playedGame.thumbnail = loadedTexture;
                        previousGames.Add(playedGame);
                    }
                }

                // A missing settings file gives the defaults: mode 0 and volume 0.5.
                if (File.Exists(dataPath))
                {
                    storedGameData = SerializationUtility.DeserializeBinary<PersistentGameData>(File.ReadAllBytes(dataPath));
                }
                else
                {
                    storedGameData = new PersistentGameData();
                }

                _instance = new GameData(storedGameData, previousGames);
            }

            return _instance;
        }
    }

    public static void AddGame(int score, Texture2D thumbnail)
    {
        // The game is added in memory and the high score is recomputed, then every game's PNG is
        // rewritten.
        PlayedGame newGame = new PlayedGame(DateTime.UtcNow.ToFileTime(), score, thumbnail);
        Instance.previousGames.Add(newGame);
        Instance.CalculateHighScore();

        SaveGames();
    }

    public static void SaveGames()
    {
        CheckSaveDirectory();
        
        // Files are named by list position (game_001.png, game_002.png, ...), so each call
        // rewrites the whole history.
        for (int i = 0; i < Instance.previousGames.Count; i++)
        {
            PlayedGame game = Instance.previousGames[i];

            byte[] data = SerializationUtility.SerializeBinary(game);
            Texture2D thumbnail = game.thumbnail;
            // Embeds the serialized record into the thumbnail before PNG encoding; this mirrors
            // the decoding in Instance.
            SteganographyUtility.EncodeSteganography(thumbnail, data);
            byte[] bytesPNG = thumbnail.EncodeToPNG();

            File.WriteAllBytes($"{PreviousGamesPath}/game_{i + 1:000}.png", bytesPNG);
        }
    }

    public static void SaveGameData()
    {
        CheckSaveDirectory();

        // Writes only the settings; the game history is written by SaveGames.
        byte[] data = SerializationUtility.SerializeBinary(Instance.gameData);
        File.WriteAllBytes(SaveFilePath, data);
    }

    public GameData(PersistentGameData gameData, IEnumerable<PlayedGame> previousGames)
    {
        this.gameData = gameData;
        this.previousGames = new List<PlayedGame>(previousGames);
        highScore = 0;
        CalculateHighScore();
    }

    public static List<PlayedGame> GetPlayedGames()
    {
        // Returns a copy of the list, so callers can sort or filter it without changing the stored
        // history, though the PlayedGame objects are shared.
        return new List<PlayedGame>(Instance.previousGames);
    }

    /// <summary>
    /// Starts from 0, so an empty history or one with only negative scores yields a high score of
    /// 0.
    /// </summary>
    private void CalculateHighScore()
    {
        highScore = 0;
        foreach (PlayedGame game in previousGames)
        {
            highScore = Mathf.Max(highScore, game.score);
        }
    }

    public static int HighScore
    {
        get
        {
            return Instance.highScore;
        }
    }

    public static float MasterVolume
    {
        get
        {
            return Instance.gameData.masterVolume;
        }
        set
        {
            Instance.gameData.masterVolume = value;
        }
    }

    public static int FullscreenMode
    {
        get
        {
            return Instance.gameData.fullScreenMode;
        }
        set
        {
            Instance.gameData.fullScreenMode = value;
        }
    }

    public static void ApplyVolume()
    {
        AudioListener.volume = MasterVolume;
    }

    public static void ApplySettings()
    {
        ApplyVolume();
        // Example: FullscreenMode 2, or -1, falls through to the last branch and gives
        // FullScreenWindow.
        Screen.fullScreenMode = FullscreenMode == 0 ? FullScreenMode.Windowed : FullscreenMode == 1 ? FullScreenMode.ExclusiveFullScreen : FullScreenMode.FullScreenWindow;
    }
}
