/*
 * Destroys any object whose collider enters this trigger.
 */
using UnityEngine;

public class Escenario : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        Destroy(other.gameObject);
    }
}
