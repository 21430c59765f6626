// Stand-in for Millipede.Droid's services: audio engine, microphone, resource loader and the device helpers the host registers.
using System;
using System.Collections.Generic;
using System.Linq;
using Millipede.Core;
using Millipede.Core.Assets;
using TK421;

namespace Millipede.Droid
{
	/// <summary>
	/// Sounds are the placeholder assets' audio ids, each a silent clip of PlaceholderSeconds. Records what is loaded
	/// and every voice played, with its volume and whether it was stopped.
	/// </summary>
	public class AudioEngine : IAudioEngine
	{
		public const double PlaceholderSeconds = 1;

		public class Sound
		{
			public string Name, Group;
			public AudioPlayMode Mode;
			public int VoiceCount;
		}

		public class Voice : IAudioVoice
		{
			public string Name;
			public float Volume, Pan;
			public bool Stopped;

			public void SetVolume(float volume) => Volume = volume;

			public double GetDuration() => PlaceholderSeconds;
		}

		public Dictionary<string, Sound> Loaded { get; } = new Dictionary<string, Sound>();
		public List<Voice> Played { get; } = new List<Voice>();
		public bool OutputPaused { get; private set; }

		public object Load(string name, string group, bool preload, AudioPlayMode mode, int voiceCount)
		{
			if (!Placeholders.AudioNames.Contains(name))
				return null;
			return Loaded[name] = new Sound { Name = name, Group = group, Mode = mode, VoiceCount = voiceCount };
		}

		public bool IsLoaded(string name) => name != null && Loaded.ContainsKey(name);

		public IAudioVoice Play(string name, float volume, float pan) => Play(name, volume, pan, true);

		/// <summary>A GlobalFocus sound stops the others of its group.</summary>
		public IAudioVoice Play(string name, float volume, float pan, bool unique)
		{
			if (!IsLoaded(name))
				return null;
			var sound = Loaded[name];
			if (sound.Mode == AudioPlayMode.GlobalFocus)
				Stop(v => Loaded.TryGetValue(v.Name, out var s) && s.Group == sound.Group);
			var voice = new Voice { Name = name, Volume = volume, Pan = pan };
			Played.Add(voice);
			return voice;
		}

		public void ClearSound(string name) => Stop(v => v.Name == name);

		public void Clear() => Stop(v => true);

		/// <summary>Loads here finish when they are made, so there is nothing to wait for.</summary>
		public void Synchronise() { }

		public void PauseOutput() => OutputPaused = true;

		public void ResumeOutput() => OutputPaused = false;

		void Stop(Func<Voice, bool> which)
		{
			foreach (var voice in Played.Where(which))
				voice.Stopped = true;
		}
	}

	/// <summary>
	/// Once configured it listens: a voice starting and ending reach the game as the MICROPHONE_VOICE_DETECT and
	/// MICROPHONE_VOICE_COMPLETE events (the latter with the recording). Played-back recordings are kept.
	/// </summary>
	public class Microphone : IMicrophone
	{
		public bool Listening { get; private set; }
		public List<float[]> PlayedBack { get; } = new List<float[]>();

		public void Configure(float threshold, double maxSeconds, double silenceSeconds) => Listening = true;

		public void Playback(float[] samples, float volume) => PlayedBack.Add(samples);

		public void VoiceStart()
		{
			if (Listening)
				EventDispatch.SharedInstance().Queue("MICROPHONE_VOICE_DETECT", new MicrophoneData());
		}

		public void VoiceEnd(float[] recording)
		{
			if (Listening)
				EventDispatch.SharedInstance().Queue("MICROPHONE_VOICE_COMPLETE", new MicrophoneData { samples = recording });
		}
	}

	/// <summary>Lists the placeholder sounds and keeps a log of resources that failed to load.</summary>
	public class TK421ResourceLoader : ITK421ResourceLoader
	{
		public List<string> Log { get; } = new List<string>();

		public IEnumerable<string> AudioResourceNames => Placeholders.AudioNames;

		public void LogResource(string name, string kind) => Log.Add(kind + " " + name);

		public void ClearResourceLog() => Log.Clear();
	}

	public class HttpQueryFactory : IHttpQueryFactory { }

	public class SystemLimits : ISystemLimits { }

	public class UserSettings : IUserSettings { }

	/// <summary>The photo taken last (none until a capture; the stand-in device has no camera).</summary>
	public class Camera
	{
		public static Java.IO.File file;
	}

	public class Accelerometer { }

	/// <summary>The stand-in device has no orientation sensor; it is held in landscape.</summary>
	public class Orientation
	{
		public InterfaceOrient.Orientations InterfaceOrientation => InterfaceOrient.Orientations.LandscapeLeft;
	}
}
