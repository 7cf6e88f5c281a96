using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One colour. Holds its path, safe points and pieces, takes the roll into diceInput and offers the
/// pieces that can play it.
/// </summary>
public class Color_Manager_Script : MonoBehaviour
{
    public static Color_Manager_Script _instance;
    public string myName;
    public bool amIPlayin;
    public bool CPU;
    public bool haveWon;
    public Transform[] myPath; // the ring from the start square, then the home column; the last one is home
    public Transform[] safePoints;
    public int diceInput;
    public GameObject[] meriGotiya;
    public Turn_Manager tm;
    public int noOfGotiyaWin;
    public GameObject mainCamera;
    public GameObject[] myCameras;

    void Awake()
    {
        _instance = this;
        // Against the CPU the colour marked CPU keeps it; with two players everyone is human.
        if (Game_Manager._gminstance.GetPlayers() != 1)
        {
            CPU = false;
        }
    }

    public void StopTheDice()
    {
        if (Time.timeScale == 1)
        {
            diceInput = tm.dc.dInp;
            // The pieces need two frames to re-evaluate canBePlayed for the new roll.
            Invoke("OfferPlayables", 0.1f);
        }
    }

    void OfferPlayables()
    {
        if (Time.timeScale == 1)
        {
            List<Goti_Status> playables = new List<Goti_Status>();
            foreach (GameObject obj in meriGotiya)
            {
                Goti_Status gs = obj.GetComponent<Goti_Status>();
                if (gs.canBePlayed)
                {
                    playables.Add(gs);
                }
            }

            if (playables.Count == 0)
            {
                Debug.Log(myName + " can't play " + diceInput);
                tm.PerformNextTurn();
            }
            else if (CPU)
            {
                GetComponent<Enemy_AI>().PlayTurn(playables);
            }
            else
            {
                foreach (Goti_Status gs in playables)
                {
                    gs.ShowICanPlay();
                }
                tm.rm.gameObject.SetActive(true);
            }
        }
    }

    public void CalculatePlayables()
    {
        noOfGotiyaWin = 0;
        foreach (GameObject obj in meriGotiya)
        {
            if (obj.GetComponent<Goti_Status>().myState == Goti_Status.typeOfState.won)
            {
                noOfGotiyaWin++;
            }
        }

        if (noOfGotiyaWin == 4 && !haveWon)
        {
            haveWon = true;
            tm.wonPos++;
            TakePlace(tm.wonPos);
        }
    }

    public void ILOST()
    {
        TakePlace(tm.wonPos + 1);
    }

    void TakePlace(int place)
    {
        if (place == 1)
        {
            tm.first = myName;
        }
        else if (place == 2)
        {
            tm.second = myName;
        }
        else if (place == 3)
        {
            tm.third = myName;
        }
        else if (place == 4)
        {
            tm.fourth = myName;
        }
    }

    public void StopShowingAll()
    {
        foreach (GameObject obj in meriGotiya)
        {
            obj.GetComponent<Goti_Status>().StopShowing();
        }
    }

    public void EnableMainCamera(bool enable)
    {
        mainCamera.SetActive(enable);
    }

    public void DisableAllCameras()
    {
        foreach (GameObject cam in myCameras)
        {
            cam.SetActive(false);
        }
    }
}
