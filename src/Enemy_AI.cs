using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the CPU colour: rolls when Turn_Manager sets rollDice, and picks a piece by its flags.
/// </summary>
public class Enemy_AI : MonoBehaviour
{
    public bool rollDice;
    public Goti_Status[] enemyPieces;
    public Turn_Manager tm;

    void Update()
    {
        if (Time.timeScale == 1)
        {
            if (rollDice)
            {
                rollDice = false;
                tm.AIRoll();
                Invoke("StopRolling", 1f);
            }
        }
    }

    void StopRolling()
    {
        tm.StopDice();
    }

    public void PlayTurn(List<Goti_Status> playables)
    {
        foreach (Goti_Status gs in playables)
        {
            gs.FlagLogics();
        }

        // Best first: winning, capturing, becoming safe, leaving the box, chasing, staying out of
        // reach. FlagLogics fills the flags of open pieces only, so the others' flags may be old.
        Goti_Status pick = playables.Find(gs => gs.myState == Goti_Status.typeOfState.open && gs.winning)
            ?? playables.Find(gs => gs.myState == Goti_Status.typeOfState.open && gs.canCutSomeOne)
            ?? playables.Find(gs => gs.myState == Goti_Status.typeOfState.open && gs.becomingSafe)
            ?? playables.Find(gs => gs.myState == Goti_Status.typeOfState.close)
            ?? playables.Find(gs => gs.myState == Goti_Status.typeOfState.open && gs.canChase)
            ?? playables.Find(gs => gs.myState == Goti_Status.typeOfState.open && !gs.mightGetAttacked)
            ?? playables[0];
        Debug.Log("CPU plays " + pick.name);
        pick.PerformMovement();
    }
}
