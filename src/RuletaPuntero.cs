/*
 * Turns a pointer to one of numeroCasillas equal slots and reports the slot through UnityEvents.
 * GirarRuleta charges 25 money and picks a random slot that differs from the previous one.
 * GirarHaciaCasilla forces a given slot without charging. The girando flag stays set for the whole
 * coroutine, so a second spin cannot start while one is running.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class RuletaPuntero : MonoBehaviour
{
    [Header("Configuración de Casillas")]
    [SerializeField] private int numeroCasillas = 8;
    [Header("Configuración de Giro")]
    [SerializeField] private float tiempoGiro = 4f;
    [SerializeField] private int vueltasMinimas = 3;
    [SerializeField] private AnimationCurve curvaGiro = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [Header("Referencias")]
    [SerializeField] private Transform puntero;
    [SerializeField] private string[] nombresCasillas;

    [Header("Eventos")]
    public UnityEvent<int> alCaerEnCasilla;
    public UnityEvent<string> alCaerEnCasillaNombre;

    private bool girando = false;
    private int casillaActual = -1;
    /// <summary>
    /// ultimaCasilla only steers random picks, while casillaActual is what ObtenerCasillaActual
    /// reports.
    /// </summary>
    private int ultimaCasilla = -1; // Historial de la última casilla

    public GameController gameController;
    public AudioSource girarRuletaSound;

    void Start()
    {
        // An empty name array passes without a warning, and spins then log only the index.
        if(nombresCasillas.Length != numeroCasillas && nombresCasillas.Length > 0)
        {
            Debug.LogWarning("El número de nombres no coincide con el número de casillas");
        }
    }

    public void GirarRuleta()
    {
        // With 25 or more money the sound plays even during a spin, but money is only taken and a
        // spin started when girando is false; with 24 nothing happens.
        if (gameController.money >= 25)
        {
            girarRuletaSound.Play();
            if (!girando)
            {
                gameController.money -= 25;
                StartCoroutine(GirarPuntero());
            }
            else
            {
                Debug.Log("La ruleta ya está girando");
            }
        }
    }

    public void GirarHaciaCasilla(int casillaDestino)
    {
        if (!girando && casillaDestino >= 0 && casillaDestino < numeroCasillas)
        {
            StartCoroutine(GirarPuntero(casillaDestino));
        }
    }

    /// <summary>
    /// A null casillaForzada means the slot is picked at random.
    /// </summary>
    IEnumerator GirarPuntero(int? casillaForzada = null)
    {
        girando = true;

        int casillaObjetivo;

        if (casillaForzada.HasValue)
        {
            casillaObjetivo = casillaForzada.Value;
        }
        else
        {
            if(numeroCasillas <= 1)
            {
                casillaObjetivo = 0;
            }
            else if(ultimaCasilla == -1)
            {
                casillaObjetivo = Random.Range(0, numeroCasillas);
            }
            else
            {
                // Rerolls until the pick differs from the last slot; with 8 slots each try ends
                // the loop with a 7/8 chance.
                do
                {
                    casillaObjetivo = Random.Range(0, numeroCasillas);
                } while (casillaObjetivo == ultimaCasilla);
            }
        }

        // Example with 8 slots: 45° per slot, so target 3 is at 135°. From 300°, the difference is
        // -165, which wraps to 195. With 3 turns, the total is 1275 and the final angle is 1575,
        // which lands on 135°.
        float anguloPorCasilla = 360f / numeroCasillas;
        
        float anguloObjetivoAbsoluto = casillaObjetivo * anguloPorCasilla;

        float anguloActualNormalizado = puntero.eulerAngles.z % 360;
        if (anguloActualNormalizado < 0)
            anguloActualNormalizado += 360;

        float diferenciaAngulo = anguloObjetivoAbsoluto - anguloActualNormalizado;

        if (diferenciaAngulo < 0)
        {
            diferenciaAngulo += 360;
        }

        // Adding the full turns keeps a visible spin even when the pointer already sits on the
        // target (difference 0).
        float anguloTotalGiro = (vueltasMinimas * 360) + diferenciaAngulo;

        float anguloInicial = puntero.eulerAngles.z;
        float anguloFinal = anguloInicial + anguloTotalGiro;

        float tiempoTranscurrido = 0f;

        while (tiempoTranscurrido < tiempoGiro)
        {
            tiempoTranscurrido += Time.deltaTime;
            float tiempoNormalizado = tiempoTranscurrido / tiempoGiro;

            // curvaGiro maps the time fraction 0–1 to rotation progress; the default ease-in-out
            // starts slowly, speeds up and slows at the end.
            float progresoSuavizado = curvaGiro.Evaluate(tiempoNormalizado);

            float anguloActual = Mathf.Lerp(anguloInicial, anguloFinal, progresoSuavizado);

            puntero.rotation = Quaternion.Euler(0, 0, anguloActual);

            yield return null;
        }

        // Snaps to the exact final angle, since the last frame's time can pass tiempoGiro.
        puntero.rotation = Quaternion.Euler(0, 0, anguloFinal);

        casillaActual = casillaObjetivo;
        ultimaCasilla = casillaObjetivo;

        alCaerEnCasilla?.Invoke(casillaObjetivo);

        if (nombresCasillas.Length == numeroCasillas)
        {
            alCaerEnCasillaNombre?.Invoke(nombresCasillas[casillaObjetivo]);
            Debug.Log($"¡Cayó en: {nombresCasillas[casillaObjetivo]} (Casilla {casillaObjetivo})!");
        }
        else
        {
            Debug.Log($"¡Cayó en la casilla: {casillaObjetivo}!");
        }

        // girando is cleared only after the events run, so a spin requested from inside a listener
        // is refused.
        girando = false;
    }

    public int ObtenerCasillaActual() => casillaActual;
    public bool EstaGirando() => girando;

    /// <summary>
    /// After this, the next random pick may repeat the previous slot.
    /// </summary>
    public void ReiniciarHistorial()
    {
        ultimaCasilla = -1;
        Debug.Log("Historial de casillas reiniciado");
    }

    void OnDrawGizmos()
    {
        if (puntero == null) return;

        float anguloPorCasilla = 360f / numeroCasillas;
        float radio = 2f;

        for (int i = 0; i < numeroCasillas; i++)
        {
            // Each slot marker is drawn at radius 2, with slot i at i × anguloPorCasilla measured
            // from +Y toward +X.
            float angulo = i * anguloPorCasilla * Mathf.Deg2Rad;
            Vector3 pos = transform.position + new Vector3(
                Mathf.Sin(angulo) * radio, 
                Mathf.Cos(angulo) * radio, 
                0
            );

            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(pos, 0.2f);
            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(transform.position, pos);
        }
    }
}
