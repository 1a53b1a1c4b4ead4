using UnityEngine;

/// <summary>
/// Shared by the message panel and its button; the GameObject name picks the behaviour.
/// </summary>
public class UIMessage : UIBaseHandler
{
    public static string messageKey;
    public static GameObject panelReturn;
    public static int mode;

    public UILabel labelMessage;

    void OnActivate()
    {
        if (labelMessage != null)
        {
            labelMessage.text = Localization.instance.Get(messageKey);
        }
    }

    void OnClick()
    {
        if (gameObject.name == "ButtonOK")
        {
            HideThisPanel();
            if (panelReturn != null)
            {
                GameMaster.instance.goActivator.SetActivation(panelReturn, 0f);
            }
        }
    }
}
