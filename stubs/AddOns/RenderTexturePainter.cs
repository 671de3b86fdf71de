// Stand-in for the RenderTexturePainter drawing add-on (a renderer): keeps the called fields, tells whether a
// screen point falls inside its canvas rectangle (isInRect) and counts the strokes started inside it.
using UnityEngine;

public class RenderTexturePainter : MonoBehaviour
{
	public int canvasWidth;
	public int canvasHeight;
	public Texture maskTexture;
	public Texture penTex;
	public float brushScale = 1f;
	public Material canvasMat;
	public bool isInRect;
	public int strokeCount;
	bool m_Drawing;

	public void Init()
	{
		if (canvasMat == null) canvasMat = new Material();
	}

	public void ClickDraw(Vector3 screenPos, Camera cam, Texture pen, float scale)
	{
		isInRect = InRect(screenPos);
		if (isInRect && !m_Drawing)
		{
			m_Drawing = true;
			strokeCount++;
		}
	}

	public void Drawing(Vector3 screenPos)
	{
		isInRect = InRect(screenPos);
	}

	public void EndDraw()
	{
		m_Drawing = false;
	}

	bool InRect(Vector3 screenPos)
	{
		Vector3 p = Camera.main.ScreenToWorldPoint(screenPos) - transform.position;
		Vector3 s = transform.lossyScale;
		return Mathf.Abs(p.x) <= canvasWidth * 0.005f * Mathf.Abs(s.x) && Mathf.Abs(p.y) <= canvasHeight * 0.005f * Mathf.Abs(s.y);
	}
}
