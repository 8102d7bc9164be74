/*
 * Animates one UI panel in and out with a fade, slide or scale that follows Curve over Duration,
 * and runs nested ChildElements as part of the same run. Setup stores off-screen points from the
 * panel's size and puts an inactive panel into the start pose of its InAnimation. RunAnimation
 * reads IsActive to pick the in or out animation, and AnimationCoroutine orders the panel against
 * its children. ToggleElement then flips IsActive, hides a panel that just closed and resets its
 * pose. isAnimating is raised by the fade, slide and scale routines and cleared only in
 * ToggleElement, so it blocks a second run for the whole length of one.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class AnimationElement : MonoBehaviour
{
    public enum AnimationType 
    {
        FADE,
        SLIDE,
        SCALE,
        NONE
    }

    public enum SlideDirection
    {
        LEFT,
        RIGHT,
        TOP,
        BOTTOM
    }

    public AnimationType InAnimation;
    public AnimationType OutAnimation;
    public SlideDirection Direction;
    /// <summary>
    /// Length of each fade, slide or scale in seconds; at 0 the loops are skipped and the end value
    /// is set at once.
    /// </summary>
    public float Duration = 0.15f;
    /// <summary>
    /// Seconds an AutoClose element stays open before its out animation starts.
    /// </summary>
    public float StayTime = 2.0f;
    /// <summary>
    /// Slide points built in Setup from the rect size and ogPos: with a 400x300 rect and ogPos (10,
    /// 20), fromLeft is (-400, 20) and fromTop is (10, 300).
    /// </summary>
    private Vector2 fromLeft;
    private Vector2 fromRight;
    private Vector2 fromTop;
    private Vector2 fromBottom;
    /// <summary>
    /// Local position captured in Start; slides return here, and the FADE and SCALE start poses
    /// reset to it.
    /// </summary>
    private Vector2 ogPos;
    public AnimationCurve Curve;
    public bool IsActive;
    public bool IsOverlay;
    public bool AutoClose;
    /// <summary>
    /// AnimationManager reads this on top-level elements to refuse or queue new openings while one
    /// is mid-run.
    /// </summary>
    [HideInInspector]public bool isAnimating;

    /// <summary>
    /// A parent's Setup sets this to true, and AnimationManager leaves flagged elements out of its
    /// top-level list.
    /// </summary>
    public bool isChild = false;
    public AnimationElement[] ChildElements;
    private CanvasGroup cg;
    private RectTransform rect;
    /// <summary>
    /// Endpoints chosen by SlideCoroutine for the slide in progress.
    /// </summary>
    private Vector2 from, to;

    void Awake()
    {
        cg = GetComponent<CanvasGroup>();
        rect = GetComponent<RectTransform>();
    }

    void Start()
    {
        // ogPos is read before Setup because every slide point is built from it;
        // ForceUpdateCanvases brings the layout up to date so rect.rect holds the laid-out size.
        ogPos = transform.localPosition;
        Canvas.ForceUpdateCanvases();
        Setup();
    }

    public void Setup()
    {
        // A parent can call Setup before Awake has run on this object, so the components are
        // fetched here when missing.
        if(!rect)
        {
            cg = GetComponent<CanvasGroup>();
            rect = GetComponent<RectTransform>();
        }

        fromLeft = new Vector2(-rect.rect.width, ogPos.y);
        fromRight = new Vector2(rect.rect.width, ogPos.y);
        fromTop = new Vector2(ogPos.x, rect.rect.height);
        fromBottom = new Vector2(ogPos.x, -rect.rect.height);

        if(ChildElements.Length > 0)
        {
            for (int i = 0; i < ChildElements.Length; i++) {
                ChildElements[i].isChild = true;
            }
        }

        // Only an element that is not showing is moved into its in-animation start pose; a shown
        // element keeps its current pose.
        if(!IsActive)
        {
            switch (InAnimation) {
                case AnimationType.FADE:
                    cg.alpha = 0;
                    transform.localPosition = ogPos;
                    transform.localScale = Vector3.one;
                    break;
                case AnimationType.SLIDE:
                    // A slide keeps full opacity and normal scale and starts off to one side.
                    cg.alpha = 1;
                    transform.localScale = Vector3.one;
                    switch (Direction) {
                        case SlideDirection.LEFT:
                            transform.localPosition = fromLeft;
                            break;
                        case SlideDirection.RIGHT:
                            transform.localPosition = fromRight;
                            break;
                        case SlideDirection.TOP:
                            transform.localPosition = fromTop;
                            break;
                        case SlideDirection.BOTTOM:
                            transform.localPosition = fromBottom;
                            break;
                    }
                    break;
                case AnimationType.SCALE:
                    // Scale grows from zero at the original position.
                    transform.localScale = Vector3.zero;
                    transform.localPosition = ogPos;
                    cg.alpha = 1;
                    break;
                case AnimationType.NONE:
                    return;
            }
        }
    }

    public void RunAnimation()
    {
        StartCoroutine(RunAnimationCoroutine());
    }

    public System.Collections.IEnumerator RunAnimationCoroutine()
    {
        // The one-frame wait lets a caller such as AnimateChildElementsCoroutine run the child's
        // Setup before IsActive is read here.
        yield return null;
        if(!IsActive)
        {
            switch (InAnimation)
            {
                case AnimationType.FADE:
                    yield return AnimationCoroutine(FadeCoroutine(0, 1));
                    break;
                case AnimationType.SLIDE:
                    yield return AnimationCoroutine(SlideCoroutine());
                    break;
                case AnimationType.SCALE:
                    yield return AnimationCoroutine(ScaleCoroutine(Vector3.zero, Vector3.one));
                    break;
                case AnimationType.NONE:
                    yield break;
            }
        }
        else 
        {
            // An active element whose object is inactive in the hierarchy ends here without
            // reaching ToggleElement, so it stays IsActive.
            if(!gameObject.activeInHierarchy)
                yield break;

            switch (OutAnimation)
            {
                case AnimationType.FADE:
                    yield return AnimationCoroutine(FadeCoroutine(1, 0));
                    break;
                case AnimationType.SLIDE:
                    // SlideCoroutine chooses its own direction from IsActive, so the same call
                    // serves both in and out.
                    yield return AnimationCoroutine(SlideCoroutine());
                    break;
                case AnimationType.SCALE:
                    yield return AnimationCoroutine(ScaleCoroutine(Vector3.one, Vector3.zero));
                    break;
                case AnimationType.NONE:
                    yield break;
            }
        }
    }

    private System.Collections.IEnumerator AnimationCoroutine(System.Collections.IEnumerator c)
    {
        // Back animate child elements before toggling current
        yield return null;
        // A run that starts while another is animating leaves the element to that run.
        if (isAnimating)
            yield break;
        // When closing, children leave before this element; when opening, this element arrives
        // first and its children follow.
        if(IsActive)
        {
            yield return AnimateChildElementsCoroutine();
            yield return c;
        }
        else 
        {
            yield return c;
            yield return AnimateChildElementsCoroutine();
        }

        // ToggleElement runs only after the element and its children finish, so IsActive changes
        // after the visuals.
        ToggleElement();
        // After an opening toggle IsActive is true, so the second RunAnimationCoroutine plays the
        // out animation.
        if (AutoClose) {
            yield return new WaitForSeconds(StayTime);
            yield return RunAnimationCoroutine();
        }
    }

    private System.Collections.IEnumerator AnimateChildElementsCoroutine()
    {
        Coroutine c = null;
        for(int i = 0; i < ChildElements.Length; i ++) {
            // Each child is activated, its run is started on this element and its Setup is called;
            // the run's first yield lets Setup set the start pose before the child decides between
            // in and out.
            ChildElements[i].gameObject.SetActive(true);
            c = StartCoroutine(ChildElements[i].RunAnimationCoroutine());
            ChildElements[i].Setup();
            yield return null;
        }

        // Only the last child's run is awaited; earlier children started one frame apart.
        yield return c;
    }

    private System.Collections.IEnumerator FadeCoroutine(float from, float to)
    {
        float t = 0;
        if (isAnimating)
            yield break;

        isAnimating = true;
        while(t < Duration)
        {
            t += Time.deltaTime;
            // Dividing by the larger of Duration and t keeps percent at 1 once t passes Duration:
            // with Duration 0.15, t 0.1 gives 0.667 and t 0.16 gives 1.
            float percent = Mathf.Clamp01(t / Mathf.Max(Duration, t));
            float curvePercent = Curve.Evaluate(percent);
            // LerpUnclamped lets a curve that overshoots 1 push alpha past the target for a
            // moment.
            cg.alpha = Mathf.LerpUnclamped(from, to, curvePercent);
            yield return null;
        }

        // The curve at 1 need not equal exactly 1, so alpha is snapped to the target at the end.
        cg.alpha = to;
    }

    private System.Collections.IEnumerator SlideCoroutine()
    {
        // Opening slides from the chosen off-screen point to ogPos, and closing runs the reverse.
        switch (Direction)
        {
            case SlideDirection.LEFT:
                if(!IsActive)
                {
                    from = fromLeft;
                    to = ogPos;
                }
                else 
                {
                    from = ogPos;
                    to = fromLeft;
                }
                break;
            case SlideDirection.RIGHT:
                if(!IsActive)
                {
                    from = fromRight;
                    to = ogPos;
                }
                else 
                {
                    from = ogPos;
                    to = fromRight;
                }
                break;
            case SlideDirection.TOP:
                if(!IsActive)
                {
                    from = fromTop;
                    to = ogPos;
                }
                else 
                {
                    from = ogPos;
                    to = fromTop;
                }
                break;
            case SlideDirection.BOTTOM:
                if(!IsActive)
                {
                    from = fromBottom;
                    to = ogPos;
                }
                else 
                {
                    from = ogPos;
                    to = fromBottom;
                }
                break;
        }

        float time = 0;
        if (isAnimating)
            yield break;

        isAnimating = true;
        while (time < Duration)
        {
            time += Time.deltaTime;
            // Here percent is clamped directly: with Duration 0.15, time 0.12 gives 0.8.
            float percent = Mathf.Clamp01(time / Duration);
            float curvePercent = Curve.Evaluate(percent);
            transform.localPosition = Vector2.LerpUnclamped(from, to, curvePercent);
            yield return null;
        }

        transform.localPosition = to;        
    }

    private System.Collections.IEnumerator ScaleCoroutine(Vector3 from, Vector3 to)
    {
        float time = 0;
        if (isAnimating)
            yield break;

        isAnimating = true;
        while (time < Duration)
        {
            time += Time.deltaTime;
            float percent = Mathf.Clamp01(time / Duration);
            float curvePercent = Curve.Evaluate(percent);

            // Growing uses LerpUnclamped so the curve may overshoot full size; shrinking uses
            // Lerp, which clamps the curve value to 0..1 and keeps the scale between one and zero.
            if (!IsActive)
                transform.localScale = Vector3.LerpUnclamped(from, to, curvePercent);
            else
                transform.localScale = Vector3.Lerp(from, to, curvePercent);

            yield return null;
        }

        transform.localScale = to;        
    }

    private void ToggleElement()
    {
        // Closing also stops the panel from catching raycasts and deactivates its object; opening
        // makes it clickable again.
        if(IsActive)
        {
            IsActive = false;
            cg.blocksRaycasts = false;
            gameObject.SetActive(false);
        }
        else 
        {
            IsActive = true;
            cg.blocksRaycasts = true;
        }

        // isAnimating is cleared only here; Setup then puts an element that just closed back into
        // its start pose for the next opening.
        isAnimating = false;
        Setup();
    }
}
