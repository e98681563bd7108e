using System;
using System.Collections;
using OBTAVEL.SceneManagement;

namespace OBTAVEL
{
	/// <summary>
	/// Base of a resource loaded over frames: now, with the next scene switch or while the first scene runs
	/// </summary>
	public abstract class LoadableObject : ILoadable, IDisposable
	{
		/// <summary> What is loaded: a URL or a local path </summary>
		public string identifier;
		/// <summary> Size announced by the source, 0 while unknown </summary>
		public long content_length;

		/// <summary> Set when the load has ended or was aborted </summary>
		public bool isDone { get; protected set; }
		/// <summary> Set once the load has started, so it starts only once </summary>
		public bool loadPrepared { get; protected set; }

		protected LoadableObject(string identifier)
		{
			this.identifier = identifier;
		}

		public virtual float progress
		{
			get { return isDone ? 1f : 0f; }
		}

		/// <summary> The loading itself, run as a coroutine </summary>
		protected abstract IEnumerator GetInstruction();

		/// <summary> Starts loading now </summary>
		public void LoadAsync()
		{
			if (loadPrepared || isDone)
				return;
			loadPrepared = true;
			CoroutineHandler.Start(Loading());
		}

		IEnumerator Loading()
		{
			yield return GetInstruction();
			isDone = true;
		}

		/// <summary> Loads with the next scene switch, which waits for it </summary>
		public void LoadForNextScene()
		{
			SceneLoaderBase.AddLoadable(this);
		}

		/// <summary> Loads now, while the first scene runs; the next scene switch waits for it </summary>
		public void LoadOnZeroScene()
		{
			LoadAsync();
			SceneLoaderBase.AddLoadable(this);
		}

		/// <summary> True for a URL with a scheme (http://, file://), false for a local path </summary>
		public bool IsValidURL()
		{
			return identifier.Contains("://");
		}

		/// <summary> Aborts the load: it counts as done and its coroutine stops at its next check </summary>
		public virtual void Dispose()
		{
			isDone = true;
		}
	}
}
