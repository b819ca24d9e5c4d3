/*
 * One entry of a battle log list. Awake binds the serialized references to named children,
 * overwriting any assigned in the Inspector, and hides both guardian icon and level slots.
 * OnDestroy hands the guardian and profile textures to GHGlobal.Release. ConverClassName maps a
 * job code to an icon sprite name.
 */
using UnityEngine;

public class BattleLogBox : MonoBehaviour
{
    public TextMesh attackerName;           // 공격자 이름.
    public UISprite battleResult;           // 전투 결과
    public UISprite bg;                     // 전투 결과에 따른 색상
    public TextMesh getRatePointMesh;          // 얻은 점수.
    public TextMesh getGemPointMesh;          // 얻은 보석.
    public TextMesh invadeTime;             // 공격 시간
    public Transform revengeButton;         // 복수 버튼.
    public Color defeatColor = new Color32(92, 26, 14, 255);
    public Color winColor = new Color32(14, 37, 55, 255);

    /// <summary>
    /// Two slots each. Awake fills them from children named AGuardianIcon1/AGuardianLv1 and
    /// AGuardianIcon2/AGuardianLv2, so the array length decides which child names must exist.
    /// </summary>
    public UITexture[] aGuardianIcons = new UITexture[2];
    public UILabel[] aGuardianLvs = new UILabel[2];
    public UITexture userProfileIcon = null;

    public int itemUID;


    void Awake()
    {
        for (int i = 0; i < aGuardianIcons.Length; i++)
        {
            // FindChild returns null for a missing child, so a missing name throws here and stops
            // Awake before the remaining bindings.
            aGuardianIcons[i] = transform.FindChild("AGuardianIcon" + (i + 1)).GetComponent<UITexture>();
            aGuardianLvs[i] = transform.FindChild("AGuardianLv" + (i + 1)).GetComponent<UILabel>();
            aGuardianLvs[i].gameObject.SetActive(false);
            aGuardianIcons[i].gameObject.SetActive(false);
        }
        attackerName = transform.FindChild("AttackerName").GetComponent<TextMesh>();
        battleResult = transform.FindChild("BattleResult").GetComponent<UISprite>();
        bg = transform.FindChild("BG").GetComponent<UISprite>();
        getRatePointMesh = transform.FindChild("GetPoint").GetComponent<TextMesh>();
        getGemPointMesh = transform.FindChild("GetGemPoint").GetComponent<TextMesh>();
        invadeTime = transform.FindChild("InvadeTime").GetComponent<TextMesh>();
        revengeButton = transform.FindChild("RevengeBotton");
        userProfileIcon = transform.FindChild("UserProfileIcon").GetComponent<UITexture>();
    }

    void OnDestroy()
    {
        for (int i = 0; i < aGuardianIcons.Length; i++)
        {
            GHGlobal.Release(aGuardianIcons[i]);
        }

        GHGlobal.Release(userProfileIcon);
    }

    public static string ConverClassName(short classInt)
    { 
        switch(classInt)
        {
            case (short)(JOBCODE.WARRIOR):
                return "iconWarrior";               
            case (short)(JOBCODE.ARCHER):
                return "iconArcher";                
            case (short)(JOBCODE.MAGICIAN):
                return "iconMagician";                
        }

        // Any code other than warrior, archer or magician falls back to the warrior icon.
        return "iconWarrior";
    }
}
