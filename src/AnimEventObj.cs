/*
 * Plays this object's audio source, if it has one, when OnPlaySound is called.
 */
using UnityEngine;

public class AnimEventObj : MonoBehaviour {
	private void OnPlaySound() {
		if (audio != null) {
			audio.Play();
		}
	}
}
