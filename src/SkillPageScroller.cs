/*
 * Lets the user drag a horizontal row of skill tiles, this object's first child, and snaps the row
 * to a tile on release. OnBeginDrag measures the tile count, the tile width and the total row
 * width. OnDrag moves the row with the pointer inside those bounds. OnEndDrag picks the tile
 * nearest the start position, clicks it and starts a coroutine that eases the row there. Start
 * must run before any drag, because it caches the row's starting position and layout spacing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillPageScroller : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
	private RectTransform childTransform;
	private float childWidth;
	private float childSpacing;
	private bool isDragging = false;
	private float skillWidth;
	private Vector3 initialPosition;
	private int numSkills;
	private Coroutine smoothScrollCoroutine;

	void Start () {
		Transform child = transform.GetChild (0);
		childTransform = child.GetComponent<RectTransform> ();
		initialPosition = childTransform.localPosition;
		childSpacing = child.GetComponent<HorizontalLayoutGroup> ().spacing;
	}

	public void Reset() {
		childTransform.localPosition = initialPosition;
	}

	/// <summary>
	/// Each frame covers a fraction of the remaining distance equal to 8 times deltaTime, so the
	/// row slows as it nears the target and snaps exactly once it is closer than 0.1.
	/// </summary>
	IEnumerator SmoothScrollToLocalPosition(Vector3 targetLocalPosition){
		while (Vector3.Distance(childTransform.localPosition,targetLocalPosition)>.1f) {
			childTransform.localPosition = Vector3.Lerp(childTransform.localPosition,targetLocalPosition,Time.deltaTime * 8f);
			yield return null;
		}
		childTransform.localPosition = targetLocalPosition;
	}

	public void OnEndDrag(PointerEventData eventData) {
		if (!isDragging) return;

		float currentPosition = childTransform.localPosition.x;
		float target = initialPosition.x;
		// Tile i rests at initialPosition.x minus i times (width + spacing). With width 100 and
		// spacing 10, a row dragged 40 left picks tile 0. A row dragged 60 left fails this test
		// but passes at i = 1 (-110 + 60 = -50 < 50), so it picks tile 1.
		if (initialPosition.x - currentPosition < skillWidth / 2f) {
			childTransform.GetChild(0).GetComponent<SkillTileController>().OnPointerClick(null);
			smoothScrollCoroutine = StartCoroutine (SmoothScrollToLocalPosition(initialPosition));
			return;
		}

		for (int i = 1;i<numSkills;i++){
			target -= skillWidth + childSpacing;
			if (target - currentPosition < skillWidth / 2f) {
				childTransform.GetChild(i).GetComponent<SkillTileController>().OnPointerClick(null);
				break;
			}
		}

		smoothScrollCoroutine = StartCoroutine (SmoothScrollToLocalPosition(new Vector3(target,initialPosition.y,initialPosition.z)));
	}

	public void OnBeginDrag(PointerEventData eventData) {
		numSkills = childTransform.childCount;

		// With one tile or none there is nothing to scroll, so OnDrag and OnEndDrag do nothing
		// until the next begin.
		if (numSkills <= 1) {
			isDragging = false;
			return;
		}

		// Stops any running snap so it does not fight the new drag.
		if (smoothScrollCoroutine!=null) StopCoroutine (smoothScrollCoroutine);

		isDragging = true;
		skillWidth = childTransform.GetChild(0).GetComponent<LayoutElement>().minWidth;
		// Total row width; 3 tiles of 100 with spacing 10 give 320.
		childWidth = skillWidth * numSkills + (numSkills-1) * childSpacing;
	}
	
	public void OnDrag(PointerEventData eventData) {
		if (!isDragging) return;

		Vector3 target = new Vector3 (childTransform.localPosition.x+eventData.delta.x,initialPosition.y,initialPosition.z);
		// The row may not move right of its start, nor further left than the point where the last
		// tile sits at the start: with the numbers above, initialPosition.x - 220.
		if (target.x > initialPosition.x) target = initialPosition;
		if (target.x < initialPosition.x - (childWidth - skillWidth)) 
			target = new Vector3(initialPosition.x - (childWidth - skillWidth),initialPosition.y,initialPosition.z);

		childTransform.localPosition = target;
	}
}
