using UnityEngine;
using Client;

/// <summary>
/// The highest stage reached over the user's characters, a guardian box made once and then
/// re-initialised for another guardian, and a closer pushed from a window's transform.
/// </summary>
public partial class GHGlobal : MonoBehaviour {
	/// <summary>
	/// The largest GetEnterableStageNumber over every character class of the user.
	/// </summary>
	public int CharactersMaxClearStage {
		get {
			int maxStage = 0;
			foreach (ClassAttribute classAttribute in classAttributeMap.Values) {
				if (classAttribute == null) {
					continue;
				}
				int stage = classAttribute.GetEnterableStageNumber();
				if (stage > maxStage) {
					maxStage = stage;
				}
			}
			return maxStage;
		}
	}

	/// <summary>
	/// Shows guardianInfo in guardianBox, which is made under parent the first time (box is null)
	/// and reused after that; it is shown at the given scale. isMark shows the level mark.
	/// </summary>
	public static void CreateOrInitGuardianBoxGeneral(Transform parent, GuardianInfo guardianInfo, ref GuardianBox_General guardianBox, float scale, bool isMark) {
		if (guardianBox == null) {
			guardianBox = BoxFctoryManager.instance.CreateGuardianBox_General(new Boxinterface.BoxBasicInfo(0), parent);
		}
		guardianBox.gameObject.SetActive(true);
		guardianBox.transform.localScale = Vector3.one * scale;
		guardianBox.init(guardianInfo, MyGuardianList.SortType.None, isMark, new Boxinterface.BoxBasicInfo(0), GuardianBox_General.BoxGroupType.eStarGroup, 0f);
	}

	/// <summary>
	/// Pushes a closer for tr's object: a back action runs closeFn.
	/// </summary>
	static internal void PushUiCloserStack(Transform tr, ReturnVoidFn closeFn) {
		UICloser uiCloser = new UICloser(tr.gameObject.GetInstanceID());
		uiCloser.tr = tr;
		uiCloser.closeFn = closeFn;
		PushUiCloserStack(uiCloser);
	}
}
