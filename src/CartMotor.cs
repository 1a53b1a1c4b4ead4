/*
 * Moves a cart along roadParts. State 0 waits until the character is within distanceStart; state 1
 * drives forward on the speed curve, tilting toward the current part and advancing parts by z;
 * state 2 drops the cart off the end; state 3 stops it.
 */
using UnityEngine;

public class CartMotor : MonoBehaviour {
	public Transform[] roadParts;
	public AnimationCurve speed;
	public float distanceStart = 3;
	public float offsetZ = 0;
	public float rotSpeed = 30;
	public float minHeight = -10;
	
	private int state = 0;
	private float timer = 0;
	private int npart = 0;
	
	private void Update() {
		if (state == 0 &&
			GameMaster.instance.character != null &&
			Vector3.Distance(transform.position, GameMaster.instance.character.position) <= distanceStart) {
			
			state++;
			timer = Time.deltaTime;
			transform.Translate(new Vector3(0, 0, speed.Evaluate(timer)));
			if (audio != null) {
				audio.Play();
			}
		}
		else if (state == 1) {
			timer += Time.deltaTime;
			transform.Translate(new Vector3(0, 0, speed.Evaluate(timer)));
			// Compares quaternion x components, not Euler angles, and then turns by rotSpeed
			// degrees per second in that difference's direction.
			float deltaAngleX = roadParts[npart].rotation.x - transform.rotation.x;
			if (deltaAngleX < -0.005f || deltaAngleX > 0.005f) {
				deltaAngleX = rotSpeed * Mathf.Sign(deltaAngleX) * Time.deltaTime;
				transform.Rotate(transform.right * deltaAngleX);
			}
			
			if (transform.position.z + offsetZ >= roadParts[npart+1].position.z) {
				npart++;
			}
			// A last part whose name ends in -stop halts the cart; any other last part sends it
			// falling.
			if (npart == roadParts.Length - 1) {
				if (roadParts[npart].gameObject.name.EndsWith("-stop")) {
					state = 3;
				}
				else {
					state = 2;
				}
			}
		}
		else if (state == 2 && transform.position.z > GameMaster.instance.destructionDistance) {
			if (transform.position.y > minHeight) {
				timer += Time.deltaTime;
				transform.Translate(new Vector3(0, -speed.Evaluate(timer), speed.Evaluate(timer) / 3), Space.World);
				transform.Rotate(transform.right * (transform.rotation.x + 1.5f));
			}
			else {
				gameObject.SetActive(false);
			}
			if (audio != null && audio.isPlaying) {
				audio.Stop();
			}
		}
		else if (state == 3 || transform.position.z < GameMaster.instance.destructionDistance) {
			state = 3;
			return;
		}
		
	}
}
