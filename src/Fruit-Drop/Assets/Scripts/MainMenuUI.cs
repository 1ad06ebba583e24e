/*
 * Shows one MainMenuPanel at a time and starts or quits the game. Start hides every active panel
 * and opens the start panel. Each switch fires the old panel's disable event before hiding it,
 * then shows the new panel, selects its default button and fires its enable event.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public sealed class MainMenuUI : MonoBehaviour
{
    private MainMenuPanel current;

    private EventSystem eventSystem;

    [SerializeField]
    private MainMenuPanel startPanel;

    private void Start()
    {
        eventSystem = FindFirstObjectByType<EventSystem>();
        foreach (var panel in FindObjectsByType<MainMenuPanel>(FindObjectsSortMode.None))
        {
            panel.gameObject.SetActive(false);
        }

        SwitchToPanel(startPanel);
    }

    public void SwitchToPanel(MainMenuPanel mainMenuPanel)
    {
        if (current != null)
        {
            current.OnDisable.Invoke();
            current.gameObject.SetActive(false);
        }

        current = mainMenuPanel;

        if (current != null)
        {
            current.gameObject.SetActive(true);
            eventSystem.SetSelectedGameObject(current.defaultButton);

            current.OnEnable.Invoke();
        }
    }

    public void StartGame(bool continueGame)
    {
        if (!continueGame)
        {
            // A new game discards the resumable save first.
            GameData.DeleteLastGame();
        }

        GameManager.SwitchToGame();
    }

    public void Quit()
    {
        GameManager.Quit();
    }
}
