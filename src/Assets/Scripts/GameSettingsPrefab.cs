/*
 * Asset whose method clamps the volume to 0–1, stores it and applies it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game Settings Prefab")]
public class GameSettingsPrefab : ScriptableObject
{
    public void SetAudioVolume(float volume)
    {
        GameData.MasterVolume = Mathf.Clamp01(volume);
        GameData.ApplyVolume();
    }
}
