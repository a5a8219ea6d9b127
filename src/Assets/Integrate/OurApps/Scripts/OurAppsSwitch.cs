/*
 * Slides the content transform between two local positions over 0.2 seconds, and Switch toggles
 * between them. Awake places content at positionShow and marks it hidden. Hide moves it back to
 * positionShow and Show moves it to positionHide. While a slide is running, the inTransition flag
 * makes both calls do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Integrate.OurApps.Scripts
{
	public class OurAppsSwitch : MonoBehaviour
	{
		public Transform content;
		private bool hidden;
		private bool inTransition;
		private Vector2 positionHide = new Vector2(0, -170);
		private Vector2 positionShow = new Vector2(0, 170);

		private void Awake()
		{
			content.transform.localPosition = positionShow;
			hidden = true;
			inTransition = false;
		}

		private void Switch()
		{
			if (hidden)
			{
				Show();
			}
			else
			{
				Hide();
			}
		}

		private void Hide()
		{
			if (inTransition)
			{
				return;
			}

			MoveTo(positionShow);
			hidden = true;
		}

		private void Show()
		{
			if (inTransition)
			{
				return;
			}

			MoveTo(positionHide);
			hidden = false;
		}

		private void MoveTo(Vector3 position)
		{
			StartCoroutine(MoveToCoroutine(content, position));
		}

		private IEnumerator MoveToCoroutine(Transform t, Vector3 to)
		{
			inTransition = true;
			float time = 0.2F;


			float timeleft = 0;

			Vector3 moveFrom = t.localPosition;
			Vector3 diffMove = to - moveFrom;

			// Clamping timeleft to time makes the last frame land exactly on the target: with 0.05
			// s frames the position is set at fractions 0.25, 0.5, 0.75 and 1 of the way.
			while (timeleft < time)
			{
				timeleft += Time.deltaTime;
				if (timeleft > time)
				{
					timeleft = time;
				}

				float scale = timeleft/time;
				t.localPosition = moveFrom + diffMove*scale;

				yield return null;
			}

			inTransition = false;
		}
	}
}
