// Replacement for LeanTween: init, cancelAll, and rotateAroundLocal turning an object about an axis (here z,
// the lock's axis) by an angle over a time, evenly, on the frames that the host runs.
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal Transform target;
    internal float axis, angle, time, elapsed, from;
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Host.onFrame += update;
        Host.onReset += tweens.Clear;
    }

    public static void init()
    {
    }

    public static void cancelAll()
    {
        tweens.Clear();
    }

    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        LTDescr d = new LTDescr { target = gameObject.transform, axis = axis.z, angle = add, time = time, from = gameObject.transform.localEulerAngles.z };
        tweens.Add(d);
        return d;
    }

    static void update()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.target == null)
            {
                tweens.Remove(d);
                continue;
            }
            d.elapsed += Time.deltaTime;
            float ratio = d.time <= 0f ? 1f : Mathf.Clamp(d.elapsed / d.time, 0f, 1f);
            d.target.localEulerAngles = new Vector3(0f, 0f, d.from + d.axis * d.angle * ratio);
            if (ratio >= 1f)
            {
                tweens.Remove(d);
            }
        }
    }
}
