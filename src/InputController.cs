using UnityEngine;

/// <summary>
/// Управление персонажем. The running controls are not in this code.
/// </summary>
public class InputController : MonoBehaviour
{
    public Transform pseudoCamera;

    /// <summary>
    /// Персонаж поставлен в точку старта (GameMaster.SetCharacterToStart).
    /// </summary>
    void OnRestart()
    {
    }
}
