/*
 * Counts a Text label toward StoreManager's diamond count each frame, moving by the larger of 1
 * and the gap times updateSpeed and rounding up; with speed 0.1, 0 to 100 goes 10, then 19. A zero
 * count is shown at once. OnEnable starts from the current count with no animation.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UpadteCoins : MonoBehaviour
{

    private Text label;
    [HideInInspector]
    public int current;
    private int target;
    public float updateSpeed = 0.1f;
    public static UpadteCoins instance;

    void Awake()
    {
        instance = this;
        label = GetComponent<Text>();

    }

    void OnEnable()
    {
        current = StoreManager.instance.GetDiamondsCount();
        label.text = current.ToString();
    }

    void Update()
    {

        target = StoreManager.instance.GetDiamondsCount();
        current = Mathf.CeilToInt(Mathf.MoveTowards(current, target, Mathf.Max(1f, Mathf.Abs(target - current) * updateSpeed)));

        if (StoreManager.instance.GetDiamondsCount() == 0)
        {
            current = 0;
            label.text = current.ToString();
        }

        if (current == 0)
            label.text = StoreManager.instance.GetDiamondsCount().ToString();
        else
            label.text = current.ToString();
    }
}
