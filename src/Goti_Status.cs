/*
 * Tracks one game piece through the states close (at home), open (on the board), restricted (the
 * roll overshoots the path end) and won. Every frame, Update recomputes playability from its
 * manager's diceInput, walks the piece along pathToFollow, and on reaching finalPos calls GotiWin
 * or AfterMovement. Those hand control back to Turn_Manager as a next turn or a repeated turn.
 * PerformMovement fills the waypoint list from myManger.myPath. Trigger hits with path cubes keep
 * myWorldPosition current, and hits with enemy pieces at the destination cut them via CutGoti.
 * FlagLogics computes hint flags about enemy pieces for the CPU player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class Goti_Status : MonoBehaviour
{
    /// <summary>
    /// close = at home, open = on the board, restricted = the current roll exceeds the steps left,
    /// won = at the finish.
    /// </summary>
    public enum typeOfState { open, close, restricted, won }
    public typeOfState myState;

    [SerializeField]
    private int curIndexPos = -1; // Start below 0 since we are calculating positions quite early
    public float runSpeed = 10f;
    public float hieght = 0.65f;

    public bool canBePlayed;
    public Color_Manager_Script myManger;
    public bool actionPhase;
    bool yoICanPlay;
    public Vector3 finalPos;
    bool startRunning;
    bool calledOnce;
    Vector3 myStartPos;
    float initY;
    /// <summary>
    /// Steps left to the last index of myManger.myPath, refreshed each frame in Update.
    /// </summary>
    public int restrictionOutput;
    int pathL;
    public Transform myWinPos;
    bool hasCollided;
    public bool isSafe;
    /// <summary>
    /// Board-wide cell number, taken from path cube triggers. Start and CutGoti set it to 200 while
    /// the piece is at home, which overrides the 70 here.
    /// </summary>
    public int myWorldPosition = 70;
    /// <summary>
    /// Waypoints for the current move, consumed in order through listCounter and cleared in
    /// AfterMovement.
    /// </summary>
    public List<Vector3> pathToFollow = new List<Vector3>();
    int listCounter = 0;

    #region CPU Dedicated

    Vector3 initCPos;
    Vector3 pos = Vector3.zero;

    public float animaOffsetX;
    public float animaOffsetY;
    public float animaOffsetZ;

    public float walkAnimaX;
    public float walkAnimaY;

    public float attackOffX;
    public float attackOffZ;

    public Enemy_AI eai;


    public int worldPosToBeReached; //represents the world pos this goti will come on if played;

    public bool canCutSomeOne;
    public bool becomingSafe;
    public bool winning;
    public bool canChase;
    public bool mightGetAttacked;
    public bool doingNothing;
    public bool isChaser;
    public int chaseGap;
    #endregion
    bool performedNext;
    public Transform safePoint;
    bool attacking;
    bool gettingHit;


    public GameObject powObj;

    Camera myTargetCam;

    void Start()
    {
        myState = typeOfState.close;
        // Last valid index of the manager's path, and the index that GotiWin is keyed on.
        pathL = myManger.myPath.Length - 1;
        myStartPos = transform.position;
        pos = Vector3.zero;
        // Base local position of the model child, which the attack offset is added to.
        initCPos = transform.GetChild(0).localPosition;

        if (myManger.CPU)
        {
            eai = myManger.GetComponent<Enemy_AI>();
        }

        myWorldPosition = 200;
        myTargetCam = Camera.main;
    }

    void Update()
    {
        if (Time.timeScale == 1)
        {
            // Example: with pathL 56 and curIndexPos 53, three steps remain, so a roll of 4 makes
            // the piece restricted below. At home, curIndexPos is -1 and this gives pathL + 1.
            restrictionOutput = pathL - curIndexPos;
            //if the state is not won ( for evidence ), then follow logic
            if (myState != typeOfState.won)
            {
                if (yoICanPlay)
                {
                    // Layer 0 is Default and layer 2 is Unity's Ignore Raycast, so only pieces
                    // marked playable can be picked by raycasts.
                    gameObject.layer = 0;
                }
                else if (!yoICanPlay)
                {
                    gameObject.layer = 2;
                    if (!startRunning && attacking)
                    {
                        // While the attack is playing and the piece is not running, the model
                        // child is shifted by the attack offsets.
                        Vector3 relativePos = new Vector3(initCPos.x + attackOffX, initCPos.y, initCPos.z + attackOffZ);
                        transform.GetChild(0).localPosition = relativePos;
                    }
                }
            }

            // Setting my states here
            if (myState == typeOfState.close) //close ( in the box )
            {
                // A piece at home can only be played on a 6.
                if (myManger.diceInput == 6)
                {
                    canBePlayed = true;
                }
                else
                {
                    canBePlayed = false;
                }
            }
            else if (myState == typeOfState.open) //OPEN is on the board
            {
                canBePlayed = true;
            }
            else if (myState == typeOfState.restricted) // restricted if it's running out of the board
            {
                canBePlayed = false;
            }
            else if (myState == typeOfState.won)
            {
                canBePlayed = false;
            }

            if (myState != typeOfState.won)
            {
                // This runs after canBePlayed is set, so a change of state here only affects
                // canBePlayed on the next frame.
                if (myManger.diceInput > restrictionOutput)
                {
                    myState = typeOfState.restricted;
                }
                else if (myManger.diceInput <= restrictionOutput)
                {
                    // A piece at home stays closed. Only restricted or open pieces return to open.
                    if (myState != typeOfState.close)
                        myState = typeOfState.open;
                }
            }

            if (startRunning && pathToFollow.Count > 0)
            {
                myManger.StopShowingAll();
                // The waypoint is raised by hieght so the piece stands on top of the cell.
                // MoveTowards lands exactly on its target, which is what makes the equality test
                // below able to advance listCounter.
                pos = new Vector3(pathToFollow[listCounter].x, pathToFollow[listCounter].y + hieght, pathToFollow[listCounter].z);
                // Cleared while moving so the arrival block below runs once per move.
                calledOnce = false;
                transform.position = Vector3.MoveTowards(transform.position, pos, runSpeed * Time.deltaTime);

                if (transform.position == pos)
                {
                    listCounter++;
                }
            }

            // Arrival means the position equals finalPos raised by hieght. calledOnce keeps
            // GotiWin or AfterMovement from firing on every later frame.
            if (transform.position == new Vector3(finalPos.x, finalPos.y + hieght, finalPos.z) && !calledOnce)
            {
                // Landing on the path's last transform counts as a win. Anything else ends a
                // normal move.
                if (finalPos == myManger.myPath[myManger.myPath.Length - 1].position)
                {
                    GotiWin();
                }
                else
                {
                    AfterMovement();
                }
                calledOnce = true;
            }
        }
    }

    public void ShowICanPlay()
    {
        yoICanPlay = true;
        actionPhase = true;
    }

    public void StopShowing()
    {
        yoICanPlay = false;
        actionPhase = false;

    }

    public void PerformMovement()
    {
        if (Time.timeScale == 1)
        {
            SoundManagerScript.playerAudioSource.Play();
            // Cell numbers wrap past 52. For example, 50 + 4 gives 54, then x = 2, so the target
            // is 2. Exactly 52 stays 52.
            worldPosToBeReached = myWorldPosition + myManger.diceInput;
            int x = worldPosToBeReached - 52;
            if (x > 0)
            {
                worldPosToBeReached = x;
            }

            // Both flags are reset for each move, so NextTurn can fire again and a stale capture
            // does not block the turn hand-off.
            performedNext = false;
            hasCollided = false;
            if (myState == typeOfState.close)
            {
                // Leaving home always moves the piece to path index 0, whatever the roll.
                curIndexPos = 0;

                pathToFollow.Add(myManger.myPath[curIndexPos].position);
                finalPos = myManger.myPath[curIndexPos].position;
                startRunning = true;
                myState = typeOfState.open;
            }
            else if (myState == typeOfState.open)
            {
                // Example: curIndexPos 3 and roll 2 append the positions at indices 4 and 5, and
                // finalPos is index 5. Writing through pathToFollow[i] assumes the list was empty,
                // which AfterMovement ensures.
                int destinationIndex = curIndexPos + myManger.diceInput;

                finalPos = myManger.myPath[destinationIndex].position;
                for (int i = 0; i < myManger.diceInput; i++)
                {
                    curIndexPos++;
                    pathToFollow.Add(new Vector3());
                    pathToFollow[i] = myManger.myPath[curIndexPos].position;
                }

                startRunning = true;
            }
        }

    }

    void AfterMovement()
    {

        if (Time.timeScale == 1)
        {
            pathToFollow.Clear();
            listCounter = 0;

            // Only x and y are compared. The loop stops at the first match; otherwise isSafe ends
            // false. If safePoints is empty, the previous isSafe is kept.
            foreach (Transform tx in myManger.safePoints)
            {
                Vector2 myPos = new Vector2(transform.position.x, transform.position.y);
                Vector2 safePos = new Vector2(tx.position.x, tx.position.y);

                if (myPos == safePos)
                {
                    isSafe = true;
                    break;
                }
                else
                {
                    isSafe = false;
                }
            }

            // Any roll but 6 passes the turn after 0.5 s. A 6 highlights the mover's colour images
            // and repeats the turn instead.
            if (myManger.diceInput != 6)
            {
                startRunning = false;
                Debug.Log("Not Repeat Turn");
                Invoke("NextTurn", 0.5f);
            }
            else
            {
                if (myManger.myName == "Green")
                {
                    // A piece that has already won gets no highlight change.
                    if (myState == typeOfState.won)
                    {

                    }
                    else
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            Turn_Manager._instance.greenColor[i].SetActive(true);
                            Turn_Manager._instance.redColor[i].SetActive(false);
                        }
                    }
                }
                else
                {
                    if (myState == typeOfState.won)
                    {

                    }
                    else
                    {
                        for (int i = 0; i < 4; i++)
                        {

                            Turn_Manager._instance.redColor[i].SetActive(true);
                            Turn_Manager._instance.greenColor[i].SetActive(false);
                        }

                    }
                }
                Debug.Log("Repeat Turn");
                startRunning = false;
                Invoke("RepeatTurn", 0.5f);
            }

            Debug.Log(myManger.name + " played");
            // Playability is recomputed for the manager's pieces once this move has settled.
            myManger.CalculatePlayables();
            
        }
    }

    /// <summary>
    /// Moves the piece onto its win slot and marks it won. The turn repeats unless the manager's
    /// win count has reached 4, in which case play passes on.
    /// </summary>
    void GotiWin()
    {
        transform.position = myWinPos.position;
        startRunning = false;
        myState = typeOfState.won;
        myManger.CalculatePlayables();
        if (myManger.noOfGotiyaWin != 4)
            myManger.tm.RepeatTurn();
        else
        {
            myManger.tm.PerformNextTurn();
        }
    }

    /// <summary>
    /// Started by the attacking piece with d = 1. After the delay it sends this piece home: start
    /// position, cell 200, index -1 and state close.
    /// </summary>
    public IEnumerator CutGoti(float d)
    {
        Debug.Log("HitANDDie");
        gettingHit = true;
        yield return new WaitForSeconds(d);
        gettingHit = false;
        transform.position = myStartPos;
        myWorldPosition = 200;
        curIndexPos = -1;
        myState = typeOfState.close;
    }

    /// <summary>
    /// Only the piece whose team holds the current turn acts on a hit. It captures only if the
    /// other piece's cell equals this move's target, is on another team and is not safe.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Goti")
        {
            if (Time.timeScale == 1)
            {
                Debug.Log(name + " collided with " + col.name);
                Goti_Status otherGotiStatus = col.GetComponent<Goti_Status>();
                if (myManger.tm.currentTurn == myManger)
                {
                    int otherWP = otherGotiStatus.myWorldPosition;
                    Debug.Log("otherWP = " + otherWP);
                    Debug.Log("otherGS = " + otherGotiStatus.myWorldPosition);
                    if (otherWP == worldPosToBeReached)
                    {
                        Debug.Log("in- = " + otherGotiStatus.myManger);
                        Debug.Log("inMy- = " + myManger);
                        Debug.Log("in---Safe- = " + otherGotiStatus.isSafe);
                        if (otherGotiStatus.myManger != myManger && !otherGotiStatus.isSafe)
                        {
                            Debug.Log(name + "with pos " + worldPosToBeReached + " attacked " + col.name + " with pos " + otherWP);
                            // Setting this makes NextTurn and RepeatTurn do nothing, so
                            // AfterAttack alone grants the extra turn.
                            hasCollided = true;

                            myManger.EnableMainCamera(false);

                            attacking = true;
                            StartCoroutine(otherGotiStatus.CutGoti(1f));
                            Invoke("AfterAttack", 1f);
                        }
                        else
                        {
                            Debug.Log("Could'nt attack " + otherGotiStatus.name + " because either it was safe or was in the same team as us");
                        }
                    }
                    else
                    {
                        Debug.Log("Could'nt attack " + otherGotiStatus.name + " because it was on different position than us" + worldPosToBeReached + " and " + otherWP);
                    }
                }

            }
        }
        else if (col.tag == "PathCube")
        {
            if (Time.timeScale == 1)
            {
                // As the piece passes over each path cube, this updates the cell it is on, which
                // is what later captures and FlagLogics compare against.
                myWorldPosition = col.GetComponent<WorldPos>().worldPos;
                Debug.Log("Collided with path cube, changed world pos to : " + myWorldPosition);
            }
        }

        if (col.tag == "star")
        {

            Debug.Log("Star");
        }
    }

    private void OnTriggerExit(Collider col)
    {
    }

    /// <summary>
    /// Spawns the hit effect 2 units above the piece, facing the target camera. It then snaps the
    /// piece to its destination with a -0.12 z offset, restores the cameras and repeats the turn.
    /// </summary>
    void AfterAttack()
    {
        Vector3 powPos = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);
        startRunning = false;
        attacking = false;
        transform.position = new Vector3(finalPos.x, finalPos.y + hieght, finalPos.z - 0.12f);
        ResetAllCameras();
        GameObject pow = Instantiate(powObj, powPos, Quaternion.identity);
        pow.GetComponent<Pow_Script>().targetCam = myTargetCam;
        myManger.tm.RepeatTurn();
    }

    void NextTurn()
    {
        // performedNext, reset in PerformMovement, limits PerformNextTurn to one call per move.
        if (!performedNext)
        {
            performedNext = true;
            if (!hasCollided)
            {
                myManger.tm.PerformNextTurn();
            }
        }
    }

    void RepeatTurn()
    {
        if (!hasCollided)
        {
            myManger.tm.RepeatTurn();
        }
    }

    /// <summary>
    /// Uses the same 52-cell wrap as PerformMovement. The flags are only recomputed while the piece
    /// is open; other states keep their previous values. eai must be set, which Start only does for
    /// CPU managers.
    /// </summary>
    public void FlagLogics()
    {
        worldPosToBeReached = myWorldPosition + myManger.diceInput;
        int x = worldPosToBeReached - 52;
        if (x > 0)
        {
            worldPosToBeReached = x;
        }
        for (int i = 0; i <= 3; i++)
        {

            if (myState == typeOfState.open)
            {

                // True when some non-safe enemy sits exactly on the target cell. A safe enemy is
                // skipped without changing the flag.
                foreach (Goti_Status gs in eai.enemyPieces)
                {
                    if (!gs.isSafe)
                    {
                        int otherWP = gs.myWorldPosition;

                        if (otherWP == worldPosToBeReached)
                        {
                            canCutSomeOne = true;
                            break;
                        }
                        else
                        {
                            canCutSomeOne = false;
                        }
                    }
                }

                //TO check if any of safe position is there
                foreach (Transform tx in myManger.safePoints)
                {
                    // A current cell from 21 to 25 forces becomingSafe off without checking any
                    // safe point.
                    if (myWorldPosition >= 21 && myWorldPosition < 26)
                    {
                        becomingSafe = false;
                        break;
                    }
                    else
                    {
                        int safeWP = tx.GetComponent<WorldPos>().worldPos;


                        if (safeWP == worldPosToBeReached)
                        {
                            safePoint = tx;
                            becomingSafe = true;
                            break;
                        }
                        else
                        {
                            becomingSafe = false;
                        }
                    }

                }


                //CHECK IF ANY ENEMY CAN BE CHASED
                canChase = false;
                // An enemy 1 to 5 cells ahead of the target sets canChase and records that gap.
                // For example, a target of 10 and an enemy at 13 give chaseGap 3.
                foreach (Goti_Status gs in eai.enemyPieces)
                {
                    int otherWP = gs.myWorldPosition;
                    if (otherWP > worldPosToBeReached)
                    {
                        if ((otherWP - worldPosToBeReached < 6) && (otherWP - worldPosToBeReached >= 0))
                        {
                            canChase = true;
                            chaseGap = otherWP - worldPosToBeReached;
                            break;
                        }
                    }
                    else
                    {
                        canChase = false;
                    }
                }

                Vector2 finalBoardPos = new Vector2(myManger.myPath[myManger.myPath.Length - 1].position.x, myManger.myPath[myManger.myPath.Length - 1].position.y);
                // The index stays inside myPath only because the open state means the roll is no
                // larger than the steps left.
                Vector2 worldPosToReach = new Vector2(myManger.myPath[curIndexPos + myManger.diceInput].position.x, myManger.myPath[curIndexPos + myManger.diceInput].position.y);
                if (worldPosToReach == finalBoardPos)
                {
                    winning = true;
                }
                else
                {
                    winning = false;
                }

                //CHECK IF IAM BACKED BY THE ENEMY TEAM MORE THAN 5 STEPS
                foreach (Goti_Status gs in eai.enemyPieces)
                {
                    int otherWP = gs.myWorldPosition;
                    if (otherWP <= worldPosToBeReached)
                    {
                        if ((worldPosToBeReached - otherWP <= 5) && (worldPosToBeReached - otherWP >= 0) && isSafe)
                        {
                            {
                                isChaser = true;
                                break;
                            }
                        }
                        else
                        {
                            isChaser = false;
                        }
                    }
                    else
                    {
                        isChaser = false;
                    }
                }

                // True as soon as any enemy is behind the target and the piece is not heading to a
                // safe cell. An enemy on the same cell leaves the flag unchanged.
                foreach (Goti_Status gs in eai.enemyPieces)
                {
                    int otherWP = gs.myWorldPosition;
                    if (worldPosToBeReached > otherWP && !becomingSafe)
                    {
                         mightGetAttacked=true;
                        break;
                    }
                    else if (worldPosToBeReached < otherWP)
                    {
                        mightGetAttacked = false;
                    }
                }


            // True when none of capture, safety, chase or win applies to this move.
            doingNothing = (!canCutSomeOne && !becomingSafe && !canChase && !winning);
            Debug.Log("PlayerFlag = " + doingNothing);
            Dice_Script._instance.isround=false ;
        }

    }
    }

    /// <summary>
    /// Re-enables the main camera before asking the manager to disable all others, and points later
    /// hit effects at that camera.
    /// </summary>
    void ResetAllCameras()
    {

        myManger.EnableMainCamera(true);
        myTargetCam = Camera.main;
        Debug.Log("Enabled main camera");
        myManger.DisableAllCameras();

    }

}
