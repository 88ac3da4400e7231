/*
 * xUnit checks of the scenes built in ejemplo/, driven frame by frame through Juego.Jugar and read
 * back through Juego.Mostrar, Controlador.instancia and the console. Each test gets a fresh
 * instance: the constructor keeps the player's saved Tiempo and Animar, sets a 1.5 s record and
 * Animar 0, and loads "main"; Dispose leaves "main" and writes the kept values back to the prefs
 * file. Timings are frames at 60 per second, and the tests expect play to begin after the 181st
 * frame. Hits are made by cloning the inactive enemy prefab onto the cart.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using N = System.Numerics;
using Object = UnityEngine.Object;

// Plays the scenes of ejemplo/ as the start does; "main" as after a restart.
public class JuegoTests : IDisposable
{
    readonly float tiempo = PlayerPrefs.GetFloat("Tiempo", 0);
    readonly int animar = PlayerPrefs.GetInt("Animar", 1);
    readonly StringWriter salida = new();

    public JuegoTests()
    {
        Console.SetOut(salida);
        PlayerPrefs.SetFloat("Tiempo", 1.5f);
        PlayerPrefs.SetInt("Animar", 0);
        Juego.Iniciar("main");
    }

    public void Dispose()
    {
        // Out of "main" first: its cart's OnDestroy may save a score.
        Juego.Iniciar();
        // The unload, with its OnDestroy calls, happens only at the start of the next frame, so
        // one frame must run before the prefs are restored.
        Esperar(1);
        PlayerPrefs.SetFloat("Tiempo", tiempo);
        PlayerPrefs.SetInt("Animar", animar);
        PlayerPrefs.Save();
    }

    static Controlador C => Controlador.instancia;
    static Enemigo[] Enemigos => Object.FindObjectsOfType<Enemigo>();
    /// <summary>
    /// Counts the lines AudioSource.Play wrote to the captured console.
    /// </summary>
    int Sonidos(string clip) => salida.ToString().Split('\n').Count(l => l == "sound: " + clip);
    static void Esperar(int frames) => Juego.Jugar(frames, 0, 0);

    static void Enemigo(Vector3 donde, int frames)
    {
        // The clone is active though the prefab is not, so it takes part from the next frame.
        Object.Instantiate(Object.FindObjectsOfType<GenaraEnemigos>()[0].EnemigosPrefab[0], donde, Quaternion.identity);
        Esperar(frames);
    }

    // An enemy put on the cart hits it in the next frame.
    static void Golpe(int frames = 1) => Enemigo(Object.FindObjectsOfType<Carrito>()[0].transform.position, frames);

    static void Perder()
    {
        // Three hits 15 frames apart, the last followed by a single frame.
        Golpe(15);
        Golpe(15);
        Golpe();
    }

    [Fact]
    public void Instrucciones_pausan_hasta_X_y_cargan_main()
    {
        Juego.Iniciar();
        Esperar(185);
        Assert.Equal("[instrucciones] Press X to continue (paused)", Juego.Mostrar());
        Juego.Jugar(1, 0, 0, KeyCode.Joystick1Button0);
        Assert.Equal("[instrucciones] ", Juego.Mostrar());
        // CargarJuego comes 30 running frames after Pausa, so 40 frames reach main.
        Esperar(40);
        Assert.Equal("main", Juego.Escena);
    }

    [Fact]
    public void Intro_tras_las_instrucciones_y_no_al_recargar()
    {
        Juego.Iniciar();
        Esperar(125);
        Juego.Jugar(1, 0, 0, KeyCode.X);
        while (Juego.Escena != "main") Esperar(1);
        Esperar(50);
        Assert.StartsWith("[main] Dodge the carts\n", Juego.Mostrar());
        Esperar(20);
        Assert.StartsWith("[main] \n", Juego.Mostrar());
        Esperar(120);
        Assert.DoesNotContain("(intro)", Juego.Mostrar());
        Assert.Contains("| 3\n", Juego.Mostrar());

        Juego.Iniciar("main");
        Esperar(1);
        Assert.DoesNotContain("Dodge", Juego.Mostrar());
    }

    [Fact]
    public void Conteo_3_2_1_con_beeps_y_go()
    {
        Esperar(1);
        Assert.StartsWith("[main] Score: 0.00 / High: 1.50 | 3\n", Juego.Mostrar());
        Esperar(120);
        Assert.Contains("| 1\n", Juego.Mostrar());
        Assert.Equal(3, Sonidos("beep"));
        Esperar(60);
        Assert.StartsWith("[main] Score: 0.00 / High: 1.50\n", Juego.Mostrar());
        Assert.Equal(1, Sonidos("go"));
        Assert.False(C.Perdio);
    }

    [Fact]
    public void Carrito_sigue_los_ejes_solo_jugando()
    {
        Juego.Jugar(181, 1, 0);
        Assert.Contains("cart (0.00, 0.00, 0.00) facing (0.00, 0.00, 1.00) engine 0.00", Juego.Mostrar());
        Juego.Jugar(60, 0.6f, -0.3f);
        // 60 frames are one second: axes 0.6 and -0.3 give x 6 and z -3, ten units per second per
        // axis unit; facing is (0.6, -0.3) normalised, (0.89, -0.45).
        Assert.Contains("cart (6.00, 0.00, -3.00) facing (0.89, 0.00, -0.45) engine 0.90", Juego.Mostrar());
    }

    [Fact]
    public void Enemigos_salen_alternando_z_y_van_hacia_donde_estaba_el_carrito()
    {
        Esperar(243);
        var enemigo = Enemigos.Single().transform;
        N.Vector3 antes = enemigo.position;
        Juego.Jugar(30, 1, 0);
        // Play began after frame 181, so 243 + 30 - 181 = 92 frames of play, each adding 0.02 / 60
        // to the speed.
        Assert.Equal(5 + 0.02f * 92 / 60, C.VelocidadEnemigo, 0.001);
        // Over 30 frames, half a second, the enemy moved half its speed toward the origin, where
        // the cart started.
        Assert.Equal(N.Vector3.Normalize(-antes) * C.VelocidadEnemigo / 2, (N.Vector3)enemigo.position - antes, (a, b) => N.Vector3.Distance(a, b) < 0.01f);

        // Still ones; the interval stops below 0.3.
        C.VelocidadEnemigo = 0;
        C.TiempoMaximoEntreEnemigos = 0.31f;
        Esperar(120);
        var nuevos = Enemigos.Skip(1).Select(e => e.transform.position).ToArray();
        Assert.Equal(new[] { -9f, 9, -9, 9 }, nuevos.Take(4).Select(p => MathF.Round(p.z)));
        Assert.All(nuevos, p => Assert.InRange(p.x, -14.01f, 14.11f));
        Assert.InRange(C.TiempoMaximoEntreEnemigos, 0.299f, 0.2999999f);
    }

    [Fact]
    public void Puntuacion_cuenta_solo_jugando_con_el_record()
    {
        Esperar(271);
        // 271 - 181 = 90 frames of play give 1.5 s, equal to the record, so High stays 1.50.
        Assert.StartsWith("[main] Score: 1.50 / High: 1.50\n", Juego.Mostrar());
    }

    [Fact]
    public void Golpe_quita_una_vida_suena_sacude_la_camara_y_da_inmunidad()
    {
        Esperar(181);
        var quieta = Camara.instancia.transform.position;
        Golpe();
        Assert.False(C.IconoVidas[1].activeSelf);
        Assert.Equal(1, Sonidos("choque"));
        // The second enemy lands within the immunity, so the last icon stays on.
        Golpe(13);
        Assert.True(C.IconoVidas[0].activeSelf);
        Assert.NotEqual(quieta, Camara.instancia.transform.position);
        Esperar(6);
        Assert.Equal(quieta, Camara.instancia.transform.position);
        Golpe();
        Assert.Contains("lives 0, final panel False", Juego.Mostrar());
    }

    [Fact]
    public void Tercer_golpe_acaba_y_guarda_el_record_batido()
    {
        Esperar(271);
        Perder();
        // 121 frames ran after the countdown, yet the score reads 2.00, that is 120 frames: the
        // third hit's frame adds no time.
        Assert.Contains("| Score: 2.00\n  lives 0, final panel True", Juego.Mostrar());
        Assert.Equal(2, PlayerPrefs.GetFloat("Tiempo", 0), 0.001);
        Juego.Jugar(30, 1, 0);
        Assert.Contains("cart (0.00, 0.00, 0.00) facing (0.00, 0.00, 1.00) engine 0.00", Juego.Mostrar());
    }

    [Fact]
    public void Lo_que_sale_del_piso_se_destruye_y_el_carrito_pierde()
    {
        Esperar(181);
        Enemigo(new Vector3(0, 0, 8), 30);
        Assert.Contains("enemies 0", Juego.Mostrar());
        // At ten units per second the cart's centre passes x 14.5, where it overlaps the x 16
        // border, after about 87 frames; it loses with both lives left.
        Juego.Jugar(100, 1, 0);
        Assert.Contains("lives 2, final panel True\n  enemies", Juego.Mostrar());
    }

    [Fact]
    public void X_tras_perder_recarga_main_sin_intro_y_no_antes()
    {
        PlayerPrefs.SetFloat("Tiempo", 100);
        Esperar(181);
        Perder();
        // A load asked for during a frame's Update is built only at the start of the next frame,
        // hence two frames.
        Juego.Jugar(2, 0, 0, KeyCode.X);
        Assert.StartsWith("[main] Score: 0.00 / High: 100.00 | 3\n  lives 2, final panel False", Juego.Mostrar());

        // The key does nothing during the countdown or while playing.
        var nuevo = C;
        // X counts only in the first of these 200 frames, during the countdown; the next call
        // presses it again after frame 200, in play.
        Juego.Jugar(200, 0, 0, KeyCode.X);
        Juego.Jugar(2, 0, 0, KeyCode.X);
        // A reload would make a new Controlador, so the same instance shows none happened.
        Assert.Same(nuevo, C);
    }
}
