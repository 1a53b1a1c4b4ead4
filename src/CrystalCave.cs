/*
 * While visible, spawns the glow object at apex after a random wait between zero and frequency
 * seconds, and picks a new wait after each spawn.
 */
using UnityEngine;

public class CrystalCave : MonoBehaviour {
	public Object glow;
	public Transform apex;
	public float frequency = 3;
	
	private float delay;
	private float timer;
	
	private void Start () {
		delay = Random.Range(0f, frequency);
	}

	private void Update () {
		if (glow != null && renderer.isVisible) {
			timer += Time.deltaTime;
			if (timer > delay) {
				Instantiate(glow, apex.position, Quaternion.Euler(0, 90, 0));
				timer = 0;
				delay = Random.Range(0f, frequency);
			}
		}
	}
}
