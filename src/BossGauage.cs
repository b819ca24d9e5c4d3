using UnityEngine;
using System.Collections;


/// <summary>
/// 보스전 보스 체력바. 보스전에 들어가면 보여지고 보스가 아닌 몬스터 공격을 주기적으로,
/// 혹은 보스 공격이 있는 경우 주기적으로 보스가 공격당하면 보여지지만 hide타이머가 돌아서 공격이 없다면 visible하지 않게 됩니다.
/// 팝업아님.
/// </summary>
public class BossGauage : MonoBehaviour {
    
    UIFilledSprite bossHpBar;
    TextMesh bossName;
    UISlicedSprite bossNameBG;
    Transform[] childs;
    public static BossGauage instance;
    float hideTime;
    public float hideCoolTime = 5f;
    bool hideTimerOn;
    bool isVisible = true;
	
	/// <summary>
	/// Clears the static reference only when it points to this object; a duplicate destroyed in Awake leaves it.
	/// </summary>
	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
    
    /// <summary>
    /// Keeps a single instance and destroys any later copy.
    /// </summary>
    void Awake()
    {
        if (instance)
        {
            if (GHGlobal.ShowDebugLog)
                Debug.Log("Warning!, destroy this");
            Destroy(gameObject);
        }
        else
            instance = this;
    }

    void Start()
    {
        // GetComponentsInChildren also returns this object's own transform, so HideUI deactivates
        // the root object too.
        childs = GetComponentsInChildren<Transform>();
        bossHpBar = transform.FindChild("bossHpBar").GetComponent<UIFilledSprite>();
        bossName = transform.FindChild("bossName").GetComponent<TextMesh>();
        bossNameBG = transform.FindChild("bossNameBG").GetComponent<UISlicedSprite>();
        HideUI();
    }
    void HideUI()
    {
        foreach (Transform tr in childs)
        {
            tr.gameObject.SetActive(false);            
        }
        isVisible = false;
    }
    /// <summary>
    /// Shows the bar and restarts the hide countdown; the bar hides hideCoolTime seconds after the
    /// last call.
    /// </summary>
    public void SetGuage(string _bossName, float hpPercent)
    {
        if (!isVisible)
        {
            foreach (Transform tr in childs)
            {
                tr.gameObject.SetActive(true);
            }
        }
        bossHpBar.enabled = true;
        bossName.text = GetLoc.Get(_bossName);
        bossNameBG.enabled = true;
        Vector3 v = bossNameBG.transform.localScale;
        // The name background grows with the text, e.g. 5 characters gives 90 + 5 × 34 = 260.
        v.x = 90 + bossName.text.Length * 34;
        bossNameBG.transform.localScale = v;
        bossHpBar.fillAmount = hpPercent;
        hideTime = Time.time + hideCoolTime;
        // Only one hide coroutine runs at a time; later calls just push hideTime further out.
        if (!hideTimerOn)
            StartCoroutine(this.DelayedHideUI());
        isVisible = true;
    }
    IEnumerator DelayedHideUI()
    {
        hideTimerOn = true;
        // Checked once a second, so hiding can come up to a second late.
        while (hideTime > Time.time)
        {
            yield return new WaitForSeconds(1f);
        }
        HideUI();
        hideTimerOn = false;
    }
    
}
