/*
 * A 3D die that spins while a roll is under way and then snaps to a fixed orientation for a random
 * face from 1 to 6, storing that value in dInp. Clicking the die calls Turn_Manager.RollTheDice.
 * Holding R spins it every frame, and releasing R calls Turn_Manager.StopDice. Turn_Manager calls
 * RollDice every frame while rolling, then StopDice, EnableArrow and DisableArrow. The arrow above
 * the die bobs only while enabled, and every action is gated on Time.timeScale == 1, so nothing
 * moves while paused.
 */
using UnityEngine;

public class Dice_Script : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last Dice_Script to wake wins. Goti_Status.FlagLogics reaches the die
    /// through this static field.
    /// </summary>
    public static Dice_Script _instance;
    public float diceRollSpeed = 10f;
    Transform thisTransform;
    /// <summary>
    /// Last rolled face, 1 to 6, written only by StopDice.
    /// </summary>
    public int dInp;
    public Turn_Manager tm;
    public Renderer diceR;
    public GameObject diceArrow;
    bool startArrowAnim;
    /// <summary>
    /// Captured once in Start. The bob animation sets the arrow's position from this base every
    /// frame, so moving the arrow elsewhere after Start is overwritten.
    /// </summary>
    Vector3 initArrow;
    public float arrowMovementRange = 1f;
    public float arrowMovementSpeed = 10f;
        public Sprite[] dice;
        public  bool isround=false;

         void Awake(){
        _instance=this;
     }
    // Start is called before the first frame update
    void Start()
    {
        thisTransform = transform;
        initArrow = diceArrow.transform.position;
    }

   

    private void OnMouseDown()
    {
        tm.RollTheDice();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKey(KeyCode.R))
        {
            RollDice();
        }
        if (Input.GetKeyUp(KeyCode.R))
        {
            tm.StopDice();
        }


        if (Time.timeScale == 1)
        {
            if (startArrowAnim)
            {
                // PingPong bounces between 0 and arrowMovementRange. With speed 10 and range 1, at
                // Time.time 0.15 the input is 1.5, which folds back to a height of 0.5.
                float height = Mathf.PingPong(Time.time * arrowMovementSpeed, arrowMovementRange);
                diceArrow.transform.position = new Vector3(initArrow.x, initArrow.y + height, initArrow.z);
            }
        }
    }

    public void RollDice()
    {
        if (Time.timeScale == 1)
        {
            isround=true;
            // The integer overload excludes its max, so this yields 0 or 1, mapped to -1 or +1.
            // All three axes then turn by diceRollSpeed degrees in the same direction this frame.
            float randomPositiveOrNegative = Random.Range(0, 2);
            if (randomPositiveOrNegative == 0)
            {
                randomPositiveOrNegative = -1;
            }
            else if (randomPositiveOrNegative == 1)
            {
                randomPositiveOrNegative = 1;
            }
            thisTransform.Rotate(1 * diceRollSpeed * randomPositiveOrNegative, 1 * diceRollSpeed * randomPositiveOrNegative, 1 * diceRollSpeed * randomPositiveOrNegative);

            // Hiding the arrow also disables the die's collider, so the die cannot be clicked
            // again mid-roll.
            DisableArrow();
        }
    }

    public void StopDice()
    {
        if (Time.timeScale == 1)
        {
            tm.DeactivateButton();
            // Range(1, 7) gives 1 to 6. Each value picks one hard-coded Euler rotation, so the
            // face shown is set directly rather than by physics.
            int randomNum = Random.Range(1, 7);
            dInp = randomNum;

            if (randomNum == 2)
            {
                thisTransform.localEulerAngles = new Vector3(-90f, 180f, 180f);

            }
            else if (randomNum == 6)
            {
                thisTransform.localEulerAngles = new Vector3(0f, 90f, 180f);

            }
            else if (randomNum == 5)
            {
                thisTransform.localEulerAngles = new Vector3(0f, 0f, 0f);

            }
            else if (randomNum == 3)
            {
                thisTransform.localEulerAngles = new Vector3(180f, 0f, 0f);

            }
            else if (randomNum == 4)
            {
                thisTransform.localEulerAngles = new Vector3(-90f, 180f, -90f);

            }
            else if (randomNum == 1)
            {
                thisTransform.localEulerAngles = new Vector3(90f, 0f, 0f);

            }
        }


    }
    public void EnableArrow()
    {
        diceArrow.SetActive(true);
        startArrowAnim = true;
    }

    public void DisableArrow()
    {
        diceArrow.SetActive(false);
        startArrowAnim = false;
        // With the BoxCollider off, OnMouseDown no longer fires. Turn_Manager.SetCurrentTurnTo
        // turns it back on only on Red's turn.
        _instance.GetComponent<BoxCollider>().enabled=false;
    }
}
