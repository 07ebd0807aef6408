/*
 * Holds a pause flag that the pause and resume buttons set and clear, reached through the static
 * instance.
 */
using UnityEngine;

public class FpsOptimiser : MonoBehaviour
{
    public static FpsOptimiser instance;
    public bool isPressedPause;
    void Awake()
    {
        instance = this;
    }
    public void PauseButton()
    {
        isPressedPause = true;
    }
    public void ResumeButton()
    {
        isPressedPause = false;
    }
    
}
