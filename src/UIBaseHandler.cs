using UnityEngine;

public class UIBaseHandler : MonoBehaviour
{
    /// <summary>
    /// Скрыть панель, в которой находится объект обработчика.
    /// </summary>
    protected virtual void HideThisPanel()
    {
        for (Transform tr = transform; tr != null; tr = tr.parent)
        {
            if (tr.GetComponent<UIPanel>() != null)
            {
                tr.gameObject.SetActive(false);
                return;
            }
        }
    }
}
