/*
 * Shows the parent Slider's value as a percentage in a parent Text, updating on every change while
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderText : MonoBehaviour
{
    private Text text;

    private Slider slider;

    private void OnEnable()
    {
        text = GetComponentInParent<Text>();
        slider = GetComponentInParent<Slider>();
        slider.onValueChanged.AddListener(SetVolume);
        SetVolume(slider.value);
    }

    private void OnDisable()
    {
        slider.onValueChanged.RemoveListener(SetVolume);
    }

    public void SetVolume(float input)
    {
        // The "0%" format scales by 100, so 0.75 shows as 75%.
        text.text = input.ToString("0%");
    }
}
