/*
 * In Awake, copies the five AudioSources wired on this component into static fields, so they can
 * be reached without an instance. Each later Awake overwrites them.
 */
using UnityEngine;

public class SoundManagerScript : MonoBehaviour
{
    public static AudioSource diceAudioSource, playerAudioSource, winAudioSource, buttonAudioSource, safeHouseAudioSource;
    public AudioSource dice, player, win, button, safeHouse;

    void Awake()
    {
        diceAudioSource = dice;
        playerAudioSource = player;
        winAudioSource = win;
        buttonAudioSource = button;
        safeHouseAudioSource = safeHouse;
    }
}
