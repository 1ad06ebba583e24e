/*
 * Connects the options controls to GameData: the slider loads the stored volume, a display choice
 * applies at once, and closing writes the settings to disk.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenu : MonoBehaviour
{
    public Slider volumeSlider;
    public Text volumeValue;

    public Dropdown windowDropdown;

    public void Initialize()
    {
        volumeSlider.value = GameData.MasterVolume;
    }

    public void OnClose()
    {
        GameData.SaveGameData();
    }

    public void ChangeDisplay(int value)
    {
        GameData.FullscreenMode = value;
        GameData.ApplySettings();
    }
}
