/*
 * Moves the enemy along its own facing at the shared, rising speed.
 */
using UnityEngine;

public class Enemigo : MonoBehaviour
{
    void Update()
    {
        transform.Translate(Vector3.forward* Controlador.instancia.VelocidadEnemigo * Time.deltaTime);
        
    }    
}
