// Stand-in for TK421's commander, libraries and effects: templates are built from placeholder art, and touches are routed to touch areas.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Millipede.Core;
using Millipede.Core.Assets;

namespace TK421
{
	public interface ITK421ResourceLoader
	{
		IEnumerable<string> AudioResourceNames { get; }
		void LogResource(string name, string kind);
		void ClearResourceLog();
	}

	public class Shader
	{
		public string Vertex, Fragment;
	}

	public class EffectManager
	{
		public Shader LoadEffect(string vertexShader, string fragmentShader, bool cache) => new Shader { Vertex = vertexShader, Fragment = fragmentShader };
	}

	/// <summary>
	/// Loaded libraries by id with their template prefix. The art files are not here, so a template is made, when
	/// asked for, from its placeholder (Millipede.Core.Assets.Placeholders), or blank if it has none.
	/// </summary>
	public class LibraryManager
	{
		public enum LibraryFormat { Binary, JSon }

		readonly Dictionary<string, string> prefixes = new Dictionary<string, string>();
		readonly Dictionary<string, TemplateClip> clips = new Dictionary<string, TemplateClip>();

		public bool IsLibraryLoaded(string id) => prefixes.ContainsKey(id);

		public string PrefixForLibrary(string id) => prefixes.TryGetValue(id, out var prefix) ? prefix : null;

		public void LoadLibrary(string id, string path, string prefix, LibraryFormat format, bool mipmaps) => prefixes[id] = prefix;

		public void UnloadLibrary(string id)
		{
			foreach (var key in clips.Keys.Where(k => k.StartsWith(prefixes[id])).ToList())
				clips.Remove(key);
			prefixes.Remove(id);
		}

		public DisplayObject LoadFromTemplate(string name)
		{
			var prefix = prefixes.Values.FirstOrDefault(p => p.Length > 0 && name.StartsWith(p))
				?? throw new InvalidOperationException("No loaded library holds " + name);
			var made = Make(Placeholders.Find(name) ?? new Placeholders.Part { Name = name }, name, name);
			made.Name = name.Substring(prefix.Length);
			return made;
		}

		DisplayObject Make(Placeholders.Part part, string template, string path)
		{
			if (part.Ref != null)
			{
				template = path = part.Ref;
				part = Placeholders.Find(part.Ref).With(part);
			}
			DisplayObject made;
			if (part.Image)
				made = new ImageDisplayObject();
			else
			{
				if (!clips.TryGetValue(path, out var clip))
				{
					clips[path] = clip = new TemplateClip(part.Frames);
					foreach (var (label, frames) in part.Labels)
						clip.Labels.Add(label, frames);
				}
				made = new AnimatedDisplayObject { TemplateClip = clip };
			}
			made.Name = part.Name;
			made.Template = template;
			made.Position = part.Position;
			made.Rotation = part.Rotation;
			made.Art = part.Art;
			foreach (var child in part.Children)
				made.AddChild(Make(child, template, path + "/" + child.Name));
			return made;
		}
	}

	/// <summary>The engine's scene root, libraries and effects; it advances animations and routes touches to touch areas.</summary>
	public class TK421Commander
	{
		public DisplayObject Root { get; } = new DisplayObject();
		public LibraryManager LibraryManager { get; } = new LibraryManager();
		public EffectManager EffectManager { get; } = new EffectManager();
		public ScreenFit Screen => IoC.Resolve<ScreenFit>();
		public List<TouchArea> TouchAreas { get; } = new List<TouchArea>();

		TouchArea touched;

		public DisplayObject LoadFromTemplate(string name) => LibraryManager.LoadFromTemplate(name);

		public void UpdateAnimation()
		{
			foreach (var animated in Descendants(Root).OfType<AnimatedDisplayObject>().ToList())
				animated.Advance();
		}

		static IEnumerable<DisplayObject> Descendants(DisplayObject o)
		{
			yield return o;
			foreach (var child in o.Children.ToList())
				foreach (var d in Descendants(child))
					yield return d;
		}

		/// <summary>The touch goes to the enabled area, on a shown target, that is drawn on top at that point; it keeps it until up.</summary>
		public void TouchDown(PointF global)
		{
			var drawOrder = Descendants(Root).Where(Shown).ToList();
			touched = TouchAreas.Where(a => a.Enabled && drawOrder.Contains(a.Target) && a.Contains(global))
				.Select((a, i) => (Area: a, Order: drawOrder.IndexOf(a.Target) * 10000 + i))
				.OrderByDescending(a => a.Order).Select(a => a.Area).FirstOrDefault();
			touched?.TouchDown(global);
		}

		public void TouchMove(PointF global) => touched?.TouchMove(global);

		public void TouchUp(PointF global)
		{
			var area = touched;
			touched = null;
			area?.TouchUp(global);
		}

		static bool Shown(DisplayObject o)
		{
			for (; o != null; o = o.Parent)
				if (!o.Visible)
					return false;
			return true;
		}
	}
}
