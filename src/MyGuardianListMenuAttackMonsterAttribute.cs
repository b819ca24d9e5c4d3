/// <summary>
/// Supplies the base attribute with the prefab name "MyGuardianListMenuAttackMonster" and a path
/// taken from MenuAttackMonsterPopUpUIPanel, through read-only overrides.
/// </summary>
public class MyGuardianListMenuAttackMonsterAttribute : GHSingletonAttribute
{
	public MyGuardianListMenuAttackMonsterAttribute ()
	{

	}

	override public string OrigianlPath {
		get { return MenuAttackMonsterPopUpUIPanel; }
	}
	
	override public string PrefabName {
		get { return "MyGuardianListMenuAttackMonster"; }
	}
}
