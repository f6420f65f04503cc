// Stand-in for Unity's UI components (UnityEngine.UI): they hold their values and a Button raises onClick; nothing is drawn or laid out.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Text : Graphic
	{
		string value = "";

		public string text
		{
			get { return value; }
			set { this.value = value ?? ""; }
		}

		// A size of the stand-in's choosing, so that a text measured by it (the ticker) has a width.
		public int fontSize { get; set; } = 20;
	}

	public class Image : Graphic
	{
		float fill = 1f;

		public Sprite sprite { get; set; }

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	// The outline effect on a text: it keeps its colour.
	public class Outline : MonoBehaviour
	{
		public Color effectColor { get; set; } = Color.black;
	}

	public class Selectable : MonoBehaviour
	{
		Graphic target;

		public bool interactable { get; set; } = true;

		public Image image
		{
			get { return target as Image ?? (Image)(target = GetComponent<Image>()); }
			set { target = value; }
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public bool isOn { get; set; }
	}

	public class Slider : Selectable
	{
		float min, max = 1f, current;

		public float minValue
		{
			get { return min; }
			set
			{
				min = value;
				this.value = current;
			}
		}

		public float maxValue
		{
			get { return max; }
			set
			{
				max = value;
				this.value = current;
			}
		}

		public float value
		{
			get { return current; }
			set
			{
				current = Mathf.Clamp(value, min, max);
			}
		}
	}

	public class InputField : Selectable
	{
		string value = "";

		public TouchScreenKeyboardType keyboardType { get; set; }

		public string text
		{
			get { return value; }
			set { this.value = value ?? ""; }
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public enum MovementType
		{
			Unrestricted,
			Clamped
		}

		public MovementType movementType { get; set; }
		public Vector2 normalizedPosition { get; set; } = new Vector2(0, 1);
	}
}
