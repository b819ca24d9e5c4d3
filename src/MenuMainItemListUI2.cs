/*
 * Builds a second item list by cloning four template items from the scene object named
 * "MenuMainItemListUI" into its own panel, and controls its child cameras. Awake caches the child
 * cameras and registers SceneStart with the stage's repeating scene-start actions. SceneStart
 * shows those cameras only in Menu mode. SetOneCameraDepth saves each camera's depth and sets it
 * to 1, and LoadOriginCameraDepth puts the saved depths back, so it belongs after
 * SetOneCameraDepth.
 */
using UnityEngine;

public class MenuMainItemListUI2 : MonoBehaviour {
	public static MenuMainItemListUI2 instance;
	private GameObject m_go;

	private Camera[] childCamera = new Camera[2];

	private Camera[] listCamera = new Camera[3];
	private float[] listCameraDepth = new float[3];
	void Awake(){
		MenuMainItemListUI2.instance = this;
		this.m_go=this.gameObject;
		// SceneStart then runs on each later scene start until OnDestroy or SceneStart removes it.
		StagePropertie.OnStartSceneExecuteRepeat.Add(new System.Action(this.SceneStart));
		// Replaces the initial two-slot array with the cameras found under this object.
		childCamera = transform.GetComponentsInChildren<Camera>();
		for (int i = 0; i < childCamera.Length; i++) {
			listCameraDepth[i] = childCamera[i].depth;
		}
	}
	// Use this for initialization
	void Start(){
		// Each copy's UIDragCamera is pointed at this camera, so dragging a copy scrolls this list
		// rather than the source list.
		UIDraggableCamera dfc = transform.Find("Camera").GetComponent<UIDraggableCamera>();
		
		Transform item =GameObject.Find("MenuMainItemListUI").transform;
		CopyItem(item.Find("AnchorCenter/Panel/GuardianItem").gameObject, transform.Find("AnchorCenter/Panel"),dfc);
		CopyItem(item.Find("AnchorCenter/Panel/BlankItemBox").gameObject, transform.Find("AnchorCenter/Panel"),dfc);
		CopyItem(item.Find("AnchorCenter/Panel/LockItemBox").gameObject, transform.Find("AnchorCenter/Panel"),dfc);
		CopyItem(item.Find("AnchorCenter/Panel/IsSelectMark").gameObject, transform.Find("AnchorCenter/Panel"),dfc);
	}
	private void CopyItem(GameObject from ,Transform parent,UIDraggableCamera d){
		GameObject go = TG.Instantiate(from,false);
		// The copy is reparented and moved to the panel's layer so that this UI's cameras render
		// it.
		go.transform.parent = parent;
		NGUITools.SetLayer( go,  parent.gameObject.layer);
		UIDragCamera dragC = go.GetComponent<UIDragCamera> ();
		if (dragC) {
			dragC.draggableCamera=d;
		}
	}
	public void SetActiveChild(bool state){
		if (childCamera == null)
			return;
		for (int i = 0; i < childCamera.Length; i++) {
			childCamera[i].gameObject.SetActive(state);
		}
	}
	void OnEnable(){
		this.SetActiveChild (true);
	}
	public void SceneStart()
	{
		// A destroyed Unity object compares equal to null, so the handler unregisters itself once
		// this object is gone.
		if(this.m_go==null)
		{
			StagePropertie.OnStartSceneExecuteRepeat.Remove(new System.Action(this.SceneStart));
			return;
		}
		if(StagePropertie.GameMode==GHGlobal.GameMode.Menu){
			for (int i = 0; i < childCamera.Length; i++) {
				childCamera[i].gameObject.SetActive(true);
			}
		}
		else{
			for (int i = 0; i < childCamera.Length; i++) {
				childCamera[i].gameObject.SetActive(false);
			}
		}
	}
	void OnDestroy()
	{
		StagePropertie.OnStartSceneExecuteRepeat.Remove(new System.Action(this.SceneStart));
	}

	public void SetOneCameraDepth()
	{
		// Both arrays are replaced on every call, so the saved depths always come from the latest
		// call.
		listCamera = new Camera[3];
		listCameraDepth = new float[3];
		listCamera = transform.GetComponentsInChildren<Camera>();
		for (int i=0;i<listCamera.Length;i++)
		{
			if(listCamera[i]!=null)
			{
				listCameraDepth[i] = listCamera[i].depth;
			}
		}
		for (int i=0;i<listCamera.Length;i++)
		{
			if(listCamera[i]!=null)
			{
				listCamera[i].depth = 1;
			}
		}
	}
	
	/// <summary>
	/// Before any SetOneCameraDepth call, listCamera holds three nulls, so this changes nothing.
	/// </summary>
	public void LoadOriginCameraDepth()
	{
		for (int i=0;i<listCamera.Length;i++)
		{
			if(listCamera[i]!=null)
			{
				listCamera[i].depth = listCameraDepth[i];
			}
		}
	}
	
}
