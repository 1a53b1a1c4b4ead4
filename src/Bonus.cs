/*
 * A pickup that, on a Player trigger, adds to a GameMaster counter chosen by bonusType, plays its
 * sound and hides itself, then deactivates once the sound ends.
 */
using UnityEngine;

public class Bonus : MonoBehaviour {
	public int bonusType = 0;
	
	private void OnTriggerEnter(Collider other){
		if (other.tag == "Player") {
			if (bonusType == 1) {
				GameMaster.instance.cntHeart++;
				// Ten hearts make one extra life and reset the heart count.
				if (GameMaster.instance.cntHeart >= 10) {
					GameMaster.instance.cntHeart = 0;
					GameMaster.instance.cntLife++;
				}
			}
			else if (bonusType == 2) {
				GameMaster.instance.cntElixir++;
			}
			else if (bonusType == 3) {
				GameMaster.instance.cntDaisy++;
			}
			audio.Play();
			collider.enabled = false;
			foreach (Transform obj in transform) {
				obj.renderer.enabled = false;
			}
		}
	}
	
	private void Update() {
		if (!collider.enabled && !audio.isPlaying) {
			gameObject.SetActive(false);
		}
	}
}
