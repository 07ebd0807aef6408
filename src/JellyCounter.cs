/*
 * Counts the Jelly objects in the scene at most once every 0.3 s of unscaled time. It writes the
 * count to its Text only while SessionAssistant's updateJellyCount is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class JellyCounter : MonoBehaviour
{
    Text label;
    int count;
    float lastUpdate;

    void Awake()
    {
        label = GetComponent<Text>();
    }
    void OnEnable()
    {
        // float.MinValue makes the throttle test pass, so the count is taken at once on enable.
        lastUpdate = float.MinValue;
        Update();
    }

    void Update()
    {
        if (lastUpdate + 0.3f > Time.unscaledTime)
        {
            return;
        }

        lastUpdate = Time.unscaledTime;

        count = FindObjectsOfType(typeof(Jelly)).Length;

        if (SessionAssistant.main.updateJellyCount)
        {
            label.text = count.ToString();
        }
    }
}
