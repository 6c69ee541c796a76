using UnityEngine;
using UnityEngine.UI;

namespace Fx
{
	/// <summary>
	/// Moves a slider from its value at the start to `to`.
	/// </summary>
	public class UISliderFx : FxFromToFloat
	{
		Slider slider;

		public UISliderFx(Slider slider, float time, float to) : base(slider.gameObject, time)
		{
			this.slider = slider;
			this.to = to;
		}

		protected override void Start()
		{
			base.Start();
			from = slider.value;
		}

		public override void Update(float dt)
		{
			base.Update(dt);
			slider.value = curValue;
		}
	}

	/// <summary>
	/// Moves a UI element's anchored position from where it is at the start to `to`.
	/// </summary>
	public class UIMoveToFx : FxFromToVector3
	{
		RectTransform rt;

		public UIMoveToFx(GameObject go, float time) : base(go, time)
		{}

		protected override void Start()
		{
			base.Start();
			rt = target.transform as RectTransform;
			from = rt.anchoredPosition;
		}

		public override void Update(float dt)
		{
			base.Update(dt);
			rt.anchoredPosition = curValue;
		}
	}

	/// <summary>
	/// Counts a label from the number it shows at the start (0 if none) to `to`.
	/// </summary>
	public class UICounterFx : FxFromToInt
	{
		Text label;

		public UICounterFx(Text label, float time, int to) : base(label.gameObject, time)
		{
			this.label = label;
			this.to = to;
		}

		protected override void Start()
		{
			base.Start();
			int.TryParse(label.text, out from);
		}

		public override void Update(float dt)
		{
			base.Update(dt);
			label.text = curValue.ToString();
		}
	}
}
