/*
 * Each frame while dragging, the first active collider in array order that contains the drag
 * target's position becomes currentCollider and fires Trigger, which subclasses may replace.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Drag tool that reports, each frame while it is dragged, the first of its colliders under the
/// drag target.
/// </summary>
public class CollisionTriggerTool : MonoBehaviour {

	[Serializable]
	public class TriggerEvent : UnityEvent<CollisionTriggerTool> {}

	public UGUIDrag drager;
	public Collider2D[] colliders;
	public Collider2D currentCollider;
	public GameObject draggingTip;
	public TriggerEvent onTrigger;

	private bool m_TipHidden;

	protected void Update()
	{
		if (draggingTip)
			draggingTip.SetActive(drager.isDragging && !m_TipHidden);
		if (!drager.isDragging)
			return;
		foreach (Collider2D col in colliders)
		{
			if (col != null && col.gameObject.activeInHierarchy && col.OverlapPoint(drager.dragTarget.position))
			{
				currentCollider = col;
				Trigger();
				// Only one collider fires per frame, even where several overlap.
				break;
			}
		}
	}

	protected void OnDisable()
	{
		if (draggingTip)
			draggingTip.SetActive(false);
	}

	protected virtual void Trigger()
	{
		onTrigger.Invoke(this);
	}

	public void SetDragEnable(bool enable)
	{
		drager.enabled = enable;
	}

	public void HideDraggingTip()
	{
		m_TipHidden = true;
		if (draggingTip)
			draggingTip.SetActive(false);
	}
}
