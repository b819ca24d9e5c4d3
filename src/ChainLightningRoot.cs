/*
 * Owns one chain lightning cast. Awake clears the combo target list and spawns the first link at
 * the player, and each later link is created through CreateLightning by the link before it. Links
 * are parented here and share this object's chainlightningCount and chainAttackable list, and the
 * whole cast is destroyed after six seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChainLightningRoot : MonoBehaviour
{

    public GameObject chainLightningEffectPrefab;
    public GameObject chainLightningComboPoolPrefab;

    public int chainlightningCount = 0;
    public bool usingLightning = false;
    
    /// <summary>
    /// Called from the OnDestroy of the last started link; resets the hit list and count.
    /// </summary>
    public void DestroyLightningOri()
    {
        chainAttackable.Clear();
		chainlightningCount = 0;


        usingLightning = false;
    }
    
    /// <summary>
    /// Enemies already struck in this cast; FindNearestEnemy skips them so no enemy is hit twice.
    /// </summary>
    public List<Attackable> chainAttackable = new List<Attackable>();
    
    // Use this for initialization
    void Awake()
    {
        ChainLightningCombo.chainAttackableComboList.Clear();


        // The first link gets no projectile data, so its DamageableProjectile keeps the prefab's
        // values.
        CreateLightning(chainLightningEffectPrefab, Player.SelectPlayer.transform, Quaternion.identity, null);
        Destroy(gameObject, 6f);
    }


    public void CreateLightning(GameObject _obj, Transform _transform, Quaternion _rot, DamageableProjectile _projectileinfo)
    {
        try
        {
            GameObject obj = (GameObject)TG.Instantiate(_obj, _transform.position, _rot);
            // Zero scale hides the link until its first Update sets the line scale.
            obj.transform.localScale = Vector3.zero;
            // Parenting makes the link go away with this root.
            obj.transform.parent = this.transform;
            StartCoroutine( CreateLightningCo( obj,_obj,_transform,_rot,_projectileinfo));
        }
        catch (System.Exception e)
        {
            Debug.LogError(string.Format("L 47 , {0}", e.Message));
        }
    }

    /// <summary>
    /// Waits a frame after instantiation, copies the source projectile's damage settings, then
    /// wires the link to this root and calls Init. The end transform passed here becomes the new
    /// link's start. The coroutine runs on this root, so it stops if the root is destroyed first.
    /// </summary>
    System.Collections.IEnumerator CreateLightningCo(GameObject obj, GameObject _obj , Transform _transform , Quaternion _rot,DamageableProjectile _projectileinfo)
    {
        yield return null;

        if (_projectileinfo != null)
        {
            DamageableProjectile dest = obj.GetComponent<DamageableProjectile>();
            dest.beginDamageTime = _projectileinfo.beginDamageTime;
            dest.damageRange = _projectileinfo.damageRange;
            dest.targetMoveBack = _projectileinfo.targetMoveBack;
            dest.attackType = _projectileinfo.attackType;
            dest.damageOption = _projectileinfo.damageOption;
            dest.stunTime = _projectileinfo.stunTime;
            dest.stunRecoveryTime = _projectileinfo.stunRecoveryTime;
            dest.damage = _projectileinfo.damage;
            dest.isAlly = _projectileinfo.isAlly;
            dest.realDamageRatio = _projectileinfo.realDamageRatio;
            dest.makePlayer = _projectileinfo.makePlayer;
            dest.skill = _projectileinfo.skill;
            dest.currentUseAttack = _projectileinfo.currentUseAttack;

            // 스킬로 부터 가져온 설정 , 현재 스킬 정보는 Use Skill 함수 참고
            dest.skillOption = _projectileinfo.skillOption;
            dest.optionOperator = _projectileinfo.optionOperator;
            dest.optionValue = _projectileinfo.optionValue;
            dest.continueTime = _projectileinfo.continueTime;

            // skill fixed damage는 별도의 월드에 스킬 별로 적용 되어 있지 않으면 0 이다.
            dest.SetSkillFixedDamage(_projectileinfo.GetSkillFixedDamage());

            dest.SetDamageableElement(_projectileinfo.GetDamageableElement());
        }

        ChainLightning chainSc = obj.GetComponent<ChainLightning>();
        chainSc.SetChainLightningPrefab(this);
        chainSc.SetEndTransform(_transform);

        chainSc.Init();
    }
    
}
