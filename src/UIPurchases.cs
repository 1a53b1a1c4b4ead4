/*
 * One handler is shared by the purchases panel and its buttons, each branching on its GameObject
 * name. Activating the panel starts in-app billing, and each buy button requests a product by id.
 * Afterwards control returns to the static panelReturn, which the calling screen sets before
 * opening this one.
 */
using UnityEngine;

public class UIPurchases : UIBaseHandler
{
	/// <summary>
	/// Static, so every instance sees the value the last caller set.
	/// </summary>
	public static GameObject panelReturn;
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Only the ButtonReturn instance turns Escape into a click, so other instances ignore
			// it.
			if (gameObject.name == "ButtonReturn")
			{
				OnClick();
			}
		}
	}
	
	void OnActivate()
	{
		if (gameObject.name == "PanelPurchases")
		{
			AndroidPurchases.StartInAppBilling();
		}
	}
	
	void OnClick()
	{
		if (gameObject.name == "ButtonReturn")
		{
			HideThisPanel();
			// With no stored panel, the main menu is shown instead.
			if (panelReturn != null)
				GameMaster.instance.goActivator.SetActivation(panelReturn, 0.25f);
			else
				GameMaster.instance.ShowMainMenu();
		}
		
		if (gameObject.name == "Button_5000")
		{
			AndroidPurchases.PurchaseItem("medals_5000");
			// The medal display is flagged as soon as the request is made, before any result.
			UIMedals.isFlash = true;
			HideThisPanel();
			GameMaster.instance.goActivator.SetActivation(panelReturn, 0.25f);
		}
		if (gameObject.name == "Button_10000")
		{
			AndroidPurchases.PurchaseItem("medals_10000");
			UIMedals.isFlash = true;
			HideThisPanel();
			GameMaster.instance.goActivator.SetActivation(panelReturn, 0.25f);
		}
		
		if (gameObject.name == "Button_FullAccess")
		{
			AndroidPurchases.PurchaseItem("full_access");
			HideThisPanel();
			GameMaster.instance.goActivator.SetActivation(panelReturn, 0.25f);
		}
	}
}
