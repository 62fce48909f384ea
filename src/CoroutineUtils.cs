using System;
using System.Collections;
using UnityEngine;

public static class CoroutineUtils
{
    private class Runner : MonoBehaviour { }

    private static Runner runner;

    /// <summary>
    /// Calls step every frame with the normalized time, the last call with exactly 1, then
    /// onFinished. It runs on owner, so owner's StopAllCoroutines stops it.
    /// </summary>
    public static Coroutine StartLoop(MonoBehaviour owner, float duration, Action<float> step, Action onFinished)
    {
        return owner.StartCoroutine(Loop(duration, step, onFinished));
    }

    /// <summary>
    /// A null owner runs the action on one hidden runner that lives on, so no dialog's disabling
    /// stops it.
    /// </summary>
    public static Coroutine ExecuteAfterFrames(MonoBehaviour owner, int frames, Action action)
    {
        if (owner == null)
        {
            if (runner == null)
            {
                GameObject runnerObject = new GameObject("CoroutineUtils");
                UnityEngine.Object.DontDestroyOnLoad(runnerObject);
                runner = runnerObject.AddComponent<Runner>();
            }
            owner = runner;
        }
        return owner.StartCoroutine(AfterFrames(frames, action));
    }

    private static IEnumerator Loop(float duration, Action<float> step, Action onFinished)
    {
        float startTime = Time.time;
        while (true)
        {
            float normTime = duration > 0 ? Mathf.Min(1, (Time.time - startTime) / duration) : 1;
            step(normTime);
            if (normTime >= 1)
                break;
            yield return null;
        }
        if (onFinished != null)
            onFinished();
    }

    private static IEnumerator AfterFrames(int frames, Action action)
    {
        for (int i = 0; i < frames; i++)
            yield return null;
        action();
    }
}
