using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps at most maxPoops poops alive; each PoopRegister registers its poop here.
/// </summary>
public class PoopLimiter : MonoBehaviour
{
    public static PoopLimiter Instance;

    public int maxPoops = 20;

    private Queue<GameObject> poops = new Queue<GameObject>();

    void Awake()
    {
        Instance = this;
    }

    public void RegisterPoop(GameObject poop)
    {
        poops.Enqueue(poop);

        // Past the limit the oldest poop goes.
        if (poops.Count > maxPoops)
            Destroy(poops.Dequeue());
    }
}
