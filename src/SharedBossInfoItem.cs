/*
 * Fills one row of a shared boss damage ranking. Init looks up the child widgets, links dragging
 * to the UIDraggableCamera on the nearest parent named "Camera", and writes the rank, damage, HP
 * bar width and join count.
 */
using UnityEngine;

public class SharedBossInfoItem : MonoBehaviour
{
    private TextMesh rankName;
    private UISprite hpBar;
    private UILabel fightCount;
    private UILabel hpLabel;
    private UIDragCamera uIDragCamera;

    // Use this for initialization
    public void Init(int rank, string name, int damage, float maxHp, int joinCount, bool isDraggable)
    {
        rankName = transform.FindChild("RankName").GetComponent<TextMesh>();
        hpBar = transform.FindChild("HpBar").GetComponent<UISprite>();
        var originHpScale = hpBar.transform.localScale;
        fightCount = transform.FindChild("FightCount").GetComponent<UILabel>();
        hpLabel = transform.FindChild("HpLabel").GetComponent<UILabel>();
        uIDragCamera = GetComponent<UIDragCamera>();

        uIDragCamera.draggableCamera = TG.FindParent("Camera", transform).GetComponent<UIDraggableCamera>();
        uIDragCamera.enabled = isDraggable;

        // rank is zero-based and shown one higher, so rank 0 appears as 1.
        rankName.text = string.Format(GetLoc.Get("ViewRaidResultMailContents_RankName_2"), rank + 1, name);;
        // "n0" gives thousands separators and no decimals, so 1234567 becomes "1,234,567" in an
        // English culture.
        hpLabel.text = string.Format("{0:n0}", damage);
        // maxHp is a float, so this is float division: damage 500, maxHp 2000 and a prefab bar
        // width of 200 give a width of 50.
        hpBar.transform.localScale = new Vector3((float)(damage / maxHp) * originHpScale.x, originHpScale.y, 1f);
        fightCount.text = string.Format("x{0}", joinCount);
    }
}
