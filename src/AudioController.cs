/*
 * Applies the saved music or sound volume to this object's audio at start, chosen by audioType;
 * zero disables the source, and 1 or more leaves its volume unchanged.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
	public enum audioTypes {
		None,
		Music,
		Sound
	};
	public audioTypes audioType = audioTypes.None;
	
	private void Start() {
		if (audioType == audioTypes.Music) {
			if (PlayerData.volumeMusic == 0)
				audio.enabled = false;
			else if (PlayerData.volumeMusic < 1)
				audio.volume = PlayerData.volumeMusic;
		}
		if (audioType == audioTypes.Sound) {
			if (PlayerData.volumeSound == 0)
				audio.enabled = false;
			else if (PlayerData.volumeSound < 1)
				audio.volume = PlayerData.volumeSound;
		}
	}
}
