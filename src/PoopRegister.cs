/*
 * Registers this object with the PoopLimiter singleton when one exists.
 */
using UnityEngine;

public class PoopRegister : MonoBehaviour
{
    void Start()
    {
        if (PoopLimiter.Instance != null)
        {
            PoopLimiter.Instance.RegisterPoop(gameObject);
        }
    }
}
