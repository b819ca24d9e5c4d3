/*
 * Shows a stage progress bar in which a character icon moves past one marker per spawn trigger,
 * advancing one segment for each MoveNextArea call. InitInstance registers SceneStart to run at
 * every scene start. SceneStart resets the bar in StageRaid, ColloseumGame and WindowDungeon, and
 * hides the panel in all other modes.
 */
using UnityEngine;
using System.Collections;

public class MonsterCountPanel : MonoBehaviour {
	public UILabel monsterCountLabel;
	public UISprite monsterIcon;
	public Transform iconGoNextArea;

	Transform IconMoveCharater;
	public static MonsterCountPanel instance;
	int passCount;
	GameObject iconFightPoint;
	int startPosition;
	int wholeLength;
	
	GameObject m_go;

	public void InitInstance() {
		instance = this;
		m_go = gameObject;
		StagePropertie.OnStartSceneExecuteRepeat.Add(SceneStart);
	}
	bool initPrefab = false;
	void InitPrefab() {
		if(initPrefab==false){

			monsterCountLabel = transform.FindChild ("MonsterCountLabel").GetComponent<UILabel>();
			iconGoNextArea = transform.FindChild("IconGoNextArea");
			IconMoveCharater = transform.FindChild("IconMoveCharater");
			iconFightPoint = transform.FindChild("IconFightPoint").gameObject;
			initPrefab = true;
		}
	}
	
	public void SceneStart()
	{
		// A destroyed panel compares equal to null, so the callback removes itself from the repeat
		// list.
		if(m_go == null){
			StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
			return;
		}

		if ( StagePropertie.GameMode == GHGlobal.GameMode.StageRaid 
			    || StagePropertie.GameMode == GHGlobal.GameMode.ColloseumGame
				|| StagePropertie.GameMode == GHGlobal.GameMode.WindowDungeon)
		{
			InitPrefab();
			StagePropertie.RegisteUnload(this);
			iconGoNextArea.gameObject.SetActive(false);
			monsterCountLabel.enabled = false;
			monsterCountLabel.text = string.Empty;
			IconMoveCharater.transform.localPosition = new Vector3(189, -81.8f, 0);			
			// The bar starts at x 189 and spans 194 local units.
			startPosition = 189;
			wholeLength = 194;
			passCount = 0;

			ArrangeFightPoint();
		}
		else {
			this.gameObject.SetActive(false);
		}
	}
	void OnDestroy() {
		instance = null;	
		StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
	}

	/// <summary>
	/// Places Count - 1 copies of the template marker, one at each segment boundary. With 4
	/// triggers each segment is 48.5, so the markers go at 237.5, 286 and 334.5.
	/// </summary>
	void ArrangeFightPoint() {
		// FightPoint 아이콘을 배치
		for(int i=1; i < SpawnTrigger.SpawnTriggers.Count; ++i) {
			float moveX = 1f / SpawnTrigger.SpawnTriggers.Count * wholeLength;
			Vector3 spawnPointInsPosition = new Vector3(startPosition + i * moveX, -90, 0);
			GameObject newPointIns = (GameObject)TG.Instantiate(iconFightPoint);
			newPointIns.name = "copyPoint";
			newPointIns.transform.parent = transform;
			newPointIns.transform.localScale = new Vector3(20, 20, 1);
			newPointIns.transform.localPosition = spawnPointInsPosition;
			newPointIns.SetActive(true);
		}
		// 원본 없애기
		iconFightPoint.SetActive(false);
	}

	public void MoveNextArea() {
		// Coroutines cannot start on an inactive object.
		if (gameObject.activeInHierarchy == true) {
			StartCoroutine(moveNeaxtAreaCo());
		}
	}

	/// <summary>
	/// Moves the icon across segment passCount - 1 in 29 steps, 0.01 s apart. With 4 triggers, the
	/// first call ends at x 237.5.
	/// </summary>
	IEnumerator moveNeaxtAreaCo() {
		passCount++;
		float moveX = 1f / SpawnTrigger.SpawnTriggers.Count * wholeLength;
		for(int i=1; i<30; ++i) {
			Vector3 movePosition = new Vector3(startPosition + moveX*(passCount-1) + moveX * ((float)i/29f), -81, 0);
			if (float.IsInfinity (movePosition.x)) {
				Debug.LogWarning(string.Format("SpawnTrigger.SpawnTriggers.Count:{0}, {1}", SpawnTrigger.SpawnTriggers.Count, wholeLength));
				yield break;
			}
			IconMoveCharater.localPosition = movePosition;
			yield return new WaitForSeconds(0.01f);
		}
	}
}
