// Engine stand-in: the UI widgets and the drag events the game uses. Nothing is drawn; each widget
// keeps the values it is given.
using System;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Color crossFadeTarget = Color.white;
		public float crossFadeDuration;
		/// <summary>
		/// Only stores the target and duration, and nothing fades. The real call tweens the
		/// rendered color over the duration.
		/// </summary>
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			crossFadeTarget = targetColor;
			crossFadeDuration = duration;
		}
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public Font font;
		public FontStyle fontStyle;
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable { }

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class PointerEventData
	{
		public Vector2 position;
	}
}
