using Assets.Integrate.OurApps.Scripts;
using UnityEngine;
using Xunit;

namespace Puzzle.Tests
{
	/// <summary>Job O2: the our-apps switch panel.</summary>
	public class OurAppsTests : EngineTest
	{
		[Fact]
		public void SwitchSlidesTheContentOutAndBack()
		{
			Engine.BeginScene();
			var go = new GameObject("OurAppsSwitch");
			var content = new GameObject("content");
			content.transform.parent = go.transform;
			go.AddComponent<OurAppsSwitch>().content = content.transform;
			Engine.EndScene();
			Assert.Equal(new Vector3(0, 170, 0), content.transform.localPosition);

			go.SendMessage("Switch");
			Engine.Step(0.1f);
			Assert.Equal(new Vector3(0, 0, 0), content.transform.localPosition);
			go.SendMessage("Switch"); // dropped while moving
			Engine.Step(0.15f);
			Assert.Equal(new Vector3(0, -170, 0), content.transform.localPosition);
			Engine.Step(0.1f);
			go.SendMessage("Switch");
			Engine.Step(0.3f);
			Assert.Equal(new Vector3(0, 170, 0), content.transform.localPosition);
		}
	}
}
