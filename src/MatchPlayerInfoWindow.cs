/*
 * Shows the opponent's nickname, rating and profile icon for a match, and hides itself in raid,
 * error or menu modes. Awake sets the static instance and finds the icon texture. Start then
 * passes the match user info to InitInfo, which waits for login data before filling the labels and
 * downloading the icon. OnDestroy releases the icon.
 */
using System.Collections;
using UnityEngine;

public class MatchPlayerInfoWindow : MonoBehaviour {

    public static MatchPlayerInfoWindow instance = null;

    public TextMesh enemyNickname;
    public UILabel enemyRatingPoint;
    public UITexture enemyProfileIcon;

    public UILabel fightTimeLable;

    public GameObject endBtn;

    public int playerMaxGemStorage = 0;

    void OnDestroy()
    {
        // Clear the static reference only while it still points at this window, so a newer
        // window's reference is kept.
        if (instance == this)
            instance = null;

        GHGlobal.Release(enemyProfileIcon);
    }

    void Awake()
    {
        instance = this;
        enemyProfileIcon = transform.FindChild("enemyProfileIcon").GetComponent<UITexture>();
    }

    private void Start()
    {
        // 캠페인모드, 초기로드시에는 보이지 않도록

        if (StagePropertie.GameMode == GHGlobal.GameMode.StageRaid ||
            StagePropertie.GameMode == GHGlobal.GameMode.Error ||
            StagePropertie.GameMode == GHGlobal.GameMode.Menu)
        {
            if (Is.PcsPC)
                Debug.LogError("여기 왜 오는지 확인하자");

            gameObject.SetActive(false);
            return;
        }

        Client.MatchUserInfo userInfo = GHGlobal.instance.matchPlayerInfo.matchUserInfo;

        StartCoroutine(InitInfo(userInfo.userUID, userInfo.point, userInfo.nickName));
    }

    public void UpdateGemUI(int minusGemAmount, int currentPlayerGem)
    {
    }

    public IEnumerator InitInfo(long enemyUID, int ratingPoint, string enemyNickName)
    {
        StagePropertie.RegisteUnload(this);

        // 대전 기본정보 지정
        while (!GHGlobal.instance.initLoginData)
            yield return null;

		enemyRatingPoint.text = ratingPoint.ToString();
		
        // The nickname is read from the global match info, so the enemyNickName argument is not
        // used here.
        enemyNickname.text = GHGlobal.instance.matchPlayerInfo.matchUserInfo.nickName;

	    yield return StartCoroutine(GHGlobal.DownLoadProfileIcon(enemyUID, enemyProfileIcon));

    }

    public void MessageHide()
    {
        gameObject.SetActive(false);
    }
}
