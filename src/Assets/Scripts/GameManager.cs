/*
 * Persistent scene switcher. The first instance survives scene loads, and any later copy destroys
 * itself. Static methods load scenes looked up by enum in a serialized dictionary. Loading a scene
 * also reapplies the volume and resets timeScale to 1, which undoes a pause. Game data and saved
 * games are written on quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;

    public enum GameScene
    {
        MainMenu = 0,
        Game = 1,
    }

    [System.Serializable] public class SceneDictionary : SerializableDictionary<GameScene, SerializedGameScene> {}

    [System.Serializable] 
    public struct SerializedGameScene
    {
        [SerializedScene] [SerializeField] public string scene;

        public SerializedGameScene(string scene)
        {
            this.scene = scene;
        }

        /// <summary>
        /// The implicit conversions let the struct stand in for a scene name string, as in
        /// LoadScene.
        /// </summary>
        public static implicit operator string(SerializedGameScene obj) => obj.scene;
        public static implicit operator SerializedGameScene(string scene) => new SerializedGameScene(scene);
    }

    [SerializeField] private SceneDictionary scenes;

    private void Awake()
    {
        if (GameManager.instance == null) {
            GameManager.instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);
    }

    private void Start()
    {
        // Immediately replaces the starting scene with the main menu.
        GameManager.SwitchToMainmenu();
        GameData.ApplySettings();
    }

    private void OnApplicationQuit()
    {
        GameData.SaveGameData();
        GameData.SaveGames();
    }

    public static void Quit()
    {
        GameData.SaveGameData();
        GameData.SaveGames();
        Application.Quit();
    }

    public static void SwitchToMainmenu()
    {
        instance.LoadScene(GameScene.MainMenu);
    }

    public static void SwitchToGame()
    {
        instance.LoadScene(GameScene.Game);
    }

    private void LoadScene(GameScene scene)
    {
        SceneManager.LoadScene(scenes[scene]);
        GameData.ApplyVolume();
        Time.timeScale = 1;
    }
}
