// Stand-in for the UGUIDrag drag helper add-on: while enabled, a drag moves dragTarget to the pointer; release
// tweens it home (its local position at the first drag, BackPosition) and then raises OnTweenOverAction.
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public Transform dragTarget;
	public event Action<UGUIDrag> OnTweenOverAction;
	public bool isDragging { get; private set; }
	Vector3 m_Home;
	bool m_HasHome;

	void Awake()
	{
		if (dragTarget == null) dragTarget = transform;
	}

	void OnDisable()
	{
		isDragging = false;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (!m_HasHome)
		{
			m_Home = dragTarget.localPosition;
			m_HasHome = true;
		}
		isDragging = true;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!isDragging) return;
		Vector3 p = Camera.main.ScreenToWorldPoint(eventData.position);
		p.z = dragTarget.position.z;
		dragTarget.position = p;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (!isDragging) return;
		isDragging = false;
		BackPosition();
	}

	public void BackPosition()
	{
		dragTarget.DOLocalMove(m_HasHome ? m_Home : dragTarget.localPosition, 0.3f).OnComplete(() =>
		{
			if (OnTweenOverAction != null) OnTweenOverAction(this);
		});
	}
}
