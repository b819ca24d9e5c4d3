/*
 * Menu button that opens its configured UI type on click, but only after the stage has started and
 * while no attendance event is pending.
 */
using UnityEngine;

public class MenuHomeButton : MonoBehaviour{
	public MenuMainCastle.UIType buttonType;
	
	bool isActive= true;

	void OnClick(){
        if (!StagePropertie.instance.StageStart) return;
        if (GHGlobal.instance.ingWaitAttendEventUI) return;

		if(isActive){
			MenuBtnUI.SetButton(buttonType, false);	
		}
		else{
			return;
		}
	}
    /// <summary>
    /// Setting this to false makes OnClick ignore clicks until it is set to true again.
    /// </summary>
    public void isActive_Click(bool CantBtn) { isActive = CantBtn; }
}
