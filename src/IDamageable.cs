/// <summary>
/// Lets a spawner set a skill's damage values without knowing its concrete type.
/// </summary>
public interface IDamageable
{
	void SetMonsterDamage(float damage);

	void SetPlayerDamage(float damage);
}
