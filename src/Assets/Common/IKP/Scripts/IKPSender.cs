/*
 * Base component that sends HTTP requests built from header tables and keeps a queue of POSTs that
 * must eventually go out. Queued posts are loaded from a text file in Awake, written back on pause
 * and on destroy, and sent one at a time by a coroutine that starts on enable or when the queue
 * goes from empty to one item. A post that succeeds or fails with code 401 is removed; any other
 * failure waits ten seconds and resends the same post. Subclasses use Get and WaitRequest to get
 * callbacks or task objects for one-off requests.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using HTTP;
using UnityEngine;

namespace Assets.Common.IKP.Scripts
{
	public class IKPSender : MonoBehaviour
	{
		#region Settings
		private bool debug = false;
		/// <summary>
		/// Cap on queued posts; once exceeded, the oldest entries are dropped.
		/// </summary>
		private int maxQueueSize = 100;
		#endregion

		#region Post Queue
		private Queue<PostData> postQueue = new Queue<PostData> ();
		/// <summary>
		/// True while PostQueueCoroutine runs, so StartPostCoroutine does not start a second
		/// sender.
		/// </summary>
		private bool queueIsWork = false;
		#endregion

		#region MonoBehavior
		protected virtual void Awake ()
		{
			PullPostQueueFromDisk ();
		}

		protected virtual void OnApplicationPause (bool paused)
		{
			if (paused) {
				PushPostQueueToDisk ();
			}
		}

		protected virtual void OnDestroy ()
		{
			PushPostQueueToDisk ();
		}

		protected virtual void OnEnable ()
		{
			StartPostCoroutine ();
		}

		protected virtual void OnDisable ()
		{
			queueIsWork = false;
		}
		#endregion

		#region Settings
		public void SetDebug (bool value)
		{
			this.debug = value;
		}
		#endregion

		#region WaitRequest
		/// <summary>
		/// Polls the request each frame; a failure's message becomes the task error, and isDone is
		/// set before the callback, which then fills in the result in the same frame.
		/// </summary>
		private IEnumerator WaitRequestCoroutine<T>(Request request, Action<Request, IKPMutableTask<T>> callback, IKPMutableTask<T> ikpMutableTask)
		{
			while (!request.isDone) {
				yield return null;
			}

			if (request.exception != null) {
				ikpMutableTask.SetError (request.exception.Message);
			}

			ikpMutableTask.SetIsDone (true);

			if (callback != null) {
				callback (request, ikpMutableTask);
			}
		}

		protected void WaitRequest (Request request, Action<Request> callback)
		{
			StartCoroutine (WaitRequestCoroutine (request, callback));
		}

		private IEnumerator WaitRequestCoroutine(Request request, Action<Request> callback)
		{
			while (!request.isDone) {
				yield return null;
			}

			if (callback != null) {
				callback (request);
			}
		}

		/// <summary>
		/// Returns the task at once; the coroutine completes it when the request finishes.
		/// </summary>
		protected IKPTask<T> WaitRequest<T> (Request request, Action<Request, IKPMutableTask<T>> callback)
		{
			IKPMutableTask<T> result = new IKPMutableTask<T> ();
			StartCoroutine (WaitRequestCoroutine (request, callback, result));
			return result;
		}
		#endregion

		#region GuaranteedWaitRequest
		private void AddInPostQueue (PostData postData)
		{
			postQueue.Enqueue (postData);
			// A count of 1 means the queue was empty, so sending starts; otherwise the head is
			// dropped until at most maxQueueSize remain, e.g. adding a 101st post drops the oldest
			// one.
			if (postQueue.Count == 1) {
				StartPostCoroutine ();
			} else {
				while (postQueue.Count > maxQueueSize) {
					postQueue.Dequeue ();
				}
			}
		}

		private void StartPostCoroutine ()
		{
			if (!queueIsWork) {
				StartCoroutine (PostQueueCoroutine ());
			}
		}

		public void PostGuaranteed (string url, Hashtable headers)
		{
			AddInPostQueue (new PostData () {
				url = url,
				headers = headers,
			});
		}

		private string ToString (string url, Hashtable headers)
		{
			StringBuilder sb = new StringBuilder ();
			sb.Append ("url: ").Append (url).Append ("\n");
			foreach (DictionaryEntry header in headers) {
				// The Authorization value is masked so debug logs do not print credentials.
				object value = "Authorization".Equals (header.Key) ? "***" : header.Value;
				sb.Append (header.Key).Append ("=").Append (value).Append ("\n");
			}
			return sb.ToString ();
		}
		#endregion

		#region RawWaitRequest
		public Request Get (string url, Hashtable headers)
		{
			return Request ("GET", url, headers);
		}

		/// <summary>
		/// In debug mode a watcher is attached before sending so the response is logged when it
		/// arrives; headers must be non-null because they are iterated directly.
		/// </summary>
		private Request Request (string method, string url, Hashtable headers)
		{
			if (debug) {
				Debug.Log (method + " " + ToString (url, headers));
			}
			var request = new Request (method, url);
			foreach (DictionaryEntry header in headers) {
				request.headers.Add (header.Key.ToString(), header.Value.ToString());
			}
			if (debug) {
				WaitRequest (request, DebugCallback);
			}
			request.Send ();
			return request;
		}

		private Request Post (PostData postData)
		{
			return Request ("POST", postData.url, postData.headers);
		}
		#endregion

		#region Debug
		private void DebugCallback (Request request)
		{
			StringBuilder sb = new StringBuilder ();
			sb.Append ("Receive: ").Append ("\n");
			sb.Append ("url: ").Append (request.uri).Append ("\n");
			Response response = request.response;
			if (request.exception == null) {
				if (response != null) {
					// Decoding the body as text may throw, in which case the raw bytes are logged
					// as a comma-separated list.
					try {
						var text = response.Text;
						sb.Append ("text: ").Append (text);
					} catch (Exception) {
						sb.Append ("bytes: ");
						if (response.Bytes == null) {
							sb.Append ("[]");
						} else {
							sb.Append (string.Join (",", response.Bytes.Select((b) => {return b.ToString();}).ToArray ()));
						}
					}
				}
			} else {
				sb.Append ("error: ").Append (request.exception);
			}
			Debug.Log (sb.ToString ());
		}
		#endregion

		#region PlayerPrefs
		/// <summary>
		/// Writes one line "+url" per post followed by one "key=value" line per header with a
		/// non-null value, e.g. "+u" then "k=v"; write errors are logged, not thrown.
		/// </summary>
		private void PushPostQueueToDisk()
		{
			StringBuilder sb = new StringBuilder ();
			foreach (PostData unit in postQueue) {
				sb.Append ("+").Append(unit.url).Append ("\n");
				foreach (DictionaryEntry header in unit.headers) {
					var key = header.Key;
					var value = header.Value;
					if(value != null)
					{
						sb.Append (key).Append ("=").Append (value).Append ("\n");
					}
				}
			}

			try
			{
				string path = GetStorePath ();
				string directory = Path.GetDirectoryName(path);

				if(!string.IsNullOrEmpty(directory))
				{
					Directory.CreateDirectory(directory);
				}
				File.WriteAllText(path, sb.ToString (), Encoding.UTF8);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// Reads the format written by PushPostQueueToDisk: a line starting with "+" begins a new
		/// post, and other lines split at the first "=", so values may contain "=" but keys may
		/// not; lines without "=" are skipped.
		/// </summary>
		private void PullPostQueueFromDisk ()
		{
			var path = GetStorePath ();
			if (File.Exists (path)) {
				List<PostData> queue = new List<PostData> ();
				try{
					string text = File.ReadAllText (path, Encoding.UTF8);
					var reader = new StringReader (text);
					string readline;
					PostData data = new PostData();
					while((readline = reader.ReadLine ())!=null) {
						if (readline.StartsWith ("+")) {
							data = new PostData ();
							queue.Add (data);
							data.url = readline.Substring (1);
							data.headers = new Hashtable ();
						} else {
							string key;
							string value;
							if (ReadKeyValue (readline, out key, out value)) {
								data.headers.Add (key, value);
							}
						}
					}
				}catch(Exception e){
					Debug.LogException (e);
				}
				// Posts parsed before any read error are still queued, through AddInPostQueue, so
				// the first one starts sending and the size cap applies.
				queue.ForEach ((postData) => {
					AddInPostQueue (postData);
				});
			}
		}

		private bool ReadKeyValue (string readline, out string key, out string value)
		{
			var index = readline.IndexOf ('=');
			if (index >= 0) {
				key = readline.Substring (0, index);
				value = readline.Substring (index + 1);
				return true;
			} else {
				key = null;
				value = null;
				return false;
			}
		}
		#endregion

		#region Post
		/// <summary>
		/// Peeks instead of dequeuing so a failed post stays at the head and is resent.
		/// </summary>
		private IEnumerator PostQueueCoroutine ()
		{
			// StartCoroutine runs this up to the first yield immediately, so the flag is already
			// set if StartPostCoroutine is called again in the same frame.
			queueIsWork = true;
			while (postQueue.Count > 0) {
				var postData = postQueue.Peek ();
				Request request = Post (postData);

				while (!request.isDone) {
					yield return null;
				}

				// A full queue may have trimmed this post already; then the head is another, unsent one.
				if (request.exception == null) {
					if (postQueue.Peek () == postData) postQueue.Dequeue();
				} else {
					// Only 401 drops the post; any other code, including -1 for a message without
					// a leading number, waits ten seconds and resends.
					int errCode = GetErrorCode (request.exception);
					if (errCode == 401) {
						if (postQueue.Peek () == postData) postQueue.Dequeue ();
						if (debug) {
							Debug.Log ("drop. Error = " + request.exception);
						}
					} else {
						if (debug) {
							Debug.Log ("wait. Error = " + request.exception);
						}
						yield return new WaitForSeconds (10);
					}
				}
			}
			queueIsWork = false;
		}

		/// <summary>
		/// Takes the first space-separated word of the message as the code, e.g. "401 Unauthorized"
		/// gives 401; a non-numeric first word gives -1.
		/// </summary>
		private int GetErrorCode (Exception error)
		{
			string[] split = error.Message.Split (new char[] { ' ' });
			int res;
			if (int.TryParse (split [0], out res)) {
				return res;
			}
			return -1;
		}
		#endregion

		/// <summary>
		/// Joins persistentDataPath and the file name with exactly one slash; an empty base path
		/// leaves just the file name.
		/// </summary>
		private string GetStorePath ()
		{
			StringBuilder sb = new StringBuilder ();
			var basePath = Application.persistentDataPath;
			if (!string.IsNullOrEmpty (basePath)) {
				sb.Append (basePath);
				if (!basePath.EndsWith ("/")) {
					sb.Append ("/");
				}
			}
			sb.Append ("ikp_push_queue.txt");
			return sb.ToString ();
		}

		#region PostData
		private class PostData
		{
			public string url;
			public Hashtable headers;
		}
		#endregion
	}
}
