/*
 * Closes the pause menu, either when P or Pause is held or when its Resume or End Game button is
 * clicked; the button is told apart by the GameObject name. PauseOff restores game speed, flags,
 * panels and sounds through the shared GameMaster instance.
 */
using UnityEngine;

public class UIPauseMenu : MonoBehaviour
{
	public UILabel labelMessage;
	
	// Update is called once per frame
	void Update ()
	{
		// GetKey is true on every frame the key is held, so PauseOff runs each of those frames.
		if (Input.GetKey(KeyCode.P) || Input.GetKey(KeyCode.Pause))
		{
			PauseOff();
		}
	}
	
	void OnActivate()
	{
		if (labelMessage != null)
		{
			UILocalize comp = labelMessage.GetComponent<UILocalize>();
			// The same key is set on every activation, and Localize refreshes the text at once.
			comp.key = "PauseMenu_Control_Android";
			comp.Localize();
		}
	}
	
	void OnClick()
	{
		if (gameObject.name == "ButtonResume")
		{
			PauseOff();
		}
		else if (gameObject.name == "ButtonEndGame")
		{
			PauseOff();
			// The game is unpaused first, then the main menu is requested.
			GameMaster.instance.ShowMainMenu();
		}
	}
	
	private void PauseOff()
	{
		Time.timeScale = 1;
		GameMaster.instance.isGamePaused = false;
		GameMaster.instance.panelPauseMenu.SetActive(false);
		GameMaster.instance.panelGameControl.SetActive(true);
		
		// The mobile control panel comes back only on Android builds.
		if (GameMaster.instance.isUnityAndroid)
		{
			GameMaster.instance.panelGameControlMobile.SetActive(true);
		}
		
		GameMaster.instance.audioMusic.Play();
		
		// Find matches by name, so the sound restarts only if such an object exists.
		GameObject go = GameObject.Find("_DestructionLine");
		if (go != null)
			go.audio.Play();
	}
}
