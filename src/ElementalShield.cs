/*
 * Elemental shield on a unit. OnDamage scales incoming damage by the element matchup, subtracts it
 * from shieldHP and updates the HP bar. At zero it ends the owner's ElementShield buff.
 * GethpBarMesh must be called first, since it supplies the bar and records the max HP used for the
 * bar ratio.
 */
using UnityEngine;

public class ElementalShield : MonoBehaviour
{
	public bool isAlly = false;
	public Attackable ownerUnit = null;

    public Attackable.MonsterElement shieldElement;
    public float shieldHP = 10.0f;

    float shieldMaxHP = 0.0f;
    UIFilledSprite hpBarMesh;

    public void GethpBarMesh(UIFilledSprite _mesh)
    {
        shieldMaxHP = shieldHP;

        hpBarMesh = _mesh;
    }

    public float OnDamage(float _damage, Attackable.MonsterElement _attackElement)
    {
        // The defaults of double and half damage apply outside dungeon modes or when there is no
        // GHStage instance; dungeon modes use that dungeon's element values.
        float enhance = 2.0f;
        float decrease = 0.5f;

        if (StagePropertie.GameMode == GHGlobal.GameMode.Adventure || StagePropertie.GameMode == GHGlobal.GameMode.StageRaid 
            || StagePropertie.GameMode == GHGlobal.GameMode.StageRaidBoss || StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon)
        {
            if(GHStage.instance != null)
            {
                enhance = GHStage.instance.dungeonAttribute.ElementAddDMG;
                decrease = GHStage.instance.dungeonAttribute.ElementDecreDMG;
            }
        }        

        float buff = 1.0f;
        Attackable.MonsterElement attackEle = _attackElement;
        float realDamage = _damage;

		// Fire, Water and Nature form a cycle, each strong against one element and weak against
		// another; Darkness and Light only boost against each other, and None stays at 1. E.g.
		// with the defaults, 40 Fire damage on a Nature shield becomes 80.
		switch (attackEle) {
		case Attackable.MonsterElement.None:
			break;
		
		case Attackable.MonsterElement.Fire:
			if (shieldElement == Attackable.MonsterElement.Nature) {
				buff = enhance;
			} else if (shieldElement == Attackable.MonsterElement.Water) {
				buff = decrease;
			}
			break;
		
		case Attackable.MonsterElement.Water:
			if (shieldElement == Attackable.MonsterElement.Fire) {
				buff = enhance;
			} else if (shieldElement == Attackable.MonsterElement.Nature) {
				buff = decrease;
			}
			break;
		
		case Attackable.MonsterElement.Nature:
			if (shieldElement == Attackable.MonsterElement.Water) {
				buff = enhance;
			} else if (shieldElement == Attackable.MonsterElement.Fire) {
				buff = decrease;
			}
			break;
		
		case Attackable.MonsterElement.Darkness:
			if (shieldElement == Attackable.MonsterElement.Light) {
				buff = enhance;
			}
			break;
		
		case Attackable.MonsterElement.Light:
			if (shieldElement == Attackable.MonsterElement.Darkness) {
				buff = enhance;
			}
			break;
		}

        realDamage *= buff;
        DecreaseShieldHP(realDamage);

        return realDamage;
    }

    public void DecreaseShieldHP(float _realDamage)
    {
        shieldHP -= _realDamage;
        if (shieldHP <= 0.0f) { shieldHP = 0.0f; }

        float hpRatio = 0.0f;
        // The ratio stays 0 when the shield is empty or no max was recorded, which avoids dividing
        // by zero.
        if (shieldHP != 0 && shieldMaxHP != 0)
        {
            hpRatio = shieldHP / shieldMaxHP;
        }

        hpBarMesh.fillAmount = hpRatio;

        if (shieldHP <= 0.0f) { ShieldDestroy(); }
    }

    public void ShieldDestroy()
    {
        ownerUnit.EndFsmBuff(MonsterFSM.FsmState.ElementShield);
    }
}
