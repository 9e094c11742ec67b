// Stand-in for the Unity engine's UI and event system parts: only the members that this project's
// scripts call. Nothing is drawn; an image keeps its fill and the alpha it fades to.
namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public float fillAmount = 1;
		public float alpha = 1;
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => this.alpha = alpha;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}
