using UnityEngine;

public class UIGameResult : MonoBehaviour
{
    public static int scoresLevel;
    public static int scoresDaisy;
    public static int medals;
    public static bool isFinished;

    /// <summary>
    /// Показать панель результата через delay секунд.
    /// </summary>
    public void Activate(float delay)
    {
        GameMaster.instance.goActivator.SetActivation(gameObject, delay);
    }
}
