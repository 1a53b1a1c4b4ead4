/*
 * Sets the camera on this balloon and shows only the knight matching the selected name. After
 * delay seconds it waits half a second more and returns to the main menu.
 */
using UnityEngine;
using System.Collections;

public class AirBalloon : MonoBehaviour {
	public float delay = 30;
	public GameObject knightPikelot;
		
	public GameObject knightAgnarr;

	public GameObject knightLars;
		
	private void Awake() {
		GameMaster.instance.SetCameraPosition(transform, 14, 5);
		// A name matching none of the three leaves every knight inactive.
		if (UISelectKnight.knightInfo.nameKnight == "Pikelot") {
			knightPikelot.SetActive(true);
		}
		else if (UISelectKnight.knightInfo.nameKnight == "Agnarr") {
			knightAgnarr.SetActive(true);
		}
		else if (UISelectKnight.knightInfo.nameKnight == "Lars") {
			knightLars.SetActive(true);
		}
	}
	
	private float timer;
	private void Update() {
		timer += Time.deltaTime;
		if (timer > delay) {
			timer = 0;		// Once: a coroutine each frame would keep putting off the level load.
			StartCoroutine(ReturnToMainMenu() );
		}
	}
	
	private IEnumerator ReturnToMainMenu() {
		yield return new WaitForSeconds(0.5f);
		GameMaster.instance.ShowMainMenu();
	}
}
