using UnityEngine;

/// <summary>
/// Рыцарь в главном меню.
/// </summary>
public class KnightInfo : MonoBehaviour
{
    public string nameKnight;
    public int price;
    public GameObject prefab;

    /// <summary>
    /// Выбор рыцаря: панель выбора читает его в OnActivate.
    /// </summary>
    void OnClick()
    {
        UISelectKnight.knightInfo = this;
        UISelectKnight.target = gameObject;
        GameMaster.instance.goActivator.SetActivation(GameMaster.instance.panelSelectKnight, 0f);
    }
}
