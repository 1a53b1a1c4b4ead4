using UnityEngine;

public class UIGameMedal : MonoBehaviour
{
    // Village, Cave, Forest, Lucky, Champion, Knight.
    public bool[] medals = new bool[6];

    public void DisableMedals()
    {
        for (int i = 0; i < medals.Length; i++)
        {
            medals[i] = false;
        }
    }

    public void Activate()
    {
        GameMaster.instance.goActivator.SetActivation(gameObject, 0f);
    }
}
