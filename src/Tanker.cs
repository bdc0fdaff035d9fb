/*
 * Caches the nearest Rigidbody on this object or its parents in Awake.
 */
using UnityEngine;

public class Tanker : MonoBehaviour
{
    public Rigidbody tankerBody;

    private void Awake()
    {
        tankerBody = GetComponentInParent<Rigidbody>();
    }
}
