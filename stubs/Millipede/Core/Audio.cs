// Stand-in for Millipede.Core's audio and microphone contracts and its sample effects.
using System;

namespace Millipede.Core
{
	public enum AudioPlayMode { Unique, GlobalFocus, Loop, StreamLoop }

	public interface IAudioVoice
	{
		void SetVolume(float volume);
		double GetDuration();
	}

	public interface IAudioEngine
	{
		object Load(string name, string group, bool preload, AudioPlayMode mode, int voiceCount);
		bool IsLoaded(string name);
		IAudioVoice Play(string name, float volume, float pan);
		IAudioVoice Play(string name, float volume, float pan, bool unique);
		void ClearSound(string name);
		void Clear();
		void Synchronise();
	}

	public interface IMicrophone
	{
		void Configure(float threshold, double maxSeconds, double silenceSeconds);
		void Playback(float[] samples, float volume);
	}

	public class MicrophoneData
	{
		public float[] samples;
	}

	/// <summary>Simple one-pole filters and peak normalisation over a sample buffer.</summary>
	public static class AudioEffects
	{
		const float Smoothing = 0.1f;

		public static void RollOffLows(ref float[] samples)
		{
			float low = 0;
			for (int i = 0; i < samples.Length; i++)
			{
				low += (samples[i] - low) * Smoothing;
				samples[i] -= low;
			}
		}

		public static void RollOffHighs(ref float[] samples)
		{
			float smooth = 0;
			for (int i = 0; i < samples.Length; i++)
				samples[i] = smooth += (samples[i] - smooth) * (1 - Smoothing);
		}

		public static void Normalise(ref float[] samples)
		{
			float peak = 0;
			foreach (var s in samples)
				peak = Math.Max(peak, Math.Abs(s));
			if (peak > 0)
				for (int i = 0; i < samples.Length; i++)
					samples[i] /= peak;
		}
	}
}
