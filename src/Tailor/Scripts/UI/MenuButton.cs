/*
 * A Button that plays the shared UI button sound through UiAudioController when it is selected or
 * becomes highlighted.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuButton : Button
{
    public AudioClip audioClip;

    private bool isHighlighted;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        PlayButtonAudio();
    }

    private void PlayButtonAudio()
    {
        UiAudioController.PlayButtonSound();
    }

    private void Update()
    {
        bool highlighted = IsHighlighted();
        // Plays only on the change from not highlighted to highlighted. When selection and
        // highlight come together, the controller's cooldown keeps it to one sound.
        if (highlighted != isHighlighted)
        {
            isHighlighted = highlighted;
            if (isHighlighted)
            {
                PlayButtonAudio();
            }
        }
    }
}
