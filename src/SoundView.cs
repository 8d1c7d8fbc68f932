/*
 * A base MonoBehaviour giving popups shared sound helpers: onOpen and onClose play the popup
 * sound, and onClick plays the button click sound.
 */
using UnityEngine;

public class SoundView : MonoBehaviour
{
	protected virtual void Start()
	{

	}

	protected void onOpen()
	{
		AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_popup);
	}

	protected void onClose()
	{
		AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_popup);
	}

	protected void onClick()
	{
		AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button);
	}

}
