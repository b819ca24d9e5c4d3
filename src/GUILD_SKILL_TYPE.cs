/// <summary>
/// Guild skill as the server numbers it: guardian or hunter HP or attack.
/// </summary>
public enum GUILD_SKILL_TYPE
{
	GUILD_SKILL_TYPE_G_HP,
	GUILD_SKILL_TYPE_G_ATK,
	GUILD_SKILL_TYPE_H_HP,
	GUILD_SKILL_TYPE_H_ATK,
}
