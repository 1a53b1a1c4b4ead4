/*
 * Moves the object along Z while holding its starting X and Y. A nonzero direction loops it
 * between startPosZ and endPosZ, while zero makes it follow the main camera's Z motion.
 */
using UnityEngine;

public class FlightObj : MonoBehaviour {
	
	Transform tr;
	Transform mainCamera;
	public float speed = 3.0f;
	public int direction = -1;
	public float startPosZ = -20;
	public float endPosZ = 350;
	private Vector3 startPos = Vector3.zero;
	private Vector3 prevCameraPos = Vector3.zero;
	

	// Use this for initialization
	void Start () {
		tr  = transform;
		startPos = tr.position;
		mainCamera = GameMaster.instance.mainCamera;
		prevCameraPos = mainCamera.position;
	}
	
	// Update is called once per frame
	void Update () {
		if (direction != 0) {
			// For example, direction -1 and speed 3 over 0.5 s lower Z by 1.5.
			tr.position = new Vector3(startPos.x,startPos.y,tr.position.z + direction * speed * Time.deltaTime);
			// Crossing either bound wraps the object to the opposite one.
			if (tr.position.z < startPosZ) {
				tr.position = new Vector3(startPos.x,startPos.y,endPosZ);
			} else if (tr.position.z > endPosZ) {
				tr.position = new Vector3(startPos.x,startPos.y,startPosZ);
			}
		}
	}
	
	void LateUpdate() {
		if (direction == 0) {
			if (mainCamera.position.z != prevCameraPos.z) {
				// Adds the camera's Z change since the previous LateUpdate.
				tr.position = new Vector3(startPos.x,startPos.y,tr.position.z + (mainCamera.position.z - prevCameraPos.z));
			}
		}
		// Updated in every mode, so switching direction to zero causes no jump.
		prevCameraPos = mainCamera.position;
	}
}
