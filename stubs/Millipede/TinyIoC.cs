// Stand-in for TinyIoC: a small container with the registrations and look-ups the game makes.
using System;
using System.Collections.Generic;

namespace TinyIoC
{
	public class TinyIoCContainer
	{
		public static TinyIoCContainer Current { get; } = new TinyIoCContainer();

		readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();

		public void Register<T>(T instance)
		{
			lock (factories)
				factories[typeof(T)] = () => instance;
		}

		/// <summary>Registers TImpl as the lazily made single instance for TInterface.</summary>
		public void Register<TInterface, TImpl>() where TImpl : TInterface, new()
		{
			var made = new Lazy<object>(() => new TImpl());
			lock (factories)
				factories[typeof(TInterface)] = () => made.Value;
		}

		public T Resolve<T>()
		{
			Func<object> factory;
			lock (factories)
				if (!factories.TryGetValue(typeof(T), out factory))
					throw new InvalidOperationException("Nothing registered for " + typeof(T));
			return (T)factory();
		}
	}
}
