using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An on-screen stick: each axis is the finger's offset from the stick's centre over its radius,
/// within -1 and 1, and 0 once the finger is lifted.
/// </summary>
public class TouchController : MonoBehaviour, IDragHandler, IPointerUpHandler {
	public float radius = 100;
	Vector2 axis;

	public float GetAxis(string axisName)
	{
		return axisName == "Horizontal" ? axis.x : axis.y;
	}

	public void OnDrag(PointerEventData eventData)
	{
		Vector3 centre = transform.position;
		axis = new Vector2 (Math.Clamp ((eventData.position.x - centre.x) / radius, -1f, 1f), Math.Clamp ((eventData.position.y - centre.y) / radius, -1f, 1f));
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		axis = new Vector2 (0, 0);
	}
}
