/*
 * Static entry point that finds an existing IKPCore or creates one on a hidden, scene-surviving
 * object, then forwards calls to it. Unity's overloaded null check makes a destroyed core count as
 * missing, so it is replaced.
 */
using UnityEngine;

namespace Assets.Common.IKP.Scripts 
{
	public class IKP {
		private static IKPCore core;

		private static void Check(){
			if (! core) {
				core = Object.FindObjectOfType<IKPCore>();
				if (!core)
				{
					var go = new GameObject("IKPCore");
					go.hideFlags = HideFlags.HideInHierarchy;
					Object.DontDestroyOnLoad(go);

					core = go.AddComponent<IKPCore>();
				}
			}
		}

		public static IKPCore Instance {
			get{ 
				Check ();

				return core;
			}
		}

		public static void PostAchievements(string eventName, int points)
		{
			Instance.PostAchievements (eventName, points);
		}
	}
}
