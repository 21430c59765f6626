// Stand-in for Millipede.Core's touch inputs: touch areas, buttons and a scroll behaviour.
using System;
using System.Drawing;
using TK421;

namespace Millipede.Core
{
	/// <summary>
	/// Takes touches on its target: within the given area (target-local), or within the target's own bounds when none
	/// is given. TouchPosition is in the target's local coordinates.
	/// </summary>
	public class TouchArea
	{
		public DisplayObject Target { get; }
		public RectangleF? Area { get; }
		public bool Enabled { get; set; } = true;
		public PointF? TouchPosition { get; private set; }

		public event Action<TouchArea> OnTouchDown;
		public event Action<TouchArea> OnTouchMove;
		public event Action<TouchArea> OnTouchUp;
		public event Action<TouchArea> OnTouchCancel;

		public TouchArea(DisplayObject target, RectangleF? area)
		{
			Target = target;
			Area = area;
		}

		public bool Contains(PointF global)
		{
			var local = Target.GlobalToLocal(global);
			return (Area ?? Target.GetBounds(Target)).Contains(local);
		}

		public void TouchDown(PointF global) => Raise(OnTouchDown, global);
		public void TouchMove(PointF global) => Raise(OnTouchMove, global);
		public void TouchUp(PointF global) => Raise(OnTouchUp, global);
		public void TouchCancel(PointF global) => Raise(OnTouchCancel, global);

		void Raise(Action<TouchArea> handler, PointF global)
		{
			TouchPosition = Target.GlobalToLocal(global);
			handler?.Invoke(this);
		}
	}

	/// <summary>A tap on the target (down and up within it) plays the click sound and hands the action to the delayer.</summary>
	public class Button
	{
		static Action<Action> delayer = action => action();
		static string clickSfx;

		public static void ConfigureButtons(Action<Action> buttonDelayer, string buttonClickSfx)
		{
			delayer = buttonDelayer;
			clickSfx = buttonClickSfx;
		}

		public TouchArea Area { get; }

		public bool Enabled
		{
			get => Area.Enabled;
			set => Area.Enabled = value;
		}

		public Button(DisplayObject target, Action onTap)
		{
			Area = new TouchArea(target, null);
			Area.OnTouchUp += area =>
			{
				if (area.Contains(area.Target.LocalToGlobal(area.TouchPosition.Value)))
				{
					IoC.Resolve<IAudioEngine>().Play(clickSfx, 1f, 0f);
					delayer(onTap);
				}
			};
		}
	}

	/// <summary>
	/// Vertical scrolling by dragging within bounds on the target: Scroll.Y runs from 0 down to viewport minus extent;
	/// past the ends the drag is scaled by StretchScalar. On release it glides FlingDistance in the flick's direction
	/// (clamped to the range), closing FlingLerp of the gap each update.
	/// </summary>
	public class ScrollBehaviour : AppNode
	{
		public float FlingLerp = 0.1f;
		public float FlingDistance = 100f;
		public float StretchScalar = 0.5f;
		public PointF Scroll;
		public event Action<ScrollBehaviour> OnScroll;

		readonly TouchArea touchArea;
		float minScroll, dragScroll, velocity, target;
		PointF? lastTouch;
		bool enabled = true;

		public bool Enabled
		{
			get => enabled;
			set => touchArea.Enabled = enabled = value;
		}

		public ScrollBehaviour(DisplayObject target, RectangleF bounds)
		{
			touchArea = AddTouchArea(target, bounds);
			touchArea.OnTouchDown += a => { lastTouch = a.TouchPosition; dragScroll = this.target = Scroll.Y; velocity = 0; };
			touchArea.OnTouchMove += a => Drag(a.TouchPosition.Value);
			touchArea.OnTouchUp += a => Release();
			touchArea.OnTouchCancel += a => Release();
		}

		public void SetExtent(SizeF extent, SizeF viewport) => minScroll = Math.Min(0, viewport.Height - extent.Height);

		void Drag(PointF touch)
		{
			if (lastTouch == null)
				return;
			velocity = touch.Y - lastTouch.Value.Y;
			lastTouch = touch;
			dragScroll += velocity;
			float clamped = Math.Clamp(dragScroll, minScroll, 0);
			SetScroll(clamped + (dragScroll - clamped) * StretchScalar);
		}

		void Release()
		{
			if (lastTouch == null)
				return;
			lastTouch = null;
			target = Math.Clamp(Scroll.Y + Math.Sign(velocity) * FlingDistance, minScroll, 0);
		}

		void SetScroll(float y)
		{
			if (y == Scroll.Y)
				return;
			Scroll.Y = y;
			OnScroll?.Invoke(this);
		}

		public override void Update()
		{
			base.Update();
			if (enabled && lastTouch == null)
				SetScroll(Math.Abs(target - Scroll.Y) < 0.5f ? target : Scroll.Y + (target - Scroll.Y) * FlingLerp);
		}
	}
}
