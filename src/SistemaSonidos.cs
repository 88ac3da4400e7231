/*
 * Plays the beep, go and crash sounds through one shared AudioSource. Each call swaps the clip and
 * restarts playback, so a new sound cuts off the current one.
 */
using UnityEngine;

public class SistemaSonidos : MonoBehaviour
{
    public static SistemaSonidos instancia;
    public AudioSource AudioSource1;
    public AudioClip audioBeep, audioGo, audioChoque;

    public void Awake()
    {
        instancia = this;
    }

    public void PlayBeep()
    {
        AudioSource1.clip = audioBeep;
        AudioSource1.Play();
    }

    public void PlayGo()
    {
        AudioSource1.clip = audioGo;
        AudioSource1.Play();
    }

    public void PlayChoque()
    {
        AudioSource1.clip = audioChoque;
        AudioSource1.Play();
    }
}
