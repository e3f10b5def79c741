/*
 * On each enable, activates one of three objects and deactivates the others, stepping through a
 * fixed index sequence from a random start chosen only on the first enable.
 */
using UnityEngine;

public class RandomBGActivator : MonoBehaviour
{
    public GameObject objectA;
    public GameObject objectB;
    public GameObject objectC;

    private int[] sequence = new int[] { 0, 1, 2, 0, 2, 1, 0, 2, 1, 0, 2 };
    private int currentIndex = 0;
    private bool initialized = false;

    void OnEnable()
    {
        if (!initialized)
        {
            currentIndex = Random.Range(0, sequence.Length);
            initialized = true;
        }

        GameObject[] objects = { objectA, objectB, objectC };

        int activeIndex = sequence[currentIndex];

        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i] != null)
            {
                objects[i].SetActive(i == activeIndex);
            }
        }

        // Advance and wrap: after index 10 shows objectC (value 2), the next enable reads index 0.
        currentIndex++;
        if (currentIndex >= sequence.Length)
        {
            currentIndex = 0;
        }
    }
}
