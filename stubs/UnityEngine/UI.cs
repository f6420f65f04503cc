// Stand-in for Unity's UI components (UnityEngine.UI): they hold their values and raise their events; nothing is drawn or laid out.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform => (RectTransform)transform;

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color c = color;
			c.a = alpha;
			color = c;
		}
	}

	public class Text : Graphic
	{
		string value = "";

		public string text
		{
			get { return value; }
			set { this.value = value ?? ""; }
		}

		public int fontSize { get; set; } = 14;
	}

	public class Image : Graphic
	{
		float fill = 1f;

		public Sprite sprite { get; set; }
		public bool preserveAspect { get; set; }

		public Sprite overrideSprite
		{
			get { return overrideValue ?? sprite; }
			set { overrideValue = value; }
		}

		Sprite overrideValue;

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}

		public void SetNativeSize()
		{
			Sprite s = overrideSprite;
			if (s != null)
			{
				rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
			}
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

		public Graphic targetGraphic
		{
			get { return target; }
			set { target = value; }
		}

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
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		bool value;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public bool isOn
		{
			get { return value; }
			set
			{
				if (this.value != value)
				{
					this.value = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		float min, max = 1f, current;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public bool wholeNumbers { get; set; }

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
				float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, min, max);
				if (v != current)
				{
					current = v;
					onValueChanged.Invoke(v);
				}
			}
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public class OnChangeEvent : UnityEvent<string>
		{
		}

		string value = "";

		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public TouchScreenKeyboardType keyboardType { get; set; }

		public string text
		{
			get { return value; }
			set
			{
				string v = value ?? "";
				if (v != this.value)
				{
					this.value = v;
					onValueChanged.Invoke(v);
				}
			}
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public enum MovementType
		{
			Unrestricted,
			Elastic,
			Clamped
		}

		public RectTransform content { get; set; }
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public Vector2 velocity { get; set; }
		public Vector2 normalizedPosition { get; set; } = new Vector2(0, 1);

		public float horizontalNormalizedPosition
		{
			get { return normalizedPosition.x; }
			set { normalizedPosition = new Vector2(value, normalizedPosition.y); }
		}

		public float verticalNormalizedPosition
		{
			get { return normalizedPosition.y; }
			set { normalizedPosition = new Vector2(normalizedPosition.x, value); }
		}
	}
}
