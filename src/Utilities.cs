using System;
using System.Collections;
using UnityEngine;

public static class Utilities
{
    /// <summary>
    /// Runs the action after delay seconds of game time as a coroutine of owner, so the owner's
    /// StopAllCoroutines cancels it.
    /// </summary>
    public static void RunLater(Action action, float delay, MonoBehaviour owner)
    {
        owner.StartCoroutine(RunLaterRoutine(action, delay));
    }

    private static IEnumerator RunLaterRoutine(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
