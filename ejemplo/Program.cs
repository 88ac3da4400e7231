// Unity's part: builds the scenes from the scripts and plays typed lines, showing what a player sees.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Drives the game scenes from standard input: each line "frames h v [key]" sets the input axes,
// runs that many frames of the player loop and prints a text snapshot of the scene. Iniciar
// registers the two scene builders and asks for the instructions scene, which is built at the
// start of the next frame; any later LoadScene call loads the same way. The builders wire the
// scripts' public fields by hand and set Escena, so Mostrar knows which details to print. Mostrar
// reads only active objects, so hidden texts and the inactive enemy prefab never show.
Juego.Iniciar();
// Reading stops at end of input, when ReadLine gives null; "60 0.6 -0.3" runs 60 frames with those
// axes, "1 0 0 X" one frame with X pressed.
while (Console.ReadLine()?.Split(' ', StringSplitOptions.RemoveEmptyEntries) is string[] p)
{
    // Blank lines and lines with fewer than three tokens are skipped without running a frame.
    if (p.Length < 3) continue;
    // Invariant culture, so axes take a dot as decimal separator whatever the machine's locale.
    float Eje(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    // The key name must match a KeyCode member exactly; any other name makes Enum.Parse throw,
    // which ends the program.
    Juego.Jugar(int.Parse(p[0]), Eje(p[1]), Eje(p[2]), p.Length > 3 ? Enum.Parse<KeyCode>(p[3]) : null);
    Console.WriteLine(Juego.Mostrar());
}

public static class Juego
{
    /// <summary>
    /// Set by the scene builder when it runs, at the start of the first frame after a load; before
    /// any frame has run it is still null.
    /// </summary>
    public static string Escena;

    public static void Iniciar(string escena = "instrucciones")
    {
        SceneManager.scenes["instrucciones"] = Instrucciones;
        SceneManager.scenes["main"] = Principal;
        // LoadScene only records the name, so nothing exists until the first Jugar runs a frame,
        // which removes every object and then calls the builder.
        SceneManager.LoadScene(escena);
    }

    public static void Jugar(int frames, float h, float v, KeyCode? tecla = null)
    {
        // Axes hold for every frame of the call and until the next call sets them again.
        Input.axes["Horizontal"] = h;
        Input.axes["Vertical"] = v;
        // The key counts only in the first frame, since each frame clears keysDown at its end.
        if (tecla != null) Input.keysDown.Add(tecla.Value);
        for (int i = 0; i < frames; i++) PlayerLoop.Frame();
    }

    public static string Mostrar()
    {
        // Inactive objects are skipped, so texts made hidden by Texto never appear, and empty
        // texts are dropped; a two-line text shows as "a / b".
        var textos = Object.FindObjectsOfType<Text>().Select(t => t.text.Replace("\n", " / ")).Where(t => t != "");
        // With timeScale 0 every frame has zero deltaTime, so Time.time and animator clocks stand
        // still.
        var s = $"[{Escena}] {string.Join(" | ", textos)}" + (Time.timeScale == 0 ? " (paused)" : "");
        if (Escena != "main") return s;
        var c = Controlador.instancia;
        s += $"\n  lives {c.IconoVidas.Count(i => i.activeSelf)}, final panel {c.PanelFinal.activeSelf}";
        foreach (var carrito in Object.FindObjectsOfType<Carrito>())
            s += $"\n  cart {carrito.transform.position} facing {carrito.transform.rotation * Vector3.forward} engine {carrito.audioMotor.volume:F2}";
        var enemigos = Object.FindObjectsOfType<Enemigo>().Select(e => e.transform.position).ToList();
        // The camera animator stays enabled until something turns it off, so "(intro)" means it is
        // still waiting for Animar or playing.
        return s + $"\n  enemies {enemigos.Count}: {string.Join(" ", enemigos)}\n  camera {Camara.instancia.transform.position}"
            + (Camara.instancia.GetComponent<Animator>().enabled ? " (intro)" : "");
    }

    static Text Texto(string texto, bool visible = true)
    {
        var t = new GameObject().AddComponent<Text>();
        t.text = texto;
        t.gameObject.SetActive(visible);
        return t;
    }

    static Collider Caja(float x, float y, float z)
    {
        // Each box has the Collider's default size of 1 by 1 by 1, centred on the point.
        var caja = new GameObject().AddComponent<Collider>();
        caja.transform.position = new Vector3(x, y, z);
        return caja;
    }

    static void Instrucciones()
    {
        Escena = "instrucciones";
        var objeto = new GameObject();
        // The prompt starts hidden; the animator's events go to this object's scripts.
        objeto.AddComponent<Instruciones>().TextoContinuar = Texto("Press X to continue", false).gameObject;
        // Times are animator seconds: at timeScale 1 Pausa fires at frame 120 and CargarJuego at
        // 150, and the clock halts while timeScale is 0, so CargarJuego comes 30 running frames
        // after Pausa.
        objeto.AddComponent<Animator>().events = new[] { (2f, "Pausa"), (2.5f, "CargarJuego") };
    }

    static void Principal()
    {
        Escena = "main";
        var camara = new GameObject();
        camara.transform.position = new Vector3(0, 12, -12);
        var animacion = camara.AddComponent<Animator>();
        // The clip does not advance until SetBool("Animar", true) is called; DesactivarAnimator
        // then fires 180 frames later.
        animacion.waitFor = "Animar";
        animacion.events = new[] { (3f, "DesactivarAnimator") };
        camara.AddComponent<Camara>().camTransform = camara.transform;

        var controlador = new GameObject().AddComponent<Controlador>();
        controlador.Titulo = Texto("Dodge the carts");
        controlador.PuntuacionText = Texto("", false);
        controlador.PuntuacionTextFinal = Texto("", false);
        // Panel and final score are one object, so showing the panel shows the final score text.
        controlador.PanelFinal = controlador.PuntuacionTextFinal.gameObject;
        controlador.ConteoRegresivoText = Texto("");
        controlador.IconoVidas = new[] { new GameObject(), new GameObject() };
        controlador.VelocidadEnemigo = 5;

        var sonidos = new GameObject().AddComponent<SistemaSonidos>();
        sonidos.AudioSource1 = sonidos.gameObject.AddComponent<AudioSource>();
        // Clip names are what AudioSource.Play prints, as "sound: beep", which the tests count.
        sonidos.audioBeep = new AudioClip { name = "beep" };
        sonidos.audioGo = new AudioClip { name = "go" };
        sonidos.audioChoque = new AudioClip { name = "choque" };

        var piso = Caja(0, -0.5f, 0);
        piso.gameObject.tag = "Piso";
        // Centred at y -0.5, so its top is at y 0 and it spans x -15 to 15 and z -10 to 10; the
        // cart's unit box overlaps it by half a unit, so the cart meets the floor in its first
        // frame.
        piso.size = new Vector3(30, 1, 20);
        var carrito = Caja(0, 0, 0).gameObject;
        carrito.AddComponent<Rigidbody>();
        carrito.AddComponent<Carrito>().audioMotor = carrito.AddComponent<AudioSource>();
        // Triggers past the floor's edges (x 15, z 10).
        foreach (var (x, z) in new[] { (16, 0), (-16, 0), (0, 11), (0, -11) })
        {
            var borde = Caja(x, 0, z);
            borde.gameObject.AddComponent<Escenario>();
            borde.isTrigger = true;
            // A unit box enters the border at x 16 once its centre passes x 14.5, since |16 -
            // 14.5| must be under (1 + 2) / 2; borders have no Rigidbody, so they never meet the
            // floor or each other.
            borde.size = new Vector3(z == 0 ? 2 : 34, 4, z == 0 ? 24 : 2);
        }

        var generador = new GameObject().AddComponent<GenaraEnemigos>();
        generador.Carrito = carrito;
        // Six alike: an inactive prefab, out of play.
        var enemigo = Caja(0, 0, 0).gameObject;
        enemigo.AddComponent<Enemigo>();
        enemigo.AddComponent<Rigidbody>();
        // Inactive, so it gets no Awake, Start, Update or collisions; Instantiate here makes
        // active copies of it.
        enemigo.SetActive(false);
        generador.EnemigosPrefab = Enumerable.Repeat(enemigo, 6).ToArray();
    }
}
