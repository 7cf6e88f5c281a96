using UnityEngine;

public class Pow_Script : MonoBehaviour
{
    public float destroyTime;
    public Camera targetCam;

    // Start is called before the first frame update
    void Start()
    {
        // Destroys itself after destroyTime seconds and faces targetCam until then, so targetCam
        // must be assigned.
        Destroy(gameObject, destroyTime);
    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(targetCam.transform);   
    }
}
