/*
 * Shows a raid boss's skill or story text in a popup with two tabs, placed by the singleton base
 * using the attribute class. Init must run before either tab method: it stores the boss, activates
 * the popup, finds the child widgets and opens the skill tab. While active, the popup sits on the
 * shared UI closer stack under its instance ID.
 */
using UnityEngine;

public class RaidBossSkillNStoryAttribute : GHSingletonAttribute
{
	public override string OrigianlPath
	{
		get
		{
			return "MenuUI/MenuConfirmUI/Camera/Panel/MiddleAnchor";
		}
	}

	public override string PrefabName
	{
		get { return "RaidBossSkillNStory"; }
	}

	public override MessageVector3 LocalPosition { get { return new Vector3(-0.0001363754f, 0, -1442.635f); } }
}

public class RaidBossSkillNStory : GHSingleton<RaidBossSkillNStory, RaidBossSkillNStoryAttribute>
{
	UILabel textLabel;


	MaterialConfig TabSkillText;
	UISprite TabSkillBg;
	MaterialConfig TabStoryText;
	UISprite TabStoryBg;

	GlobalData.RaidBossAttribute selectedRaidBoss;

	void OnEnable()
	{
		GHGlobal.UIScaleTween(gameObject);

		// The entry is keyed by instance ID so OnDisable can remove it; closing calls
		// MessageClose, which disables the object and so triggers that removal.
		var closer = new GHGlobal.UICloser(gameObject.GetInstanceID());
		closer.closeFn = MessageClose;
		closer.tr = transform;
		GHGlobal.PushUiCloserStack(closer);
	}

	public void Init(GlobalData.RaidBossAttribute selectedRaidBoss)
	{
		this.selectedRaidBoss = selectedRaidBoss;
		// Activation comes before the child lookups and runs OnEnable if the popup was inactive.
		gameObject.SetActive(true);

		textLabel = transform.FindChild("TextLabel").GetComponent<UILabel>();

		TabSkillText = transform.FindChild("TabSkill/Text").GetComponent<MaterialConfig>();
		TabSkillBg = transform.FindChild("TabSkill/Background").GetComponent<UISprite>();
		TabStoryText = transform.FindChild("TabStory/Text").GetComponent<MaterialConfig>();
		TabStoryBg = transform.FindChild("TabStory/Background").GetComponent<UISprite>();

		MessageShowSkill();

		StagePropertie.RegisteUnload(this, false);
	}

	void MessageShowSkill()
	{
		if (GHGlobal.ShowDebugLog)
			Debug.Log("MessageShowSkill");

		// The key is the boss Id followed by "skill", so Id 1001 gives "1001skill"; the story tab
		// builds its key with "story" the same way.
		textLabel.text = GetLoc.Get(selectedRaidBoss.Id + "skill");
		
		TabSkillText.ChangeFontColor(UIColor.Yellow);
		TabSkillBg.spriteName = "BtnTabAActive";
		TabStoryText.ChangeFontColor(UIColor.DeactiveTabText);
		TabStoryBg.spriteName = "BtnTabADeactive";
	}

	void MessageShowStory()
	{
		if (GHGlobal.ShowDebugLog)
			Debug.Log("MessageShowStory");
		
		textLabel.text = GetLoc.Get(selectedRaidBoss.Id + "story");
		TabSkillText.ChangeFontColor(UIColor.DeactiveTabText);
		TabSkillBg.spriteName = "BtnTabADeactive";
		TabStoryText.ChangeFontColor(UIColor.Yellow);
		TabStoryBg.spriteName = "BtnTabAActive";
	}

	void OnDisable()
	{
		GHGlobal.RemoveUiCloseStack(gameObject.GetInstanceID());
	}


	void MessageClose()
	{
		gameObject.SetActive(false);
	}
}
