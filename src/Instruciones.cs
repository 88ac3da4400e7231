/*
 * Sets up the instructions scene. Awake turns the intro back on for the next game. Pausa freezes
 * time and shows the continue prompt until a key press resumes it. CargarJuego loads the main
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Instruciones : MonoBehaviour
{
    public GameObject TextoContinuar;
    bool Empezar;

    public void Awake()
    {
        PlayerPrefs.SetInt("Animar", 1);
        PlayerPrefs.Save();
    }

    void Pausa()
    {
        TextoContinuar.gameObject.SetActive(true);
        // Empezar is never set back to false.
        Empezar = true;
        Time.timeScale = 0f;

    }

    public void Update()
    {
        if (Empezar)
        {
            if (Input.GetKeyDown(KeyCode.Joystick1Button0) || Input.GetKeyDown(KeyCode.X))
            {
                // Restores normal time after the freeze in Pausa.
                Time.timeScale = 1f;
                TextoContinuar.gameObject.SetActive(false);
            }
        }
    }

    void CargarJuego()
    {
        SceneManager.LoadScene("main");
    }
}
