/*
 * Stores, in a static field, the name of the last "blocks"-tagged object this trigger entered, and
 * plays the shared safe-house sound when that name is "Safe House".
 */
using UnityEngine;



public class BluePlayerIII_Script : MonoBehaviour {

    public static string bluePlayerIII_ColName;



    private void OnTriggerEnter2D(Collider2D col)
    {

        if (col.gameObject.tag == "blocks")
        {
            bluePlayerIII_ColName = col.gameObject.name;

            if( col.gameObject.name == "Safe House")
            {
                SoundManagerScript.safeHouseAudioSource.Play();
            }
        }
    }

    // Use this for initialization
    void Start () {
        // Each Start overwrites the static name with "none".
        bluePlayerIII_ColName = "none";
    }
	
}
