/*
 * Shows the continue button only when a resumable save exists, and in that case makes it the
 * selected control for keyboard or gamepad navigation.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MainPanel : MonoBehaviour
{
    public GameObject continueButton;

    public void Open()
    {
        bool hasSavedGame = GameData.HasSavedGame();
        continueButton.SetActive(hasSavedGame);

        if (hasSavedGame)
        {
            FindFirstObjectByType<EventSystem>().SetSelectedGameObject(continueButton);
        }
    }

    public void Close()
    {
    }
}
