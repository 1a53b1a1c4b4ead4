using UnityEngine;

public class UIMedals : MonoBehaviour
{
    public static bool isFlash;         // Мигание счетчика медалей после покупки.
}
