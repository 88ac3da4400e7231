/*
 * Runs one round: a countdown, then a timed score with rising difficulty, a life count, game over
 * and a saved high score. Perdio starts true, so scoring and spawning stay off until the countdown
 * coroutine clears it. Perdiste is the entry point for hits; other scripts read VelocidadEnemigo,
 * TiempoMaximoEntreEnemigos and Perdio every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Controlador : MonoBehaviour
{
    public static Controlador instancia;
    public GameObject PanelFinal;
    public Text Titulo;
    public Text PuntuacionText, PuntuacionTextFinal;
    public Text ConteoRegresivoText;
    public GameObject[] IconoVidas;
    float Puntos, PuntosMax;
    public float VelocidadEnemigo;
    public float TiempoMaximoEntreEnemigos = 1f;

    int Conteo = 3;
    byte Vidas = 2;

    public bool SaltarIntro;
    public bool Perdio = true;
    public bool Inmunidad;

    public void Awake()
    {
        instancia = this;
    }    

    private void Start()
    {
        // The best score is kept under the key "Tiempo" and starts at 0.
        PuntosMax = PlayerPrefs.GetFloat("Tiempo", 0);
        PuntuacionText.text = "Score: " + Puntos.ToString("n2") + "\nHigh: " + PuntosMax.ToString("n2");
        StartCoroutine(ConteoRegresivo());
    }

    IEnumerator ConteoRegresivo()
    {
        if (SaltarIntro)
        {
            Titulo.gameObject.SetActive(false);
        }
        else
        {
            yield return new WaitForSeconds(1);
            Titulo.gameObject.SetActive(false);
            yield return new WaitForSeconds(2);
        }
        PuntuacionText.gameObject.SetActive(true);

        // Shows 3, 2, 1 and then 0 with one beep per second, three beeps in all, before the text
        // is hidden.
        ConteoRegresivoText.text = Conteo.ToString();
        while (Conteo > 0)
        {
            SistemaSonidos.instancia.PlayBeep();
            Conteo--;            
            yield return new WaitForSeconds(1);
            ConteoRegresivoText.text = Conteo.ToString();
        }
        ConteoRegresivoText.gameObject.SetActive(false);

        Perdio = false;
        SistemaSonidos.instancia.PlayGo();
    }

    void Update()
    {
        if (!Perdio)
        {
            Puntos += Time.deltaTime;
            PuntuacionText.text = "Score: " + Puntos.ToString("n2") + "\nHigh: " + PuntosMax.ToString("n2");
            // Enemy speed grows by 0.02 units per second of play.
            VelocidadEnemigo += 0.02f * Time.deltaTime;

            // The interval is checked before it shrinks, so it can settle just under 0.3; starting
            // from 1 it takes about 35 s to get there.
            if (TiempoMaximoEntreEnemigos >= 0.3f)
            {
                TiempoMaximoEntreEnemigos -= 0.02f * Time.deltaTime;
            }

        }
        else
        {
            // The countdown text is visible only before play begins, so this lets a restart happen
            // only after game over.
            if (!ConteoRegresivoText.isActiveAndEnabled)
            {
                if (Input.GetKeyDown(KeyCode.Joystick1Button0) || Input.GetKeyDown(KeyCode.X))
                {
                    SceneManager.LoadScene("main");
                }
            }
        }
    }

    public void Perdiste(bool SeSalio)
    {
        try
        {
            // A true argument ends the round at once, whatever lives remain.
            if (SeSalio)
            {
                Vidas = 0;
            }

            if (Vidas == 0)
            {
                Perdio = true;
                PanelFinal.SetActive(true);
                PuntuacionTextFinal.text = "Score: " + Puntos.ToString("n2");

                if (Puntos > PuntosMax)
                {

                    PuntosMax = Puntos;
                    PlayerPrefs.SetFloat("Tiempo", PuntosMax);
                    PlayerPrefs.Save();
                }
            }
            else
            {
                // With Vidas starting at 2, the first two hits hide icons 1 and then 0, and the
                // third hit ends the game.
                Vidas--;
                IconoVidas[Vidas].SetActive(false);
                Inmunidad = true;
                StartCoroutine(TieneInmunidad());
            }

            // Both a lost life and game over shake the camera and play the crash sound.
            Camara.instancia.shakeDuracion = 0.3f;
            SistemaSonidos.instancia.PlayChoque();

        }
        catch { }

    }

    /// <summary>
    /// Clears Inmunidad 0.2 s after a lost life.
    /// </summary>
    IEnumerator TieneInmunidad()
    {
        yield return new WaitForSeconds(0.2f);
        Inmunidad = false;
    }
}
