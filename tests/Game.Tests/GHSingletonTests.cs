using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The first read of a window's instance creates it from its prefab under the anchor its
	// attribute names, at the attribute's position, hidden (reading a window does not open it);
	// later reads give the same window.
	public class GHSingletonTests
	{
		[Fact]
		public void Instance_CreatesTheWindowOnceUnderItsAnchor()
		{
			Engine.SettingsPath = Directory.CreateTempSubdirectory("game-tests").FullName;
			Engine.AssetsPath = Directory.CreateTempSubdirectory("game-assets").FullName;
			var root = new GameObject("MenuUI");
			Transform anchor = root.transform;
			foreach (string name in "MenuConfirmUI/Camera/Panel/MiddleAnchor".Split('/'))
			{
				var child = new GameObject(name);
				child.transform.parent = anchor;
				anchor = child.transform;
			}

			Assert.False(QuestionSkillPopup.IsInitInstance);
			QuestionSkillPopup first = QuestionSkillPopup.instance;
			Assert.True(QuestionSkillPopup.IsInitInstance);
			Assert.Same(anchor, first.transform.parent);
			Assert.Equal(new Vector3(0.5926311f, -0.5926311f, 0f), first.transform.localPosition);
			Assert.False(first.gameObject.activeSelf);
			Assert.Same(first, QuestionSkillPopup.instance);

			Object.DestroyImmediate(root);
			Assert.False(QuestionSkillPopup.IsInitInstance);
		}
	}
}
