/*
 * Rotates about z by three times speed degrees every frame, so a higher frame rate spins it
 * faster.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
    public float speed;

    void Update()
    {
        transform.Rotate(0, 0, 3 * speed);
    }
}
