// Stand-in for Millipede.Core's AppNode and IoC: a tree of updating nodes, each with a view, a frame dispatch and touch inputs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using TinyIoC;
using TK421;

namespace Millipede.Core
{
	public static class IoC
	{
		public static void RegisterSingleton<T>(T instance) => TinyIoCContainer.Current.Register<T>(instance);

		public static T Resolve<T>() => TinyIoCContainer.Current.Resolve<T>();
	}

	public class AppNode
	{
		public DisplayObject View { get; } = new DisplayObject();
		public FrameDispatch Dispatch { get; } = new FrameDispatch();
		public EventDispatch EventHandler { get; }
		public List<Action> disposeActions = new List<Action>();

		protected TinyIoCContainer ioc;
		protected TK421Commander graphicsEngine;
		protected IAudioEngine audioEngine;
		protected ITK421ResourceLoader resourceLoader;

		readonly List<AppNode> nodes = new List<AppNode>();
		readonly List<TouchArea> touchAreas = new List<TouchArea>();
		readonly List<PropertyTween> tweens = new List<PropertyTween>();

		public AppNode()
		{
			ioc = TinyIoCContainer.Current;
			graphicsEngine = ioc.Resolve<TK421Commander>();
			audioEngine = ioc.Resolve<IAudioEngine>();
			resourceLoader = ioc.Resolve<ITK421ResourceLoader>();
			EventHandler = EventDispatch.SharedInstance();
		}

		public bool Disposed { get; private set; }

		/// <summary>The child nodes, in the order they were added.</summary>
		public IReadOnlyList<AppNode> Nodes => nodes;

		public void Add(AppNode child) => nodes.Add(child);

		public void Remove(AppNode child, bool dispose)
		{
			nodes.Remove(child);
			if (dispose)
				child.Dispose();
		}

		public Button AddButton(DisplayObject target, Action onTap)
		{
			var button = new Button(target, onTap);
			Track(button.Area);
			return button;
		}

		public TouchArea AddTouchArea(DisplayObject target) => Track(new TouchArea(target, null));

		public TouchArea AddTouchArea(DisplayObject target, RectangleF area) => Track(new TouchArea(target, area));

		TouchArea Track(TouchArea touchArea)
		{
			touchAreas.Add(touchArea);
			graphicsEngine.TouchAreas.Add(touchArea);
			return touchArea;
		}

		/// <summary>Moves each float property named in props from its current value to the given one, one easing step a frame;
		/// a new tween of the same property replaces the running one.</summary>
		public void Tween(DisplayObject target, object props, float[] easing)
		{
			foreach (var prop in props.GetType().GetProperties())
			{
				var tween = new PropertyTween { Target = target, Property = target.GetType().GetProperty(prop.Name), Easing = easing };
				tween.From = (float)tween.Property.GetValue(target);
				tween.To = Convert.ToSingle(prop.GetValue(props));
				tweens.RemoveAll(t => t.Target == target && t.Property == tween.Property);
				tweens.Add(tween);
			}
		}

		class PropertyTween
		{
			public DisplayObject Target;
			public PropertyInfo Property;
			public float From, To;
			public float[] Easing;
			public int Frame;

			public bool Step()
			{
				Property.SetValue(Target, From + (To - From) * Easing[Frame]);
				return ++Frame >= Easing.Length;
			}
		}

		public virtual void Update()
		{
			if (Disposed)
				return;
			Dispatch.Update();
			tweens.RemoveAll(t => t.Step());
			foreach (var node in nodes.ToArray())
				if (!Disposed && !node.Disposed)
					node.Update();
		}

		public virtual void Dispose()
		{
			if (Disposed)
				return;
			Disposed = true;
			foreach (var node in nodes.ToArray())
				node.Dispose();
			nodes.Clear();
			foreach (var action in disposeActions)
				action();
			disposeActions.Clear();
			foreach (var touchArea in touchAreas)
				graphicsEngine.TouchAreas.Remove(touchArea);
			touchAreas.Clear();
			tweens.Clear();
			Dispatch.Dispose();
			View.RemoveFromParent();
		}
	}
}
