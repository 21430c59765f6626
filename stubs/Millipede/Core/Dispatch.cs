// Stand-in for Millipede.Core's FrameDispatch, EventDispatch and Logger.
using System;
using System.Collections.Generic;

namespace Millipede.Core
{
	/// <summary>Runs actions a number of Update calls later.</summary>
	public class FrameDispatch
	{
		List<(int Frames, Action Action)> pending = new List<(int, Action)>();

		public void InFrames(int frames, Action action)
		{
			lock (pending)
				pending.Add((frames, action));
		}

		/// <summary>Counts one frame; an action runs on the Update that brings its count to zero (InFrames(0) or (1): the next one).</summary>
		public void Update()
		{
			var due = new List<Action>();
			lock (pending)
			{
				for (int i = 0; i < pending.Count; i++)
				{
					var entry = pending[i];
					if (entry.Frames - 1 <= 0)
					{
						due.Add(entry.Action);
						pending.RemoveAt(i--);
					}
					else
						pending[i] = (entry.Frames - 1, entry.Action);
				}
			}
			foreach (var action in due)
				action();
		}

		public void Dispose()
		{
			lock (pending)
				pending.Clear();
		}
	}

	/// <summary>Named events: Queue holds them until DispatchDeferred hands them to the listeners.</summary>
	public class EventDispatch
	{
		static readonly EventDispatch shared = new EventDispatch();

		public static EventDispatch SharedInstance() => shared;

		readonly Dictionary<string, Action<object>> listeners = new Dictionary<string, Action<object>>();
		readonly List<(string Name, object Data)> queued = new List<(string, object)>();

		public void Listen<T>(string name, Action<T> handler) => listeners[name] = data => handler((T)data);

		public void Unlisten(string name) => listeners.Remove(name);

		public void Queue(string name, object data)
		{
			lock (queued)
				queued.Add((name, data));
		}

		public void DispatchDeferred()
		{
			(string Name, object Data)[] events;
			lock (queued)
			{
				events = queued.ToArray();
				queued.Clear();
			}
			foreach (var e in events)
				if (listeners.TryGetValue(e.Name, out var listener))
					listener(e.Data);
		}
	}

	/// <summary>Writes messages at or above its level to standard error.</summary>
	public class Logger
	{
		public enum Levels { Verbose, Debug, Warning, Error }

		readonly string name;
		readonly Levels level;

		public Logger(string name, Levels level = Levels.Warning)
		{
			this.name = name;
			this.level = level;
		}

		public void V(string tag, string format, params object[] args) => Write(Levels.Verbose, tag, format, args);
		public void D(string tag, string format, params object[] args) => Write(Levels.Debug, tag, format, args);
		public void W(string tag, string format, params object[] args) => Write(Levels.Warning, tag, format, args);

		void Write(Levels at, string tag, string format, object[] args)
		{
			if (at >= level)
				Console.Error.WriteLine("{0} {1}{2}: {3}", at, name, tag, args.Length > 0 ? string.Format(format, args) : format);
		}

		public static void Warn(string tag, string message) => Console.Error.WriteLine("Warning {0}: {1}", tag, message);

		public static void Debug(string tag, string format, params object[] args) => new Logger(tag).D("", format, args);
	}
}
