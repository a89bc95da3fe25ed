// Stand-in for the promise library the scripts use (namespace Promises), written for this project.
using System;

namespace Promises
{
	public class Promise
	{
		public bool IsResolved { get; internal set; }
	}

	public class Promise<T> : Promise
	{
		T value;
		Action<T> callbacks;

		public void Done(Action<T> callback)
		{
			if (IsResolved) callback(value);
			else callbacks += callback;
		}

		internal void Resolve(T result)
		{
			value = result;
			IsResolved = true;
			callbacks?.Invoke(result);
		}
	}

	public class Deferred
	{
		readonly Promise promise = new Promise();
		public void Resolve() => promise.IsResolved = true;
		public Promise Promise() => promise;
	}

	public class Deferred<T>
	{
		readonly Promise<T> promise = new Promise<T>();
		public void Resolve(T value) => promise.Resolve(value);
		public Promise<T> Promise() => promise;
	}
}
