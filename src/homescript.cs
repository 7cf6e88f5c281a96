using UnityEngine;

public class homescript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// Hides the piece's second-child sprite for as long as it stays inside this area.
	/// </summary>
	void OnTriggerStay(Collider col){
		if (col.tag == "Goti") {
			col.transform.GetChild(1).GetComponent<SpriteRenderer> ().enabled = false;
		}
	}
}
