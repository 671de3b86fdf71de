using System;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// Drag tool that leaves foam where it is rubbed over its area and reports once when the area is
/// covered.
/// </summary>
public class FoamTool : CollisionTriggerTool {

	[Serializable]
	public class FoamEvent : UnityEvent<FoamTool> {}

	public Transform foamAddContainer;
	public GameObject foam;
	public float completePecent;
	public float addRate = 0.01f;
	public FoamEvent onComplete;

	private int m_Tick;

	protected override void Trigger()
	{
		if (completePecent >= 1)
			return;
		completePecent = Mathf.Min(1, completePecent + addRate);
		// A foam copy every fifth frame keeps the count low while still following the tool.
		if (m_Tick++ % 5 == 0)
		{
			GameObject go = Instantiate(foam);
			go.transform.SetParent(foamAddContainer, false);
			go.transform.position = drager.dragTarget.position;
			go.SetActive(true);
		}
		if (completePecent >= 1)
			onComplete.Invoke(this);
	}

	public void RemoveFoam(Vector3 point, float seconds)
	{
		for (int i = 0; i < foamAddContainer.childCount; i++)
		{
			Transform tf = foamAddContainer.GetChild(i);
			if (tf.gameObject == foam)
				continue;
			tf.DOMove(point, seconds);
			tf.DOScale(0, seconds);
			Destroy(tf.gameObject, seconds);
		}
	}
}
