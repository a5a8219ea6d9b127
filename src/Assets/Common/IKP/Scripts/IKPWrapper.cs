/*
 * Scene component that pushes its inspector game ID and debug flag into the shared IKP core at
 * Awake. In debug mode, pressing Q, or each frame two fingers touch, makes kid 1 active and posts
 * a one-point test achievement.
 */
using UnityEngine;
using System.Collections;

namespace Assets.Common.IKP.Scripts 
{
	public class IKPWrapper : MonoBehaviour {
		public int gameId = -1;
		public bool debug;

		void Awake () {
			IKP.Instance.SetGameId (gameId);
			IKP.Instance.SetDebug (debug);
		}

		/// <summary>
		/// Not started in this class; when run, it sets fixed credentials, waits for the children
		/// request and makes the first child active.
		/// </summary>
		IEnumerator TestCoroutine()
		{
			string login = "test@test.test";
			string password = "testtest";
			var ikpCore = IKP.Instance;
			ikpCore.SetLoginPassword (login, password);
			var task = ikpCore.RequestChildren ();
			while (!task.isDone) {
				yield return null;
			}
			if (task.error != null) {
				Debug.LogError (task.error);
				yield break;
			}
			var childInfos = task.result;
			if (childInfos != null && childInfos.Length > 0) {
				ikpCore.SetActiveKidId (childInfos [0].id);
			} else {
				Debug.LogError ("Kids not found");
			}
		}

		public void Update() {
			if (debug && (Input.GetKeyDown(KeyCode.Q) || Input.touchCount == 2)) {
				IKP.Instance.SetActiveKidId(1);
				IKP.PostAchievements("ping", 1);
			} 
		}
	}
}
