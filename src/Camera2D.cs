/*
 * Keeps the camera at distance along x from the target, following it in z and, outside the main
 * menu, in y only when it leaves a vertical dead zone. Without a target, it eases z back into
 * rangeHorizontal unless MoveSide ran that frame; MoveSide pans manually and drops the target.
 */
using UnityEngine;

public class Camera2D : MonoBehaviour {
	
	public Transform target;
	public Vector2 rangeVertical = new Vector2(0.5f, 2f);
	public Vector2 rangeHorizontal = new Vector2(-3, 3);
	private Vector3 lastTargetPos = Vector3.zero;
	
	public float distance = 10.0f;
	public float moveToDistance = 0;
	public AnimationCurve moveSpeed;
	private float timeMoveSpeed = 0;
	public AnimationCurve moveSpeedSide;
	private float timeMoveSpeedSide = 0;
	public float offsetY_MainMenu = 0;

	private Transform tr;
	private bool isMoveSide = false;
	
	private void Awake() {
		tr = transform;
	}
	
	private void LateUpdate() {
		if (target != null) {
			// A nonzero moveToDistance animates distance toward it, at a speed read from the
			// moveSpeed curve over elapsed time, and stops within 0.1; zero means no move is
			// pending.
			if (moveToDistance != 0) {
				timeMoveSpeed += Time.deltaTime;
				if (Mathf.Abs(distance - moveToDistance) < 0.1f) {
					moveToDistance = 0;
					timeMoveSpeed = 0;
				}
				else if (distance > moveToDistance)  {
					distance -= moveSpeed.Evaluate(timeMoveSpeed) * Time.deltaTime;
				}
				else if (distance < moveToDistance)  {
					distance += moveSpeed.Evaluate(timeMoveSpeed) * Time.deltaTime;
				}
			}
			if (Application.loadedLevelName == "MainMenu") {
				tr.position = new Vector3(target.position.x + distance,
									  target.position.y + offsetY_MainMenu,
									  target.position.z);
			}
			else if ( target.position.y < tr.position.y - rangeVertical.y || 
				 target.position.y > tr.position.y + rangeVertical.x ) {
			
				// The target left the band from rangeVertical.y below to rangeVertical.x above the
				// camera, so y shifts by the target's movement since last frame; with defaults and
				// the camera at 5, a target rising past 5.5 drags it along.
				tr.position = new Vector3(target.position.x + distance,
										  tr.position.y + (target.position.y - lastTargetPos.y),
										  target.position.z);
			}
			else {
				tr.position = new Vector3(target.position.x + distance,
										  tr.position.y,
										  target.position.z);
			}
			lastTargetPos = target.position;
		}
		else {
			if (!isMoveSide) {
				if (tr.position.z < rangeHorizontal.x) {
					timeMoveSpeedSide += Time.deltaTime;
					tr.position = new Vector3(tr.position.x, tr.position.y, tr.position.z + moveSpeedSide.Evaluate(timeMoveSpeedSide));
					
				}
				else if (tr.position.z > rangeHorizontal.y) {
					timeMoveSpeedSide += Time.deltaTime;
					tr.position = new Vector3(tr.position.x, tr.position.y, tr.position.z - moveSpeedSide.Evaluate(timeMoveSpeedSide));
				}
				else {
					timeMoveSpeedSide = 0;
				}
			}
		}
		// Cleared every frame, so centering is skipped only in a frame in which MoveSide ran
		// before this LateUpdate.
		isMoveSide = false;
	}
	
	public void MoveSide(Vector2 delta) {
		tr.position = new Vector3(tr.position.x, tr.position.y, tr.position.z - delta.x * moveSpeedSide.Evaluate(1) * Time.deltaTime);
		isMoveSide = true;
		target = null;
	}
}
