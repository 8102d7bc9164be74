/*
 * Switches between top-level animated panels so that one non-overlay page shows at a time, with
 * overlays, a popup flag and a toast on top. Start gathers every AnimationElement below this
 * object, keeps those not marked as children, and sets each object's active state from its
 * IsActive. OpenElement drops or queues a request while any kept element is animating.
 * OpenElementCoroutine closes the other active pages one by one before opening the new one, then
 * opens the next queued element. TriggerToast is a static entry that reaches the instance stored
 * at the end of Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
	/// <summary>
	/// Top-level elements only; child elements are driven through their parents.
	/// </summary>
	private List<AnimationElement> elements = new List<AnimationElement>();
	private Queue<AnimationElement> queue = new Queue<AnimationElement>();
	private AnimationElement[] allElements;
	public AnimationElement activeElement;
	public AnimationElement ToastElement;
	public bool PupupIsShowing = false;

	private AnimationElement currentPopup;

	private static AnimationManager instance;

	void Start ()
	{
		// The true argument includes inactive objects, so hidden panels are found as well.
		allElements = GetComponentsInChildren<AnimationElement>(true);
		GetElements();
		ToggleElements();
		// TriggerToast does nothing until this is set.
		instance = this;
	}

	private void GetElements()
	{
		elements.Clear();
		for (int i = 0; i < allElements.Length; i++) {
			if(!allElements[i].isChild) {
				elements.Add(allElements[i]);
			}
		}
	}

	private void ToggleElements()
	{
		for (int i = 0; i < elements.Count; i++)
		{
			elements[i].gameObject.SetActive(elements[i].IsActive);
		}
	}

	public void OpenElement(AnimationElement element)
	{
		OpenElement(element, false);
	}

	public void OpenElement(AnimationElement element, bool queueIfBusy)
	{
		for(int i = 0; i < elements.Count; i++) {
			// A request made while any top-level element is animating is dropped, or put in the
			// queue when queueIfBusy is true.
			if(elements[i].isAnimating) {
				if(queueIfBusy) {
					queue.Enqueue(element);
				}
				return;
			}
		}

		StartCoroutine(OpenElementCoroutine(element));
	}

	private IEnumerator OpenElementCoroutine(AnimationElement element)
	{
		// The popup flag is raised only for an overlay that stays open until closed by hand.
		PupupIsShowing = element.IsOverlay && !element.AutoClose;
		element.gameObject.SetActive(true);

		if (element == activeElement)
			yield break;

		if(!element.IsOverlay)
		{
			for(int i = 0; i < elements.Count; i ++) {
				if(elements[i].IsActive)
				{
					if(elements[i] != element)
					{
						elements[i].RunAnimation();
						// Each other active page is closed and waited for before the next, since
						// IsActive turns false only after its out animation has run.
						while(elements[i].IsActive)
							yield return null;
					}
				}
			}
		}

		if(element != activeElement)
			element.RunAnimation();

		// Overlays never become activeElement, so the page beneath them stays recorded.
		if(!element.IsOverlay)
			activeElement = element;
		
		if(queue.Count > 0) {
			Debug.Log("IN QUEUE");
			yield return new WaitUntil(() => !element.isAnimating);
			AnimationElement next = queue.Dequeue();
			// queueIfBusy is true here, so an item that is still blocked goes back into the queue.
			OpenElement(next, true);
		}
	}

	public void CloseOverlayElement(AnimationElement element)
	{
		if(element.IsOverlay){
			PupupIsShowing = false;
		}
		// The element is active here, so RunAnimation plays its out animation.
		element.RunAnimation();
	}

	public static void TriggerToast(BonusFeedItem itemType, string title, string description)
	{
		if (instance == null)
			return;

		// The toast's ToastNotification is found on ToastElement or its parents; if a toast is
		// already open, the call does nothing.
		ToastNotification toastNotification = instance.ToastElement.GetComponentInParent<ToastNotification>();
		if(toastNotification.IsOpen())
			return;

		toastNotification.Setup(itemType, title, description);
		instance.OpenElement(instance.ToastElement);
	}
}
