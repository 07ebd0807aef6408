/*
 * Turns the object about its z axis by -8 degrees per second, whatever the frame rate.
 */
using UnityEngine;

public class SheenRotator : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(0, 0, -Time.deltaTime*8.0f);
    }
}
