/*
 * Pulses this object's x and y scale along Curve over time seconds, with z held at 1. AnimateText
 * ignores calls while a pulse is running. The F, G and H keys trigger pulses with magnitudes of
 * 1.25, 1.75 and 2.5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CounterAnimator : MonoBehaviour
{
    public AnimationCurve Curve;
    public float time = 0.15f;

    Coroutine AnimCoroutine;

    void Start()
    {
        Curve.preWrapMode = WrapMode.PingPong;
        Curve.postWrapMode = WrapMode.PingPong;
    }

    public void AnimateText(float magnitude)
    {
        if (AnimCoroutine == null)
            AnimCoroutine = StartCoroutine(AnimateTextCoroutine(magnitude));
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
            AnimateText(1.25f);
        if (Input.GetKeyDown(KeyCode.G))
            AnimateText(1.75f);
        if (Input.GetKeyDown(KeyCode.H))
            AnimateText(2.5f);
    }

    IEnumerator AnimateTextCoroutine(float magnitude)
    {
        var t = 0f;

        while (t < time)
        {
            t += Time.deltaTime;
            var percent = Mathf.Clamp01(t / time);
            var curvePercent = Curve.Evaluate(percent);

            transform.localScale = Vector3.LerpUnclamped(Vector3.one, new Vector3(magnitude, magnitude, 1), curvePercent);

            yield return null;
        }

        // Clearing the handle is what lets the next AnimateText call start a pulse.
        AnimCoroutine = null;
    }
}
