using System;
using Android.OS;
using Android.Util;

namespace App4Services
{
	class WakefulThreadConventional : Android.OS.HandlerThread
	{
		/// <summary>
		/// Wake lock handed in by the caller; this class never acquires it and only releases it
		/// when the thread finishes.
		/// </summary>
		Android.OS.PowerManager.WakeLock vLock;

		public WakefulThreadConventional(Android.OS.PowerManager.WakeLock wkLock, string name) : base(name)
		{
			vLock = wkLock;
		}

		protected virtual void OnPreExecute()
		{
		}

		protected virtual void OnPostExecute()
		{
			//Called on a background thread
			if (vLock.IsHeld)
			{
				vLock.Release();
			}

			// Checked again after Release because a reference-counted lock acquired several times
			// stays held, so OnUnlocked runs only once the lock is actually free.
			if (!vLock.IsHeld)
			{
				OnUnlocked();
			}
		}

		protected virtual void OnUnlocked()
		{
			//Called on a background thread
		}

		protected override void OnLooperPrepared()
		{
			base.OnLooperPrepared();
			try
			{
				OnPreExecute();
			}
			catch (AndroidRuntimeException e)
			{
				Log.Error("WakeFulThread", "Exception in OnLoopPrepared");
				OnPostExecute();
				throw e;
			}
		}

		public override void Run()
		{
			try
			{
				// Blocks while the looper runs until it quits; the finally releases the lock even
				// if the loop throws.
				base.Run();
			}
			finally
			{
				OnPostExecute();
			}
		}

	}

}
