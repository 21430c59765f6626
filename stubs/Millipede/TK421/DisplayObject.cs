// Stand-in for TK421's display tree: named objects with position, scale, rotation (radians) and placeholder art.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Millipede.Core;

namespace TK421
{
	public class DisplayObject : IEnumerable<DisplayObject>
	{
		public string Name { get; set; }
		/// <summary>The template this object was made from ("" when made in code).</summary>
		public string Template { get; internal set; } = "";
		public DisplayObject Parent { get; private set; }
		public List<DisplayObject> Children { get; } = new List<DisplayObject>();
		public float X { get; set; }
		public float Y { get; set; }
		public float Scale { get; set; } = 1;
		public float Rotation { get; set; }
		public bool Visible { get; set; } = true;
		public DisplayObject MaskObject { get; set; }
		public Shader Shader { get; set; }
		/// <summary>The placeholder art's area in local coordinates, if it has any.</summary>
		public RectangleF? Art { get; set; }

		public PointF Position
		{
			get => new PointF(X, Y);
			set { X = value.X; Y = value.Y; }
		}

		public DisplayObject this[string childName] => Children.Find(c => c.Name == childName);

		public IEnumerator<DisplayObject> GetEnumerator() => Children.ToList().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		public void AddChild(DisplayObject child) => InsertChildAt(child, Children.Count);

		public void InsertChildAt(DisplayObject child, int index)
		{
			child.RemoveFromParent();
			Children.Insert(Math.Min(index, Children.Count), child);
			child.Parent = this;
		}

		public void InsertBelow(DisplayObject child, DisplayObject reference)
		{
			child.RemoveFromParent();
			InsertChildAt(child, Children.IndexOf(reference));
		}

		public void InsertAbove(DisplayObject child, DisplayObject reference)
		{
			child.RemoveFromParent();
			InsertChildAt(child, Children.IndexOf(reference) + 1);
		}

		public void RemoveFromParent()
		{
			Parent?.Children.Remove(this);
			Parent = null;
		}

		public void RemoveAllChildren()
		{
			foreach (var child in Children.ToArray())
				child.RemoveFromParent();
		}

		public void BringToFront() => Parent?.AddChild(this);

		public void SortChildren(Comparison<DisplayObject> comparison)
		{
			var sorted = Children.OrderBy(c => c, Comparer<DisplayObject>.Create(comparison)).ToList();
			Children.Clear();
			Children.AddRange(sorted);
		}

		/// <summary>From this object's local space (where its children sit) to the root's.</summary>
		public PointF LocalToGlobal(PointF point)
		{
			for (var o = this; o != null; o = o.Parent)
				point = o.Position.Add(point.Multiply(o.Scale).Rotate(o.Rotation, PointF.Empty));
			return point;
		}

		public PointF GlobalToLocal(PointF point)
		{
			var chain = new List<DisplayObject>();
			for (var o = this; o != null; o = o.Parent)
				chain.Insert(0, o);
			foreach (var o in chain)
				point = point.Subtract(o.Position).Rotate(-o.Rotation, PointF.Empty).Multiply(1 / o.Scale);
			return point;
		}

		/// <summary>The box around this object's art and its children's (an object with neither counts as its origin), in targetSpace (the root's when null).</summary>
		public RectangleF GetBounds(DisplayObject targetSpace)
		{
			var corners = new List<PointF>();
			Collect(corners);
			var local = corners.Select(c => targetSpace == null ? c : targetSpace.GlobalToLocal(c)).ToList();
			float left = local.Min(p => p.X), top = local.Min(p => p.Y);
			return new RectangleF(left, top, local.Max(p => p.X) - left, local.Max(p => p.Y) - top);
		}

		void Collect(List<PointF> corners)
		{
			if (Art is RectangleF art)
				foreach (var c in new[] { art.Location, new PointF(art.Right, art.Top), new PointF(art.Left, art.Bottom), new PointF(art.Right, art.Bottom) })
					corners.Add(LocalToGlobal(c));
			else if (Children.Count == 0)
				corners.Add(LocalToGlobal(PointF.Empty));
			foreach (var child in Children)
				child.Collect(corners);
		}
	}

	public class ImageDisplayObject : DisplayObject
	{
		/// <summary>Pixels trimmed from each edge of the texture coordinates.</summary>
		public int UVInset { get; private set; }

		public void ShrinkUVs(int pixels) => UVInset = pixels;
	}

	public class FrameLabel
	{
		public string Name;
		public int FirstFrame;
		public int LastFrame;
		public int Duration => LastFrame - FirstFrame + 1;
	}

