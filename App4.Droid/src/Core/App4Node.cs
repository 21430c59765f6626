/*
 * Serves as the base node for the app's scenes and objects, adding frame-rate constants, sound
 * playback and loaders for libraries and audio. Each Require method loads a resource only if
 * needed and queues a matching unload or clear on disposeActions, so the resource goes away when
 * the node is disposed. Prepare and Begin are the empty hooks that App4.SetScene calls in that
 * order. App and ScreenFit look up shared instances by type on each access.
 */
using System;
using System.Linq;
using Millipede.Core;
using TK421;

namespace App4.Core
{
	public class App4Node : AppNode
	{
		public const double FPS = 60;
		/// <summary>
		/// Ratio of game frames to animation frames, 60 / 30 = 2.
		/// </summary>
		public static double FPSAnimToFPS = 2;
		public const double FPSAnim = 30;
		
		public App4 App => IoC.Resolve<App4>();
		public ScreenFit ScreenFit => IoC.Resolve<ScreenFit>();
		
		public virtual void Prepare()
		{
		}

		public virtual void Begin()
		{
		}
		
		/// <summary>
		/// Returns the sound's duration from its play session, or 0 with a warning when the engine
		/// returns no session, such as for an unknown id.
		/// </summary>
		public double PlaySFX(string sfxID, float volume = 1f, float pan = 0f)
		{
			var session = audioEngine.Play(sfxID, volume, pan);
			if (session != null)
			{
				return session.GetDuration();
			}
			
			Logger.Warn("Activity#PlaySFX", $"Possible invalid audio Id: {sfxID}");
			return 0;
		}

		public double PlayRandomSFX(string[] sfxIDs, float volume = 1f, float pan = 0f)
		{
			// Picks one id by a random index over the whole array, then plays it through PlaySFX
			// with the same volume and pan.
			return PlaySFX(sfxIDs[MilliMath.RandomInt(sfxIDs.Length)], volume, pan);
		}

		public void RequireLibrary(string name, string prefix = "", bool binaryFormat = true, bool mipmaps = true)
		{
			// The id joins the name, the screen's asset suffix and a format ending, so each screen
			// variant and format is tracked as its own library.
			string id = name + graphicsEngine.Screen.DefaultAssetSuffix + (binaryFormat ? "_library.tk421" : "_library.json");
			
			if (graphicsEngine.LibraryManager.IsLibraryLoaded(id))
			{
				string loadedPrefix = graphicsEngine.LibraryManager.PrefixForLibrary(id);
				
				// A library loaded with no prefix is accepted as is. A different non-null prefix
				// throws, since templates are looked up by prefix, as in "title.TitleScene".
				if (loadedPrefix != null && !string.Equals(loadedPrefix, prefix))
				{
					throw new Exception($"Library is already loaded with a different prefix, \"{loadedPrefix}\".");
				}
			}
			else
			{
				graphicsEngine.LibraryManager.LoadLibrary(id, "assets/tk421", prefix, binaryFormat ? LibraryManager.LibraryFormat.Binary : LibraryManager.LibraryFormat.JSon, mipmaps);
				
				// The unload is queued only by the node that actually loaded the library. A later
				// node that finds it loaded leaves unloading to that first node.
				disposeActions.Add( () =>
				{
					graphicsEngine.LibraryManager.UnloadLibrary(id);
				});
			}
		}

		public void RequireAudio(string audioName, string group = null, AudioPlayMode mode = AudioPlayMode.Unique, int voiceCount = 1)
		{
			if (!audioEngine.IsLoaded(audioName))
			{
                System.Console.WriteLine("LoadAudio {0} {1}", audioName, voiceCount);
				var session = audioEngine.Load(audioName, group, false, mode, voiceCount);
				if (session == null)
				{
					// A null session only logs the resource name. The clear below is still queued.
					resourceLoader.LogResource(audioName, "audio");
				}
			}
			// Queued on every call, including when the audio was already loaded, so disposing this
			// node clears the sound either way.
			disposeActions.Add(() =>
			{
				audioEngine.ClearSound(audioName);
			});
		}
		
		public void RequireAudio(string[] audioNames, string group = null)
		{
			foreach (var audioName in audioNames)
			{
                RequireAudio(audioName, group, AudioPlayMode.Unique, 1);
			}
		}
		
		public void RequireSFX(string[] sfxNames, int voiceCount = 1)
		{
			foreach (var sfxName in sfxNames)
			{
                // A single-voice effect gets a group named after itself, while effects with
                // several voices share no group.
                RequireAudio(sfxName, voiceCount > 1 ? null : sfxName, AudioPlayMode.Unique, voiceCount);
			}
		}
		
		public void RequireSFXPrefix(string prefix, int voiceCount = 1)
		{
			// Matches every known audio resource whose name starts with the prefix, ignoring case.
			var names = resourceLoader.AudioResourceNames.Where(x => x.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase)).ToList();
			RequireSFX(names.ToArray(), voiceCount);
		}
		
		public void RequireMusic(string musicName)
		{
			RequireAudio(musicName, "music", AudioPlayMode.GlobalFocus);
		}
		
		int SecondsToFrames(float seconds)
		{
			// Truncates toward zero, e.g. 0.5 s gives 30 frames and 0.99 s gives 59.
			return (int)(seconds * FPS);
		}
	}
}
