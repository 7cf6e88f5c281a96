/*
 * Runs turn order for the Color_Manager_Script players marked amIPlayin, along with the die, the
 * roll button and the end-of-game screen. A roll starts with RollTheDice or AIRoll, which sets
 * startRolling so Update spins the die every frame. StopDice then fixes the result and passes it
 * to the current player. Pieces finish a move by calling PerformNextTurn or RepeatTurn. Both go
 * through SetCurrentTurnTo, which moves the die, switches the Red/Green UI and skips players that
 * have already won. Most actions require Time.timeScale == 1; PauseGame and the exit pop-up set it
 * to 0.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Turn_Manager : MonoBehaviour
{
    public static Turn_Manager _instance;
    public List<Color_Manager_Script> listOfPlayers = new List<Color_Manager_Script>();
    public Color_Manager_Script currentTurn, nextTurn;
    [SerializeField]
    int indexTurn=0;
    public Raycast_Manager rm;
    public GameObject diceRollButt;
    public GameObject ludoObj;
    bool startRolling;
    public Dice_Script dc;
    /// <summary>
    /// Ensures a CPU player's rollDice is set only once per turn. It is cleared by RepeatTurn, and
    /// by StopDice on a human turn.
    /// </summary>
    bool calledOnce;
    public bool isPaused;
    public GameObject PopUpExit;
    /// <summary>
    /// Read by PerformNextTurn and ShowGameCompletion to decide the end of the game. It is never
    /// changed in this class.
    /// </summary>
    public int wonPos;
    public bool isCPUGame;
    public GameObject gameCompletionObj;
    public int noOfPlayers;
    public string first, second, third, fourth;
    public Transform greenpos,redpos,btnroll;

    public GameObject redFrame, greenFrame;

    public GameObject[] redColor, greenColor;

    public bool isround=false;
    /// <summary>
    /// Current player's name in upper case.
    /// </summary>
    public string playerTurn { get { return currentTurn.myName.ToUpper(); } }
    void Awake(){
        _instance=this;
     }
    void Start()
    {
                noOfPlayers = Game_Manager._gminstance.GetPlayers();
              
                
                // One human player means playing against the CPU.
                if(noOfPlayers == 1){
                    isCPUGame = true;
                }
                else{
                    isCPUGame = false;
                }
                
                diceRollButt.SetActive(true);
                // Players join in whatever order FindObjectsOfType returns them. At least one must
                // be playing, or listOfPlayers[0] throws.
                Color_Manager_Script[] cmsCol = FindObjectsOfType<Color_Manager_Script>();
                foreach (Color_Manager_Script cms in cmsCol)
                {
                    if (cms.amIPlayin)
                    {
                        listOfPlayers.Add(cms);
                    }
                }
                currentTurn = listOfPlayers[0];
                SetCurrentTurnTo(listOfPlayers[0], 0);
            admobdemo.LoadInterstitialAd();
    }

    public Text tmlosser;
    public Text tmwinner;
    public Transform[] Redimg;
    public Transform[] greenimg;
    private void Update()
    {
        if (Time.timeScale == 1)
        {
            if (currentTurn != null)
            {
                // Wraps to the first player after the last. PerformNextTurn relies on this value
                // having been computed on an earlier frame.
                if (indexTurn == listOfPlayers.Count - 1)
                {
                    nextTurn = listOfPlayers[0];
                }
                else
                {
                    nextTurn = listOfPlayers[indexTurn + 1];
                }
            }
            

            // The die spins every frame until StopDice clears startRolling.
            if (startRolling)
            {
                dc.RollDice();
            }

            if (currentTurn.myName == "Green")
            {
                dc.diceR.material.color = Color.green;
            }
            else if (currentTurn.myName == "Red")
            {
                dc.diceR.material.color = Color.red;
            }
            else if (currentTurn.myName == "Blue")
            {
                dc.diceR.material.color = Color.blue;
            }
            else if (currentTurn.myName == "Yellow")
            {
                dc.diceR.material.color = Color.yellow;
            }



            // Only sets the AI's rollDice flag; calledOnce stops it being set again on later
            // frames.
            if (currentTurn.CPU && !calledOnce)
            {
                currentTurn.GetComponent<Enemy_AI>().rollDice = true;
                calledOnce = true;
            }

        }
    }
    
    /// <summary>
    /// Only Red and Green are handled. On Red's turn the die moves to redpos and becomes clickable
    /// with its arrow. On Green's turn it moves to greenpos with its collider and arrow off. The z
    /// values -1 and -0.12 swap which side's four images sit in front.
    /// </summary>
    public void SetCurrentTurnTo(Color_Manager_Script cms, int i)
    {
        if (Time.timeScale == 1)
        {
            indexTurn = i;
            currentTurn = cms;

            if (currentTurn.myName == "Red")
            {
                redFrame.SetActive(true);
                greenFrame.SetActive(false);
                for (int i1 = 0; i1 < 4; i1++)
                {
                    redColor[i1].SetActive(true);
                    greenColor[i1].SetActive(false);
                }
                // Hides child 1 of every won piece belonging to Color_Manager_Script._instance.
                foreach (GameObject obj in Color_Manager_Script._instance.meriGotiya)
                {
                    Goti_Status gotiStatus = obj.GetComponent<Goti_Status>();
                    if (gotiStatus.myState == Goti_Status.typeOfState.won)
                    {
                        obj.transform.GetChild(1).gameObject.SetActive(false);
                    }
                }
                 dc.transform.position = redpos.position;
                dc.GetComponent<BoxCollider>().enabled=true;
                dc.EnableArrow();
                    for (int i1 = 0; i1 < 4; i1++) {
                        _instance.greenimg[i1].position = new Vector3(_instance.greenimg[i1].position.x, _instance.greenimg[i1].position.y,-0.12f);
                    }
                    for (int i1 = 0; i1 < 4; i1++) {
                        _instance.Redimg[i1].position = new Vector3(_instance.Redimg[i1].position.x, _instance.Redimg[i1].position.y, -1f);
                    }
            }
            else if (currentTurn.myName == "Green")
            {
                greenFrame.SetActive(true);
                redFrame.SetActive(false);
                dc.transform.position = greenpos.position;
                for (int i1 = 0; i1 < 4; i1++)
                {
                    greenColor[i1].SetActive(true);
                    redColor[i1].SetActive(false);
                }
                foreach (GameObject obj in Color_Manager_Script._instance.meriGotiya)
                {
                    Goti_Status gotiStatus = obj.GetComponent<Goti_Status>();
                    if (gotiStatus.myState == Goti_Status.typeOfState.won)
                    {
                        obj.transform.GetChild(1).gameObject.SetActive(false);
                    }
                }
                    for (int i1 = 0; i1 < 4; i1++) {
                        _instance.greenimg[i1].position = new Vector3(_instance.greenimg[i1].position.x, _instance.greenimg[i1].position.y ,- 1f);
                    }
                    for (int i1 = 0; i1 < 4; i1++) {
                        _instance.Redimg[i1].position = new Vector3(_instance.Redimg[i1].position.x, _instance.Redimg[i1].position.y, -0.12f);
                    }
                     dc.GetComponent<BoxCollider>().enabled=false;
                    dc.DisableArrow();

            }


            // A player that has already won is skipped by advancing with wrap-around and
            // recursing.
            if (currentTurn.haveWon)
            {
                if (indexTurn == listOfPlayers.Count - 1)
                {
                    indexTurn = 0;
                }
                else
                {
                    indexTurn++;
                }
                SetCurrentTurnTo(listOfPlayers[indexTurn],indexTurn);
            }
        }

    }

    public void PerformNextTurn()
    {
        if (Time.timeScale == 1)
        {
            diceRollButt.SetActive(true);
            rm.gameObject.SetActive(false);
            // The index passed here matches the wrap used when nextTurn was chosen in Update.
            if (indexTurn == listOfPlayers.Count - 1)
            {
                SetCurrentTurnTo(nextTurn, 0);
            }
            else
            {
                SetCurrentTurnTo(nextTurn, indexTurn + 1);
            }

            // The game ends when wonPos reaches 1 against the CPU, or noOfPlayers - 1 otherwise;
            // with 4 players that is 3.
            if(isCPUGame){
                if (wonPos == 1)
                {
                    ShowGameCompletion();
                }
            }
            else{
                  if (wonPos == noOfPlayers-1)
                {
                    ShowGameCompletion();
                }
            }
        }

    }

    public void RepeatTurn()
    {
        if (Time.timeScale == 1)
        {
            // The same player goes again. The roll button is hidden when that player is the CPU.
            calledOnce = false;
            if (currentTurn.CPU)
            {
                diceRollButt.SetActive(false);
            }
            else
            {
                diceRollButt.SetActive(true);
            }
            rm.gameObject.SetActive(false);
            SetCurrentTurnTo(currentTurn, indexTurn);
        }

    }

    public void DeactivateButton()
    {
        diceRollButt.SetActive(false);

    }

    public void StopDice()
    {
        if (Time.timeScale == 1)
        {
            diceRollButt.SetActive(false);
            SoundManagerScript.diceAudioSource.Stop();
            startRolling = false;
            // The die's result is fixed before the current player's StopTheDice runs.
            dc.StopDice();
            currentTurn.StopTheDice();
            if (!currentTurn.CPU)
            {
                calledOnce = false;
            }

        }
    }

    public void RollTheDice()
    {
        if (Time.timeScale == 1)
        {
            SoundManagerScript.diceAudioSource.Play();
            startRolling = true;
            diceRollButt.SetActive(false);
            // Rolls last a random 0.8 to 1 s before StopDice is invoked by name.
            float diceTime = Random.Range(0.8f, 1f);
            Invoke("StopDice", diceTime);
        }
        
    }

    /// <summary>
    /// Unlike RollTheDice, this schedules no stop, so the caller must call StopDice.
    /// </summary>
    public void AIRoll()
    {
        if (Time.timeScale == 1)
        {
            SoundManagerScript.diceAudioSource.Play();
            startRolling = true;
            diceRollButt.SetActive(false);
        }

    }




    public void PauseGame()
    {
        isPaused = !isPaused;
        // Toggles between fully paused (0) and normal speed (1).
        Time.timeScale = isPaused ? 0 : 1;
    }
    public void BTM()
    {
        // Scene build index 0; Replay loads index 1.
        SceneManager.LoadScene(0);
    }

    public void Replay()
    {
        SceneManager.LoadScene(1);
    }

    void ShowGameCompletion()
    {

        admobdemo.ShowInterstitialAd();
        SoundManagerScript.winAudioSource.Play();
        ludoObj.SetActive(false);
        gameCompletionObj.SetActive(true);

        // Every player that has not won is marked as having lost.
        foreach (Color_Manager_Script cms in listOfPlayers)
        {
            
            if (!cms.haveWon)
            {
                
                cms.ILOST();
            }
        }
        // The winner and loser texts are only filled in when wonPos is 1.
        if(wonPos==1){
            tmwinner.text = "Winner: " + first;
            tmlosser.text = "Loser: " + second;
        }
    }

    public void ExitMethod()
    {

        admobdemo.ShowInterstitialAd();

        ludoObj.SetActive(false);
        SoundManagerScript.buttonAudioSource.Play();
        // The game stays frozen while the exit pop-up is open; btnNo sets the time scale back to
        // 1.
        Time.timeScale = 0;
        PopUpExit.SetActive(true);
        
    }
    public void btnYes()
    {
        SoundManagerScript.buttonAudioSource.Play();
        Application.Quit();
    }
    public void btnNo()
    {
        Time.timeScale = 1;
        SoundManagerScript.buttonAudioSource.Play();
        PopUpExit.SetActive(false);
        ludoObj.SetActive(true);
    }

    public void btnHome()
    {
        SoundManagerScript.buttonAudioSource.Play();
        SceneManager.LoadScene("Main Menu");
        admobdemo.ShowBanner();


    }
}