	/// <summary>A template's timeline, shared by its instances. A label asked for and not on it is added at its end.</summary>
	public class TemplateClip
	{
		public const int DefaultLabelFrames = 10;

		public LabelTable Labels { get; }
		public int TotalFrames { get; internal set; }

		public TemplateClip(int frames = 0)
		{
			TotalFrames = frames;
			Labels = new LabelTable(this);
		}

		public string LabelAt(int frame) => Labels.All.FirstOrDefault(l => frame >= l.FirstFrame && frame <= l.LastFrame)?.Name;

		public class LabelTable
		{
			readonly TemplateClip clip;
			internal readonly List<FrameLabel> All = new List<FrameLabel>();

			internal LabelTable(TemplateClip clip) => this.clip = clip;

			public FrameLabel this[string name] => All.Find(l => l.Name == name) ?? Add(name, DefaultLabelFrames);

			internal FrameLabel Add(string name, int frames)
			{
				var label = new FrameLabel { Name = name, FirstFrame = clip.TotalFrames + 1, LastFrame = clip.TotalFrames + frames };
				clip.TotalFrames = label.LastFrame;
				All.Add(label);
				return label;
			}
		}
	}

	/// <summary>
	/// Plays its template's timeline one frame per UpdateAnimation: a label or frame range, once, looped or a number
	/// of times; the end callback runs when the last frame of the last pass shows. Frames count from 1.
	/// </summary>
	public class AnimatedDisplayObject : DisplayObject
	{
		static Action<string, float, float> playSFX;

		/// <summary>Sets how sounds placed on timeline frames are played (the placeholder timelines have none).</summary>
		public static void ConfigureSFX(Action<string, float, float> play) => playSFX = play;

		public TemplateClip TemplateClip { get; internal set; } = new TemplateClip();
		public int CurrentFrame { get; set; } = 1;
		public bool Playing { get; private set; }
		public string CurrentLabel => TemplateClip.LabelAt(CurrentFrame);
		public int TotalFrames => Math.Max(1, TemplateClip.TotalFrames);

		int first, last, passes;
		bool loop;
		Action<AnimatedDisplayObject> onComplete;
		readonly Dictionary<int, List<Action>> actions = new Dictionary<int, List<Action>>();

		public void Play(int frame, Action<AnimatedDisplayObject> complete) => Start(Math.Max(1, frame), TotalFrames, false, 1, complete);

		public void GotoAndPlay(string label) => GotoAndPlay(label, false, null);
		public void GotoAndPlay(string label, bool loop) => GotoAndPlay(label, loop, null);
		public void GotoAndPlay(string label, int iterations) => GotoAndPlay(label, iterations, null);
		public void GotoAndPlay(int firstFrame, int lastFrame) => Start(firstFrame, lastFrame, false, 1, null);

		public void GotoAndPlay(string label, bool loop, Action<AnimatedDisplayObject> complete)
		{
			var l = TemplateClip.Labels[label];
			Start(l.FirstFrame, l.LastFrame, loop, 1, complete);
		}

		public void GotoAndPlay(string label, int iterations, Action<AnimatedDisplayObject> complete)
		{
			var l = TemplateClip.Labels[label];
			Start(l.FirstFrame, l.LastFrame, false, Math.Max(1, iterations), complete);
		}

		public void GotoAndStop(string label) => GotoAndStop(TemplateClip.Labels[label].FirstFrame);

		public void GotoAndStop(int frame)
		{
			CurrentFrame = Math.Clamp(frame, 1, TotalFrames);
			Playing = false;
			onComplete = null;
		}

		public void AddAction(Action action, int frame)
		{
			if (!actions.TryGetValue(frame, out var list))
				actions[frame] = list = new List<Action>();
			list.Add(action);
		}

		void Start(int firstFrame, int lastFrame, bool loops, int times, Action<AnimatedDisplayObject> complete)
		{
			first = firstFrame;
			last = Math.Max(firstFrame, lastFrame);
			loop = loops;
			passes = times;
			onComplete = complete;
			CurrentFrame = first;
			Playing = true;
		}

		/// <summary>Moves one frame on (wrapping for another pass), runs that frame's actions, and ends the last pass on its last frame.</summary>
		internal void Advance()
		{
			if (!Playing)
				return;
			if (CurrentFrame < last)
				CurrentFrame++;
			else
			{
				CurrentFrame = first;
				passes--;
			}
			if (actions.TryGetValue(CurrentFrame, out var list))
				foreach (var action in list.ToArray())
					action();
			if (Playing && CurrentFrame >= last && !loop && passes <= 1)
			{
				Playing = false;
				var complete = onComplete;
				onComplete = null;
				complete?.Invoke(this);
			}
		}
	}
}
