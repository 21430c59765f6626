// Stand-in for the game's asset files: placeholder.txt names the sounds and describes blank templates.
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Millipede.Core.Assets
{
	/// <summary>
	/// The placeholder assets. In placeholders.txt, "audio" lines list sound ids; every other line is a template
	/// (unindented) or a child (indented two spaces a level): "name[=template] [@x,y] [box:x,y,w,h] [rot:r]
	/// [frames:n] [image] [label[:frames] ...]".
	/// </summary>
	public static class Placeholders
	{
		public class Part
		{
			public string Name, Ref;
			public PointF Position;
			public float Rotation;
			public RectangleF? Art;
			public int Frames;
			public bool Image;
			public List<(string Label, int Frames)> Labels = new List<(string, int)>();
			public List<Part> Children = new List<Part>();

			/// <summary>This template placed as a child: the child's name and position on the template's content.</summary>
			public Part With(Part placed)
			{
				var part = (Part)MemberwiseClone();
				part.Name = placed.Name;
				part.Position = placed.Position;
				part.Rotation = placed.Rotation;
				return part;
			}
		}

		public static readonly List<string> AudioNames = new List<string>();
		static readonly Dictionary<string, Part> templates = new Dictionary<string, Part>();

		static Placeholders()
		{
			var stack = new List<Part>();
			using var reader = new StreamReader(typeof(Placeholders).Assembly.GetManifestResourceStream("placeholders.txt"));
			for (string line; (line = reader.ReadLine()) != null;)
			{
				var tokens = line.Trim().Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
				if (tokens.Length == 0 || tokens[0] == "#")
					continue;
				if (tokens[0] == "audio")
				{
					AudioNames.AddRange(tokens.Skip(1));
					continue;
				}
				var part = Parse(tokens);
				int depth = (line.Length - line.TrimStart().Length) / 2;
				stack.RemoveRange(depth, stack.Count - depth);
				if (depth == 0)
					templates[part.Name] = part.Ref != null ? templates[part.Ref] : part;
				else
					stack[depth - 1].Children.Add(part);
				stack.Add(part);
			}
		}

		static Part Parse(string[] tokens)
		{
			var names = tokens[0].Split('=');
			var part = new Part { Name = names[0], Ref = names.Length > 1 ? names[1] : null };
			foreach (var token in tokens.Skip(1))
			{
				var value = token.Contains(':') ? token.Substring(token.IndexOf(':') + 1) : null;
				float[] numbers = (token.StartsWith("@") ? token.Substring(1) : value ?? "").Split(',')
					.Select(n => float.TryParse(n, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0).ToArray();
				if (token.StartsWith("@"))
					part.Position = new PointF(numbers[0], numbers[1]);
				else if (token.StartsWith("box:"))
					part.Art = new RectangleF(numbers[0], numbers[1], numbers[2], numbers[3]);
				else if (token.StartsWith("rot:"))
					part.Rotation = numbers[0];
				else if (token.StartsWith("frames:"))
					part.Frames = (int)numbers[0];
				else if (token == "image")
					part.Image = true;
				else
					part.Labels.Add((token.Split(':')[0], value == null ? TK421.TemplateClip.DefaultLabelFrames : (int)numbers[0]));
			}
			return part;
		}

		public static Part Find(string template) => templates.TryGetValue(template, out var part) ? part : null;
	}
}
