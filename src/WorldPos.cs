using UnityEngine;

public class WorldPos : MonoBehaviour
{
    public int worldPos; // the board position, 1 to 52
}
