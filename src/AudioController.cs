using UnityEngine;

/// <summary>
/// The game's audio manager: the saved sound volume sets the listener's volume.
/// </summary>
public class AudioController : MonoBehaviour
{
	void Awake()
	{
		PlayerData.OnSoundVolumeChanged += onSoundVolumeChanged;
	}

	void OnDestroy()
	{
		PlayerData.OnSoundVolumeChanged -= onSoundVolumeChanged;
	}

	void Start()
	{
		AudioListener.volume = PlayerData.settingsSoundVolume;
	}

	private void onSoundVolumeChanged(float volume)
	{
		AudioListener.volume = volume;
	}
}
