using System.Collections;
using UnityEngine;

public class TutorialHandler : MonoBehaviour
{
    public GameObject Tutorial;

    private Coroutine tutorialCoroutine;

    /// <summary>
    /// Starts the 30 second timer once when the tutorial is shown and cancels it if the tutorial is
    /// hidden earlier.
    /// </summary>
    void Update()
    {
        if (Tutorial == null)
            return;

        // Pokud je tutorial aktivní a coroutine neběží → spustit
        if (Tutorial.activeSelf && tutorialCoroutine == null)
        {
            tutorialCoroutine = StartCoroutine(TutorialTimer());
        }

        // Pokud je tutorial vypnutý → zastavit coroutine
        if (!Tutorial.activeSelf && tutorialCoroutine != null)
        {
            StopCoroutine(tutorialCoroutine);
            tutorialCoroutine = null;
        }
    }

    void OnDisable()
    {
        // Disabling stops the coroutine; cleared so the timer starts again on enable.
        tutorialCoroutine = null;
    }

    IEnumerator TutorialTimer()
    {
        yield return new WaitForSeconds(30f);

        // The tutorial may have been destroyed or hidden during the wait.
        if (Tutorial != null && Tutorial.activeSelf)
            Tutorial.SetActive(false);

        // Cleared so a later showing starts a fresh timer.
        tutorialCoroutine = null;
    }
}
