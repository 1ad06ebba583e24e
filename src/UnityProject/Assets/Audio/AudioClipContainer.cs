/*
 * Asset of clips that share one volume. Converting it to an AudioClip picks a clip through
 * GameUtilities.NonRepeatingRandomElement.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "Audio Clips")]
public sealed class AudioClipContainer : ScriptableObject
{
	public float volume => m_volume;
	[SerializeField, Range(0, 1)] private float m_volume = 1;
	[SerializeField] private AudioClip[] clips;


	public AudioClip GetClip() => GameUtilities.NonRepeatingRandomElement(clips);

	public static implicit operator AudioClip(AudioClipContainer clipContainer) => clipContainer.GetClip();
}
