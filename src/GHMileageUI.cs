/*
 * Shows the user's mileage as a percentage of 5000 on a child UILabel and/or TextMesh, counting
 * from the old value to the new one. Each instance adds itself to a shared static list in Awake
 * and removes itself in OnDestroy; the list is released once it is empty. RefreshUI reads
 * GHGlobal's mileage and plays the child animations. It then writes the final text at once when
 * GHGlobal.TimeScale is zero, or starts a half-second counting coroutine.
 */
using UnityEngine;
using System.Collections;

public class GHMileageUI : MonoBehaviour {
	public	static	BetterList<GHMileageUI>	gHMileageUIs = null;
	
	private 		UILabel						uILabel		= null;
	private 		TextMesh					uITextMesh	= null;
	public			UISprite					cashIcon	= null;
	
	private	Animation[]				anis = null;
	private	int						previousValue	= 0;
	private	int						currentValue	= 0;
	private	bool					ingAnimate		= false;
	private	float					animateTime 	= 0;
	private	float					animateEndTime	= 0;
	void	Awake() {
		if (gHMileageUIs == null) gHMileageUIs = new BetterList<GHMileageUI>();
		if (gHMileageUIs.Contains(this) == false) gHMileageUIs.Add(this);
		
		uILabel = GetComponentInChildren<UILabel>();
		uITextMesh = GetComponentInChildren<TextMesh>();
		anis = GetComponentsInChildren<Animation>();
	}
	void	Start() {
		RefreshUI();
	}
	void	OnDestroy() {
		if (gHMileageUIs == null) return;
		
		gHMileageUIs.Remove(this);
		if (gHMileageUIs.size == 0) {
			gHMileageUIs.Release();
			gHMileageUIs = null;
		}
	}
	public void	RefreshUI() {
		// Unity cannot start a coroutine on an inactive object, so refreshing waits for OnEnable.
		if (gameObject.activeInHierarchy == false) return;
		if (GHGlobal.instance &&
			GHGlobal.instance.userInfo == null) return;
			
		foreach (Animation ani in anis) {
			if (ani != null) ani.Play();
		}
		previousValue = 	currentValue;
		currentValue = GHGlobal.instance ? GHGlobal.instance.UserMileage : 0;
		
		animateTime = 0.5f;
		animateEndTime = Time.time + animateTime;
		
		if (GHGlobal.TimeScale == 0) {
			if (uILabel != null) uILabel.text = GetCustomFloor(100f * currentValue / 5000.0f);
			if (uITextMesh != null) uITextMesh.text = GetCustomFloor(100f * currentValue / 5000.0f);
		} else {
			// A running coroutine is not restarted; its next loop reads the new currentValue and
			// animateEndTime.
			if (!ingAnimate) StartCoroutine(AnimateChangeNumberCo());
		}
	}
	private	static	string	GetCustomFloor(float inValue) {
		if (inValue == 0) return "0 %";
		// Subtracting 0.05 before one-decimal formatting makes rounding act like truncation: 12.37
		// becomes 12.32 and shows "12.3 %". Zero returns early so it never shows as negative.
		inValue -= 0.05f;
		return string.Format("{0:0.0} %", inValue);
	}
	IEnumerator AnimateChangeNumberCo() {
		if (uILabel == null && uITextMesh == null) yield break;
		ingAnimate = true;
		while (Time.time < animateEndTime) {
			// The fraction falls from 1 to 0, so the lerp runs from previousValue to currentValue;
			// with 0.25 s left it is 0.5.
			float lerpValue	= (animateEndTime - Time.time) / animateTime;
			if (uILabel != null) uILabel.text = GetCustomFloor(100 * Mathf.Lerp(currentValue, previousValue, lerpValue) / 5000.0f);
			if (uITextMesh != null) uITextMesh.text = GetCustomFloor(100 * Mathf.Lerp(currentValue, previousValue, lerpValue) / 5000.0f);
			yield return new WaitForSeconds(0.05f);
		}
		if (uILabel != null) uILabel.text = GetCustomFloor(100f * currentValue / 5000.0f);
		if (uITextMesh != null) uITextMesh.text = GetCustomFloor(100f * currentValue / 5000.0f);
		ingAnimate = false;
		if (cashIcon != null) cashIcon.MakePixelPerfect();
	}
	void	OnEnable() {
		// Disabling stops coroutines, so the flag is cleared to let RefreshUI start a new count
		// from zero.
		ingAnimate = false;
		currentValue = 0;
		StopAllCoroutines();
		RefreshUI();
	}
	void	OnClick() {
		Debug.Log(string.Format("{0} :: OnClick", this));
	}
}
