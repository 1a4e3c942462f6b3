using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Timing coroutines: hand the result to StartCoroutine.
/// </summary>
public static class HTimer
{
    /// <summary>
    /// Runs action once after the given seconds.
    /// </summary>
    public static IEnumerator Timing(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    /// <summary>
    /// Runs action on the next frame.
    /// </summary>
    public static IEnumerator FrameNext(Action action)
    {
        yield return null;
        action();
    }

    /// <summary>
    /// Runs action every interval seconds until the coroutine is stopped.
    /// </summary>
    public static IEnumerator IntervalTiming(float interval, Action action)
    {
        while (true)
        {
            yield return new WaitForSeconds(interval);
            action();
        }
    }

    /// <summary>
    /// Runs action every interval seconds while goOn() is true.
    /// </summary>
    public static IEnumerator IntervalTiming(float interval, Action action, Func<bool> goOn)
    {
        while (goOn())
        {
            yield return new WaitForSeconds(interval);
            action();
        }
    }

    /// <summary>
    /// Counts down from total: onStep(time left) now and every step seconds while time is left,
    /// then onEnd. Total 3, step 1 gives 3, 2, 1 and onEnd after 3 seconds.
    /// </summary>
    public static IEnumerator IntervalTiming(float total, float step, Action<float> onStep, Action onEnd)
    {
        float left = total;
        while (left > 0)
        {
            onStep(left);
            yield return new WaitForSeconds(step);
            left -= step;
        }
        onEnd();
    }
}
