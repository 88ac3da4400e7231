/*
 * Moves the cart from axis input each frame until Controlador.instancia.Perdio is set, then
 * silences the engine; non-floor collisions and destruction both report to
 * Controlador.instancia.Perdiste.
 */
using UnityEngine;

public class Carrito : MonoBehaviour
{
    public AudioSource audioMotor;
    public float Velocidad = 10f;
    private Rigidbody rb;

    public void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }
    private void Update()
    {
        if (!Controlador.instancia.Perdio)
        {
            float z = Input.GetAxis("Vertical");
            float x = Input.GetAxis("Horizontal");
            // The y component is zero, so both turning and moving stay on the ground plane.
            Vector3 direccion = new Vector3(x, 0, z);

            //Rotar el carrito
            if (direccion != Vector3.zero)
            {
                //Usamos una LookRotation para obtener una rotacion facilmente
                Quaternion rotacionObjetivo = Quaternion.LookRotation(direccion);
                //Usamos una Slerp para rotar a la rapidez que queramos
                transform.rotation = Quaternion.Slerp(transform.rotation, rotacionObjetivo, Velocidad * Time.deltaTime);
            }

            //Mover el carrito en el plano xz
            transform.Translate(direccion * Velocidad * Time.deltaTime, Space.World);
            // Volume follows input strength, e.g. x 0.5 and z 0.3 give 0.8; no input gives
            // silence.
            audioMotor.volume = Mathf.Abs(z) + Mathf.Abs(x);
        }
        else
        {
            audioMotor.volume = 0f;
        }
    }
    public void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag != "Piso")
        {
            // The Perdio check keeps a loss from being reported twice.
            if(!Controlador.instancia.Perdio && !Controlador.instancia.Inmunidad)
            {
                Controlador.instancia.Perdiste(false);
            }
        }
    }

    public void OnDestroy()
    {
        // This runs on every destruction, even after a loss has been reported.
        Controlador.instancia.Perdiste(true);
    }
}
