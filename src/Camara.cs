/*
 * Shakes the camera and chooses between playing the intro animation and skipping it. Update
 * jitters the local position around the spot saved in OnEnable while shakeDuracion stays above
 * zero, then snaps back; Controlador sets that duration on each hit.
 */
using UnityEngine;

public class Camara : MonoBehaviour
{
    public static Camara instancia;
    public Transform camTransform;
    public float shakeDuracion;
    /// <summary>
    /// Radius of the random offset sphere, in local units.
    /// </summary>
    float shakeCantidad = 0.2f;
    float decreaseFactor = 1.0f;

    Vector3 PosOriginal;

    Animator anim;

    private void Awake()
    {
        instancia = this;
        anim = GetComponent<Animator>();
    }

    public void Start()
    {        
        // A missing key defaults to 1, so the first load plays the intro. Clearing the key makes
        // later reloads skip it until Instruciones sets it back to 1.
        int Animar = PlayerPrefs.GetInt("Animar", 1);
        if (Animar == 1)
        {
            anim.SetBool("Animar", true);
            PlayerPrefs.SetInt("Animar", 0);
            PlayerPrefs.Save();
        }
        else
        {
            // Controlador reads this flag when its countdown starts.
            Controlador.instancia.SaltarIntro = true;
            DesactivarAnimator();
        }
    }

    private void OnEnable()
    {
        PosOriginal = camTransform.localPosition;        
    }

    void Update()
    {
        if (shakeDuracion > 0)
        {
            camTransform.localPosition = PosOriginal + Random.insideUnitSphere * shakeCantidad;
            // With decreaseFactor 1 this counts down in real seconds, so 0.3 gives about 0.3 s of
            // shaking.
            shakeDuracion -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeDuracion = 0f;
            camTransform.localPosition = PosOriginal;
        }
    }

    public void DesactivarAnimator()
    {
        anim.enabled = false;
    }

}
