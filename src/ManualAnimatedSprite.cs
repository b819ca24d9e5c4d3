using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 스프라이트를 이용하여 애니메이션을 만드는 스크립트 입니다.
/// </summary>
[AddComponentMenu("고블린헌터/1)NGUI애니메이션 풀 ManualAnimatedSprite ")]
public class ManualAnimatedSprite : MonoBehaviour
{
	/// <summary>
	/// UISprite 로 구한 이미지 파일명에서 원하는 prefix 를 필터링 하는 문자열
	/// </summary>
    [SerializeField]
	private string mPrefix = string.Empty;

	/// <summary>
	/// 애니메이션 하나당 필요한 시간을 지정한 Interval 시간
	/// </summary>
	public float interval = 0.2f;

	/// <summary>
	/// 애니메이션 재생 후 주변 스프라이트를 비활성화 시켜줄지 결정하는 옵션
	/// </summary>
	public bool disableToEnd;

	/// <summary>
	/// 애니메이션 재생 끝날 시 디스에이블 시켜줄 대상(디폴트 해당 오브젝트 본체를 비활성화 합니다)
	/// </summary>
	public bool disableParent;

	/// <summary>
	/// loop 옵션
	/// </summary>
	public bool loop;

	/// <summary>
	/// 핑퐁 반복 옵션
	/// </summary>
	public bool pingpong;

	/// <summary>
	/// 이게 체크 되면 이 오브젝트가 보여 질때도 사운드가 나오고 start 애니메이션 함수가 자동으로 실행됩니다.
	/// </summary>
	public bool playAniAndSoundOnEnable;

	/// <summary>
	/// 구한 스프라이트 파일명중 prefix 로 필터링한 결과를 스크립트 상에서 사용하기 위해 담아 놓는 리스트
	/// </summary>
	private List<string> mSpriteNames = new List<string>();

	/// <summary>
	/// 애니메이션 프레임 조정을 위한 wait 옵션
	/// </summary>
	public float waitTime = 0.0f;

	/// <summary>
	/// UISprite 에 붙일 컬렉터
	/// </summary>
	private UISprite mSprite;

	public bool billboarding = true;

	void Awake(){	
		// #20718 버그 : 공성 발판UI에서 깃발 튜토리얼, 스프라이트 파일 접근 실패 -> 복사불가 파일풀이므로 다음처럼 방어처리함
		RebuildSpriteList();
	}

	void OnEnable() {
		if (playAniAndSoundOnEnable) {
			// Only names gathered in Awake are played, so an empty list never starts the
			// coroutine.
			if (mSpriteNames.Count > 0) StartCoroutine(StartSpriteAnimation());
		}
	}

	/// <summary>
	/// Billboarding 기능입니다.
	/// </summary>
	void BillBoarding() {
		if(Camera.main == null) return;
		transform.LookAt(Camera.main.transform);
		// After LookAt the sprite's back faces the camera, so a 180 degree turn about world X
		// turns its front toward it.
		transform.Rotate(Vector3.right, 180 ,Space.World);
	}
	
	public void StartAnimation()
	{
		if (mSpriteNames.Count > 0)  {
			StartCoroutine(StartSpriteAnimation());
		}
	}
	
	/// <summary>
	/// 実際に動くスプライト・アニメーション
	/// </summary>
	/// <returns>The sprite animation.</returns>
	private IEnumerator StartSpriteAnimation()
	{
		// RebuildSpriteList may have disabled the sprite when no names matched, so it is enabled
		// again here.
		mSprite.enabled = true;

		if(waitTime > 0.0f) {
			yield return new WaitForSeconds(waitTime);
		}

		if (GetComponent<AudioSource>()) {
			GHGlobal.PlaySound(GetComponent<AudioSource>().clip,GetComponent<AudioSource>().volume,GetComponent<AudioSource>().pitch,3,20);
		}

		if (GetComponent<Animation>()) {
			GetComponent<Animation>().Play();
		}

		if(billboarding == true)
		{
			BillBoarding();
		}

		do {
			for ( int i = 0; i < mSpriteNames.Count; i ++ ) {
				mSprite.spriteName = mSpriteNames[ i ];
				if(billboarding == true) {BillBoarding();}
				yield return new WaitForSeconds(interval);
			}

			if (pingpong) {
				// The backward pass replays the last frame, so each end frame shows twice in a
				// row.
				for ( int i = mSpriteNames.Count - 1; i >= 0; i-- ) {
					mSprite.spriteName = mSpriteNames[ i ];
					if(billboarding == true) {BillBoarding();}
					yield return new WaitForSeconds(interval);
				}
			}
		} while (loop);

		if (disableToEnd) {
			if (disableParent) {
				transform.parent.gameObject.SetActive(false);
			} else {
				transform.gameObject.SetActive(false);
			}
		}
	}

	void RebuildSpriteList(){
		if(mSprite == null) {
			mSprite = GetComponent<UISprite>();
		}

		mSpriteNames.Clear();
		if(mSprite != null && mSprite.atlas != null) {
			var textures = mSprite.atlas.spriteList;
			for (int i = 0, imax = textures.Count; i < imax; ++i) {
				var sprite = textures[i];
				// An empty prefix matches nothing, which leaves the list empty and the sprite
				// disabled.
				if (!string.IsNullOrEmpty(mPrefix) && sprite.name.StartsWith(mPrefix)) {
					mSpriteNames.Add(sprite.name);
				}
			}
			// Sorting by name sets the frame order, so suffixes need equal width, for example 01
			// to 10 rather than 1 to 10.
			mSpriteNames.Sort();
		}
		
		if(mSpriteNames.Count == 0 && mSprite != null && mSprite.enabled == true) {
			mSprite.enabled = false;
		}
	}
}
