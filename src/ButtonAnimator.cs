/*
 * Gives a UI button click feedback: each click scales it up and back along Curve, optionally tilts
 * it, and spawns ParticleEffect at the mouse's world position. StartWiggle runs a separate
 * repeating tilt. All three motions share the same Curve and write the same transform. Start sets
 * both wrap modes to PingPong, which only changes Curve.Evaluate for inputs outside the curve's
 * key range; the coroutines feed it values from 0 to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region Animation
[RequireComponent(typeof(Button))]
public class ButtonAnimator : MonoBehaviour
{
    public AnimationCurve Curve;
    public bool Rotate = true;
    public float ScaleAmount = 1.25f;
    public bool Wiggle = false;
    public GameObject ParticleEffect;

    private void Start()
    {
        //Register interaction function with this button
        GetComponent<Button>().onClick.AddListener(() => OnClick());

        //Ensure Curve Repeats
        Curve.preWrapMode = WrapMode.PingPong;
        Curve.postWrapMode = WrapMode.PingPong;
    }

    void OnClick()
    {
        // Scale and rotate are separate coroutines, and a click while one is still running starts
        // another that writes the same transform each frame.
        StartCoroutine(ScaleCoroutine());

        if (Rotate)
            StartCoroutine(RotateCoroutine());
        if (ParticleEffect != null)
            SpawnParticle();
    }

    Vector2 GetScreenPosition()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public void StartWiggle()
    {
        // Wiggle doubles as the running flag, so repeated calls do not stack loops; if Wiggle is
        // already true, for example ticked in the Inspector, nothing starts, and setting it false
        // ends the loop after its current 2 s wait.
        if (!Wiggle)
            StartCoroutine(WiggleCoroutine());
    }

    IEnumerator WiggleCoroutine()
    {
        Wiggle = true;
        while (Wiggle)
        {
            var t = 0f;
            var time = 0.35f;
            var rotAmount = 25f;

            // Each pass tilts toward 25 degrees about z, scaled by the curve value, over 0.35 s,
            // then waits 2 s before the next pass.
            while (t < time)
            {
                t += Time.deltaTime;
                var percent = Mathf.Clamp01(t / time);
                var curvePercent = Curve.Evaluate(percent);

                transform.localRotation = Quaternion.LerpUnclamped(Quaternion.identity, Quaternion.Euler(0, 0, rotAmount), curvePercent);

                yield return null;
            }

            yield return new WaitForSeconds(2f);
        }


    }

    IEnumerator ScaleCoroutine()
    {
        var t = 0f;
        var time = 0.25f;

        while (t < time)
        {
            t += Time.deltaTime;
            // The clamp makes the last frame evaluate Curve at exactly 1; with ScaleAmount 1.25
            // and a curve value of 0.5 the scale is 1.125, and a curve ending at 0 returns the
            // button to scale 1.
            var percent = Mathf.Clamp01(t / time);
            var curvePercent = Curve.Evaluate(percent);

            transform.localScale = Vector3.LerpUnclamped(Vector3.one, new Vector3(ScaleAmount, ScaleAmount, ScaleAmount), curvePercent);

            yield return null;
        }
    }

    IEnumerator RotateCoroutine()
    {

        var t = 0f;
        var time = 0.35f;
        var rotAmount = 10f;

        while (t < time)
        {
            t += Time.deltaTime;
            var percent = Mathf.Clamp01(t / time);
            var curvePercent = Curve.Evaluate(percent);

            transform.localRotation = Quaternion.LerpUnclamped(Quaternion.identity, Quaternion.Euler(0, 0, rotAmount), curvePercent);

            yield return null;
        }
    }

    void SpawnParticle()
    {
        // The instance has no parent, so setting localPosition places it in world space.
        var result = Instantiate(ParticleEffect);
        result.transform.localPosition = GetScreenPosition();
    }
}
#endregion
