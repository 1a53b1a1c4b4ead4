/*
 * Handles the knight selection screen. The screen's labels, panel and buttons all share one script
 * and branch on their GameObject names. The static knightInfo and panelReturn must be set before
 * the panel is activated, because OnActivate reads them. OnActivate writes the price and the name,
 * and shows either the Play button or the buy panel, depending on whether the player owns the
 * knight. Clicks handle Return, Play, Buy and a jump to the medal shop. Each of these hides the
 * panel through the HideThisPanel override.
 */
using UnityEngine;

public class UISelectKnight : UIBaseHandler
{
	public static GameObject target;
	public static KnightInfo knightInfo;
	public static GameObject panelReturn;

    /// <summary>
    /// A positive value is given to the Camera2D on Return; zero or less leaves the camera as it
    /// is.
    /// </summary>
    public float distanceCamera = 0f;
	
	/// <summary>
	/// The label is looked up on the first activation, then reused.
	/// </summary>
	UILabel label;
	
	void OnActivate()
	{
		if (gameObject.name.StartsWith("Label"))
		{
			if (label == null)
			{
				label = gameObject.GetComponent<UILabel>();
			}
			
			if (gameObject.name == "LabelPrice")
			{
				// For example, a price of 500 shows "x 500".
				label.text = "x " + knightInfo.price;
			}
			else if (gameObject.name == "LabelNameKnight")
			{
				// With a UILocalize, the name goes through the key "KnightName_" plus the name;
				// without one, the raw name is shown.
				UILocalize comp = gameObject.GetComponent<UILocalize>();
				if (comp != null)
				{
					comp.key = "KnightName_" + knightInfo.nameKnight;
					comp.Localize();
				}
				else
				{
					label.text = knightInfo.nameKnight;
				}
			}
		}
		
		if (gameObject.name == "PanelSelectKnight")
		{
			// transform.Find searches only the direct children by name.
			Transform panelBuy = transform.Find("PanelBuy");
			Transform buttonPlay = transform.Find("ButtonPlay");
			
			// Ownership decides which one of the Play button and the buy panel is visible.
			if (PlayerData.GetAccessKnight(knightInfo.nameKnight))
			{
				buttonPlay.gameObject.SetActive(true);
				panelBuy.gameObject.SetActive(false);
			}
			else
			{
				panelBuy.gameObject.SetActive(true);
				buttonPlay.gameObject.SetActive(false);
			}
		}
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (gameObject.name == "ButtonReturn")
			{
				OnClick();
			}
		}
	}
	
	void OnClick()
	{
		if (gameObject.name == "ButtonReturn")
		{
			HideThisPanel();
            

			// A Unity object tests false when it is null or destroyed.
			if (panelReturn)
			{
                GameMaster.instance.goActivator.SetActivation(panelReturn, 0.3f);
                GameMaster.instance.AdsShow();
			}
			else
			{
				GameMaster.instance.ShowMainMenu();
			}

            if (distanceCamera > 0)
            {
                GameMaster.instance.mainCamera.GetComponent<Camera2D>().moveToDistance = distanceCamera;
            }
		}
		else if (gameObject.name == "ButtonPlay")
		{
			HideThisPanel();

            GameMaster.instance.AdsHide();

			LumosAnalytics.RecordEvent("Knight_play", knightInfo.nameKnight);
			
			GameMaster.instance.panelMainMenu.SetActive(false);

			GameMaster.instance.goActivator.SetActivation(GameMaster.instance.panelMap, 0.3f);
		}
		else if (gameObject.name == "ButtonBuy")
		{
			// A price equal to the balance is allowed; 1200 medals minus a price of 1000 leaves
			// 200.
			if (PlayerData.medals >= knightInfo.price)
			{
				PlayerData.medals -= knightInfo.price;
				PlayerData.SetAccessKnight(knightInfo.nameKnight);
				// The purchase is saved before the panel is reactivated.
				PlayerData.Write();
				LumosAnalytics.RecordEvent("Knight_buy", knightInfo.nameKnight);
				GameMaster.instance.goActivator.SetActivation(GameMaster.instance.panelSelectKnight, 0);
			}
			else
			{
				UIMessage.messageKey = "SelectKnight_NotEnoughtMedals";
				// The message returns to this screen.
				UIMessage.panelReturn = GameMaster.instance.panelSelectKnight;
				UIMessage.mode = 1;
				HideThisPanel();
				GameMaster.instance.goActivator.SetActivation(GameMaster.instance.panelMessage, 0);
			}
		}
		else if (gameObject.name == "ButtonMedals")
		{
			// The medal shop returns here after a purchase or Return.
			UIPurchases.panelReturn = GameMaster.instance.panelSelectKnight;
			HideThisPanel();
			GameMaster.instance.goActivator.SetActivation(GameMaster.instance.panelPurchases, 0.25f);
		}
	}
	
	protected override void HideThisPanel()
	{
		// If the parent is PanelSelectKnight, it is hidden; otherwise the grandparent's UIPanel is
		// hidden, whatever its name.
		UIPanel panel = transform.parent.GetComponent<UIPanel>();
		if (panel && panel.name == "PanelSelectKnight")
		{
			panel.gameObject.SetActive(false);
		}
		else if (transform.parent.parent != null)
		{
			panel = transform.parent.parent.GetComponent<UIPanel>();
			if (panel != null)
			{
				panel.gameObject.SetActive(false);
			}
		}
	}
}
