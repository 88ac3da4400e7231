/*
 * Spawns enemies while a round is running, one each time the timer reaches Controlador's shrinking
 * interval. Spawns alternate between z = 9 and z = -9 at a random x, and each enemy is turned to
 * face the car.
 */
using UnityEngine;

public class GenaraEnemigos : MonoBehaviour
{
    public GameObject Carrito;
    public GameObject[] EnemigosPrefab;
    float TiempoEntreEnemigo = 0f;
    bool PorArriba = true;

    void Update()
    {

        if (!Controlador.instancia.Perdio)
        {

            TiempoEntreEnemigo += Time.deltaTime;
            if (TiempoEntreEnemigo >= Controlador.instancia.TiempoMaximoEntreEnemigos)
            {

                // The timer resets to zero, so any time past the interval is dropped.
                TiempoEntreEnemigo = 0f;
                // Float overload, so x lies anywhere from -14 to 14.1.
                float XRandom = Random.Range(-14, 14.1f);
                float ZPosition = 0;

                if (PorArriba)
                {
                    ZPosition = 9f;
                }
                else
                {
                    ZPosition = -9f;
                }

                PorArriba = !PorArriba;

                // The integer overload excludes 6, so the prefab array needs at least six entries.
                int IndiceEnemigo = Random.Range(0, 6);
                var Bala = Instantiate(EnemigosPrefab[IndiceEnemigo], new Vector3(XRandom, 0f, ZPosition), Quaternion.identity);
                Bala.transform.LookAt(Carrito.transform.position);
            }
        }

    }

}
