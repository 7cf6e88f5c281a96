using UnityEngine;

/// <summary>
/// Switched on while a human picks a piece: a click on a piece that can be played moves it.
/// </summary>
public class Raycast_Manager : MonoBehaviour
{
    void Update()
    {
        if (Time.timeScale == 1 && Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                Goti_Status gs = hit.collider.GetComponent<Goti_Status>();
                if (gs != null && gs.canBePlayed)
                {
                    gs.PerformMovement();
                }
            }
        }
    }
}
