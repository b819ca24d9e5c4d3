/*
 * Animates an experience gain on a level label, an exp label and a horizontally scaled gauge.
 * StartAnimation runs as a coroutine. Each frame it advances a virtual level and exp toward the
 * gained amount, rolling over levels with the per-level NextExp table. It then adds the gain to
 * the current character's Exp and shows the final state. A character at level 50 or above only
 * gets the max-level text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class AddExpCalculateAnim : MonoBehaviour {

    private UILabel _lblLevel;
    private UILabel _lblExp;
    private UILabel _lblAddExp;

    private Transform _ExpGage;
    private float _OriginExpGageX;

    /// <summary>
    /// The child lookups and the gauge's full-length scale are cached once, on the first animation.
    /// </summary>
    private bool IsSettingPrefabs = false;

    void SettingPrefabs()
    {
        if (IsSettingPrefabs == false)
        {
            _lblLevel = transform.FindChild("lblLevel").GetComponent<UILabel>();
            _lblExp = transform.FindChild("lblEXP").GetComponent<UILabel>();
            _lblAddExp = transform.FindChild("lblAddExp").GetComponent<UILabel>();
            _ExpGage = transform.FindChild("ExpGage").transform;
            // The original x scale counts as the full gauge length; later scales are fractions of
            // it.
            _OriginExpGageX = _ExpGage.localScale.x;

            IsSettingPrefabs = true;
        }
    }
    public IEnumerator StartAnimation(int p_AddExp, float p_playTime)
    {
        float timetick = 0f;

        SettingPrefabs();

        Client.ClassAttribute currHunterInfo = GHGlobal.instance.CurrentCharacterInfo;
        GlobalData.PlayerData playerInfo = GlobalData.instance.playerDataMap[currHunterInfo.classType];

        // At level 50 or above the gain is not added to the character.
        if (currHunterInfo.Level >= 50)
        {
            _SetMaxLevelText();
            yield break;
        }

        int virtualLevel = currHunterInfo.Level;
        int virtualEXP = currHunterInfo.Exp;
        int virtualNextEXP = playerInfo.playerAttributeMap[virtualLevel].NextExp;
        int virtualAddEXP = p_AddExp;
        while (virtualAddEXP > 0 && virtualLevel < Server.DataType.MaxCharacterLevel)
        {
            // Each frame adds a share of the remaining gain equal to elapsed/playTime, with Lerp
            // clamping the share to 1. On the first frame timetick is 0, so nothing is added. With
            // playTime 1 and 1000 left, the frame at 0.5 s adds 500. A zero or negative playTime
            // adds everything in one step.
            int addEXP = Mathf.RoundToInt(Mathf.Lerp(0, virtualAddEXP, p_playTime > 0 ? timetick / p_playTime : 1));
            virtualEXP = virtualEXP + addEXP;
            virtualAddEXP -= addEXP;

            virtualNextEXP = _CalculateExp(ref virtualLevel, ref virtualEXP, playerInfo.playerAttributeMap);

            _SetExpGage(virtualEXP, virtualNextEXP);
            _SetText(virtualLevel, virtualEXP, virtualNextEXP, p_AddExp);
            timetick += Time.deltaTime;
            yield return null;
        }

        // The real gain is applied after the loop no matter where the virtual values ended; the
        // overload then turns any overflow into levels on currHunterInfo.
        currHunterInfo.Exp = currHunterInfo.Exp + p_AddExp;

        int nextEXP = _CalculateExp(currHunterInfo, playerInfo.playerAttributeMap);


        _SetText(currHunterInfo.Level, currHunterInfo.Exp, nextEXP, p_AddExp);

        _SetExpGage(currHunterInfo.Exp, nextEXP);
    }

    void _SetText(int p_Level, int p_Exp, int p_NextExp, int p_AddExp)
    {
        _lblLevel.text = string.Format("Lv {0}", p_Level);
        _lblExp.text = string.Format("{0:N0} / {1:N0}", p_Exp, p_NextExp);
        _lblAddExp.text = string.Format("+ {0:N0}", p_AddExp);
    }
    void _SetMaxLevelText()
    {
        _lblLevel.text = string.Format("Lv {0}", 50);
        _lblExp.text = "MAX";
        _lblAddExp.text = "0";
    }

    void _SetExpGage(float p_CurrExp, float p_NextExp)
    {
        float gageX = 0;
        if (p_CurrExp > 0 && p_NextExp > 0)
        {//	_OriginExpGageX = gage original Length;
            // For example, 300 of 1200 with an original scale of 2 gives 0.5; zero exp or a zero
            // next exp, as at the cap, gives an empty gauge.
            gageX = _OriginExpGageX * (p_CurrExp / p_NextExp);
        }
        _ExpGage.transform.localScale = new Vector3(gageX, _ExpGage.transform.localScale.y, _ExpGage.transform.localScale.z);
    }

    /// <summary>
    /// Spends exp on levels while it reaches the current level's NextExp and carries the remainder;
    /// reaching level 50 sets both exp and next exp to 0. Example: level 3 with exp 250, where
    /// NextExp is 100 at level 3 and 200 at level 4, ends at level 4 with exp 150 and returns 200.
    /// </summary>
    int _CalculateExp(ref int p_Level, ref int p_Exp, Dictionary<int, GlobalData.PlayerAttribute> p_AttributMap)
    {
        int nextExp = p_AttributMap[p_Level].NextExp;
        while (p_Exp >= nextExp)
        {
            p_Level += 1;
            if (p_Level >= 50)
            {
                p_Exp = 0;
                nextExp = 0;
                break;
            }
            p_Exp = p_Exp - nextExp;
            nextExp = p_AttributMap[p_Level].NextExp;
        }
        return nextExp;
    }

    /// <summary>
    /// Same rollover as the ref overload, but written straight onto the character's Level and Exp.
    /// </summary>
    int _CalculateExp(Client.ClassAttribute p_HunterInfo, Dictionary<int, GlobalData.PlayerAttribute> p_AttributMap)
    {
        int nextExp = p_AttributMap[p_HunterInfo.Level].NextExp;
        while (p_HunterInfo.Exp >= nextExp)
        {
            p_HunterInfo.Level += 1;
            if (p_HunterInfo.Level >= 50)
            {
                p_HunterInfo.Exp = 0;
                nextExp = 0;
                break;
            }
            p_HunterInfo.Exp = p_HunterInfo.Exp - nextExp;
            nextExp = p_AttributMap[p_HunterInfo.Level].NextExp;
        }
        return nextExp;
    }
}
