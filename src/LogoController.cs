/*
 * Plays a squash-and-stretch bounce with a sound when the logo is clicked. The component is
 * disabled for the bounce, so the event system ignores clicks until the tween completes. The
 * stored x scale is the rest size for both axes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class LogoController : MonoBehaviour, IPointerClickHandler {

	private float m_sc;
	void Start() {
		m_sc = transform.localScale.x;
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		enabled = false;
		AudioManager.Instance.PlayMusic ("Home/breakup", 1f, false, true);

		var s = DOTween.Sequence ();
		s.Append (transform.DOScale (new Vector3(m_sc + 0.05f, m_sc - 0.05f, 1f), 0.15f));
		s.Append (transform.DOScale (new Vector3(m_sc - 0.05f, m_sc + 0.05f, 1f), 0.2f));
		s.Append (transform.DOScale (new Vector3(m_sc, m_sc, 1f), 0.15f));
		s.Play ();
		s.OnComplete (delegate {
			enabled = true;
		});

	}
}
