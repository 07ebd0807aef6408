// Stands in for LeanTween, the tweening library: a small working replacement with only the calls
// the game makes. Values reach their target over the given time in the frame loop (Time.deltaTime),
// onComplete fires at the end, cancel stops a gameObject's tweens. A hidden runner object drives
// them; it is made again if the scene was torn down.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeInOutSine,
    easeOutBounce
}

public class LTDescr
{
    internal GameObject target;
    internal Func<Vector3> getValue;
    internal Action<Vector3> setValue;
    internal int axis;                 // 0, 1, 2: only that axis moves; -1: the whole vector
    internal Vector3 from;
    internal Vector3 to;
    internal float time;
    internal float elapsed;
    internal bool started;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    /// <summary>Advances by dt; true when finished.</summary>
    internal bool Step(float dt)
    {
        if (!started)
        {
            from = getValue();
            started = true;
        }
        elapsed += dt;
        float t = time <= 0f ? 1f : Math.Min(1f, elapsed / time);
        float k = Ease(ease, t);
        Vector3 value = new Vector3(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.z + (to.z - from.z) * k);
        if (axis >= 0)
        {
            // Other tweens may move the other axes of the same value at the same time.
            Vector3 current = getValue();
            if (axis == 0)
                current.x = value.x;
            else if (axis == 1)
                current.y = value.y;
            else
                current.z = value.z;
            value = current;
        }
        setValue(value);
        return t >= 1f;
    }

    static float Ease(LeanTweenType ease, float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInOutSine:
                return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1.0));
            case LeanTweenType.easeOutBounce:
                if (t < 1f / 2.75f)
                    return 7.5625f * t * t;
                if (t < 2f / 2.75f)
                {
                    t -= 1.5f / 2.75f;
                    return 7.5625f * t * t + 0.75f;
                }
                if (t < 2.5f / 2.75f)
                {
                    t -= 2.25f / 2.75f;
                    return 7.5625f * t * t + 0.9375f;
                }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            default:
                return t;
        }
    }
}

public class LeanTween : MonoBehaviour
{
    static LeanTween runner;
    readonly List<LTDescr> tweens = new List<LTDescr>();

    // ---- the calls the game makes ----

    public static LTDescr moveX(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans.gameObject, () => rectTrans.anchoredPosition3D, v => rectTrans.anchoredPosition3D = v,
                   0, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr moveY(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans.gameObject, () => rectTrans.anchoredPosition3D, v => rectTrans.anchoredPosition3D = v,
                   1, new Vector3(0f, to, 0f), time);
    }

    public static LTDescr moveZ(RectTransform rectTrans, float to, float time)
    {
        return Add(rectTrans.gameObject, () => rectTrans.anchoredPosition3D, v => rectTrans.anchoredPosition3D = v,
                   2, new Vector3(0f, 0f, to), time);
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans.gameObject, () => rectTrans.localScale, v => rectTrans.localScale = v, -1, to, time);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, () => t.localPosition, v => t.localPosition = v, -1, to, time);
    }

    public static void cancel(GameObject gameObject)
    {
        if (runner != null)
            runner.tweens.RemoveAll(d => d.target == gameObject);
    }

    // ---- the runner ----

    /// <summary>The start value is read on the tween's first step.</summary>
    static LTDescr Add(GameObject target, Func<Vector3> get, Action<Vector3> set, int axis, Vector3 to, float time)
    {
        if (runner == null)
        {
            GameObject go = new GameObject("LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        LTDescr d = new LTDescr();
        d.target = target;
        d.getValue = get;
        d.setValue = set;
        d.axis = axis;
        d.to = to;
        d.time = time;
        runner.tweens.Add(d);
        return d;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d))
                continue;                      // cancelled by an earlier onComplete
            if (d.target == null)
            {
                tweens.Remove(d);              // its object was destroyed
                continue;
            }
            if (d.Step(dt))
            {
                tweens.Remove(d);
                if (d.onComplete != null)
                    d.onComplete();
            }
        }
    }
}
