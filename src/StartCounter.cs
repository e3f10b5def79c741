/*
 * Keeps two generator objects off for the first four seconds after this object is enabled, then
 * turns them back on.
 */
using System.Collections;
using UnityEngine;

public class StartCounter : MonoBehaviour
{
    public GameObject Generator1;
    public GameObject Generator2;

    void OnEnable()
    {
        // Vypnout generátory okamžitě při zapnutí
        Generator1.SetActive(false);
        Generator2.SetActive(false);

        // Spustit coroutine, která je po 4 sekundách zapne
        StartCoroutine(StartGenerators());
    }

    private IEnumerator StartGenerators()
    {
        // Uses scaled time, so a zero timeScale keeps the generators off.
        yield return new WaitForSeconds(4f);

        if (Generator1 != null)
            Generator1.SetActive(true);

        if (Generator2 != null)
            Generator2.SetActive(true);
    }
}
