using UnityEngine;

public class Game_Manager : MonoBehaviour
{
    public static Game_Manager _gminstance;
    public int noOfPlayers = 1; // 1 against the CPU, 2 at one device

    void Awake()
    {
        _gminstance = this;
    }

    public int GetPlayers()
    {
        return noOfPlayers;
    }
}
