/*
 * Gathers every object that stays inside this trigger into TmpObj and, on each stay callback,
 * restyles them all by the turn read from Turn_Manager._instance.playerTurn. Objects whose name
 * contains the current colour get their Image enabled and their "img" child Canvas sortingOrder
 * set to 6. Every other object gets its Image disabled and sortingOrder 4. A playerTurn other than
 * "RED", "GREEN", "BLUE" or "YELLOW" changes nothing. The enter and exit handlers are empty, so
 * this class never removes list entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ColliderObj : MonoBehaviour
{

    /// <summary>
    /// Entries are added only in OnTriggerStay2D and never removed here, so an object that has left
    /// the trigger is still restyled on later stays.
    /// </summary>
    public List<GameObject> TmpObj;

    
	// Use this for initialization
	void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {

    }



    void OnTriggerEnter2D(Collider2D col)
    {
        
    }

    void OnTriggerStay2D(Collider2D col)
    {
        // OnTriggerStay2D fires repeatedly while an object overlaps, and this check keeps each
        // GameObject in the list only once.
        if (!TmpObj.Contains(col.gameObject))
        {
            TmpObj.Add(col.gameObject);
        }

        if (Turn_Manager._instance.playerTurn == "RED")
        {
            foreach (GameObject item in TmpObj)
            {
                // The match is a case-sensitive substring test on the object name, so any name
                // containing "Red" counts as red.
                if (item.name.Contains("Red"))
                {
                    // Order 6 against 4 for the other objects draws the current player's "img"
                    // canvas above the others it shares this trigger with.
                    item.transform.Find("img").GetComponent<Canvas>().sortingOrder = 6;
                    item.transform.GetComponent<Image>().enabled = true;
                }
                else
                {
                    item.transform.GetComponent<Image>().enabled = false;
                    item.transform.Find("img").GetComponent<Canvas>().sortingOrder = 4;
                    Debug.Log("Denable");
                }
            }
        }

        else if (Turn_Manager._instance.playerTurn == "GREEN")
        {
            foreach (GameObject item in TmpObj)
            {
                if (item.name.Contains("Green"))
                {
                    item.transform.Find("img").GetComponent<Canvas>().sortingOrder = 6;
                    item.transform.GetComponent<Image>().enabled = true;
                }
                else
                {
                    item.transform.GetComponent<Image>().enabled = false;
                    item.transform.Find("img").GetComponent<Canvas>().sortingOrder = 4;
                    Debug.Log("Denable");
                }
            }
        }
        else if (Turn_Manager._instance.playerTurn == "BLUE")
        {
            foreach (GameObject item in TmpObj)
            {
                if (item.name.Contains("Blue"))
                {
                    item.transform.Find("img").GetComponent<Canvas>().sortingOrder = 6;
                    item.transform.GetComponent<Image>().enabled = true;
                }
                else
                {
                    item.transform.GetComponent<Image>().enabled = false;
                    item.transform.Find("img").GetComponent<Canvas>().sortingOrder = 4;
                    Debug.Log("Denable");
                }
            }
        }
        else if (Turn_Manager._instance.playerTurn == "YELLOW")
        {
            foreach (GameObject item in TmpObj)
            {
                if (item.name.Contains("Yellow"))
                {
                    item.transform.Find("img").GetComponent<Canvas>().sortingOrder = 6;
                    item.transform.GetComponent<Image>().enabled = true;
                }
                else
                {
                    item.transform.GetComponent<Image>().enabled = false;
                    item.transform.Find("img").GetComponent<Canvas>().sortingOrder = 4;
                    Debug.Log("Denable");
                }
            }
        }
       


     
       

    }

    void OnTriggerExit2D(Collider2D col)
    {
        
    }
}
