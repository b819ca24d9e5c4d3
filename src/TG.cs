/*
 * Static helpers for a Unity client, in four groups. Readers and writers handle primitives,
 * fixed-size strings, length-prefixed strings and counted lists in byte buffers, with every reader
 * moving a cursor passed by ref past the bytes it used. Converters turn server, SYSTEMTIME and
 * DBTIMESTAMP times into DateTime or ticks. Instantiate wrappers keep the source's name, pass the
 * copy through AddChild to bind atlases, fonts, localisation and audio volume, and list GameObject
 * copies in StagePropertie.destroyOnUnloadObjects, which DontDestroyOnLoad takes them back out of.
 * Tween and analytics wrappers share one ease and drop hits quietly when no analytics instance
 * exists.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using static Definition;
using Debug = UnityEngine.Debug;

public class TG
{
	/// <summary>
	/// The one ease given to every tween that Scale, MoveLocal and Move start.
	/// </summary>
	private static readonly LeanTweenType leanTweenType = LeanTweenType.easeOutExpo;
	/// <summary>
	/// Event actions FirstExcuteLog has already sent. Only that method touches this private set,
	/// and it only adds to it, so each action goes out at most once while the process runs.
	/// </summary>
	private static HashSet<string> firstExcuteSendString = new HashSet<string>();

	/// <summary>
	/// Server Time       p_ServerTimeFormat = "1993-12-01-12:12:00"
	/// </summary>
	public static System.DateTime ServerTimeFormatToDateTime(string p_ServerTimeFormat)
	{
        // Rebuilds the text with the separator chosen by the index of the piece it follows: '/'
        // after the first two, a space after the third, ':' after any later one.
        // "1993-12-01-12:12:00" splits into four pieces and becomes "1993/12/01 12:12:00".
        StringBuilder builder = new StringBuilder();

		string[] splitString = p_ServerTimeFormat.Split(new char[] { '-' });
		int count = splitString.Length;
		int maxCount = splitString.Length - 1;

		for(int i = 0; i < count; i++)
		{
			builder.Append(splitString[i]);
			if(i < maxCount)
			{
				if(i < 2)
				{
					builder.Append('/');
				}
                else if (i == 2)
				{
					builder.Append(' ');				
				}
                else
                {
                    builder.Append(':');
                }
			}
		}
        		
		// Parse reads the text with the current culture and throws FormatException when it is not
		// a date.
		return System.DateTime.Parse(builder.ToString());
	}

	public static void SaveLocalData(string key, System.DateTime dt)
	{
		List<byte> bytes = new List<byte>();
		// The ticks become eight bytes in BitConverter's machine byte order and then Base64,
		// because PlayerPrefs stores strings. TryLoadLocalData reverses both steps.
		bytes.AddArray( System.BitConverter.GetBytes(dt.Ticks));
		PlayerPrefs.SetString(key, System.Convert.ToBase64String(bytes.ToArray()));
		// Save writes the preferences to disk now instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}

	// Unity's null test: true for null and for a destroyed object.
	public static bool IsNull(UnityEngine.Object obj)
	{
		return obj == null;
	}

	// Reads what SaveLocalData stored under key; false when nothing readable is there.
	public static bool TryLoadLocalData(string key, out System.DateTime dt)
	{
		// MinValue is the result on every false return.
		dt = System.DateTime.MinValue;
		string saved = PlayerPrefs.GetString(key, string.Empty);
		if (string.IsNullOrEmpty(saved))
			return false;
		// Bad Base64, or fewer than eight decoded bytes, throws inside the try and is reported as
		// false.
		try
		{
			dt = new System.DateTime(System.BitConverter.ToInt64(System.Convert.FromBase64String(saved), 0));
			return true;
		}
		catch (System.Exception)
		{
			return false;
		}
	}

	// The Camera on the nearest of t and its parents that is named cameraName, or null.
	public static Camera FindParentCamera(string cameraName, Transform t)
	{
		// A node with the right name but no Camera does not end the search; the walk goes on
		// upward to the root.
		for (Transform p = t; p != null; p = p.parent)
		{
			if (p.name != cameraName)
				continue;
			Camera camera = p.GetComponent<Camera>();
			if (camera != null)
				return camera;
		}
		return null;
	}

	// Turns on the Camera of the nearest of t and its parents that has one.
	public static void SetForceActiveCamera(Transform t)
	{
		// Only the nearest Camera is changed. Both its GameObject and the component are switched
		// on, since either one being off keeps it from rendering. With no Camera up the chain,
		// nothing happens.
		for (Transform p = t; p != null; p = p.parent)
		{
			Camera camera = p.GetComponent<Camera>();
			if (camera == null)
				continue;
			camera.gameObject.SetActive(true);
			camera.enabled = true;
			return;
		}
	}

	// Turns on the UICamera of the nearest of t and its parents that has one, so it takes input.
	public static void SetForceActiveUICamera(Transform t)
	{
		for (Transform p = t; p != null; p = p.parent)
		{
			UICamera uiCamera = p.GetComponent<UICamera>();
			if (uiCamera == null)
				continue;
			uiCamera.gameObject.SetActive(true);
			uiCamera.enabled = true;
			return;
		}
	}

	// 컨테이너 및 엘리먼트의 사이즈 설정 //
	public static void Scale(GameObject go, Vector3 scale, float time, bool ignoretimescale = false)
	{
		// setUseEstimatedTime(true) runs the tween on real time, so it still plays while
		// Time.timeScale is 0.
		if (ignoretimescale)
        {
			LeanTween.scale(go, scale, time).setUseEstimatedTime(true).setEase(leanTweenType);
        }
		else
        {
			LeanTween.scale(go, scale, time).setEase(leanTweenType);
        }
	}
 
    // 컨테이너 및 엘리먼트의 위치 설정 //
	public static void MoveLocal(GameObject go, Vector3 toPosition, float time, bool ignoretimescale = false)
	{
		if (ignoretimescale)
        {
			LeanTween.moveLocal(go, toPosition, time).setUseEstimatedTime(true).setEase(leanTweenType);
        }
		else
        {
			LeanTween.moveLocal(go, toPosition, time).setEase(leanTweenType);
        }
	}
	
	// 컨테이너 및 엘리먼트 위치 설정 //
	public static void Move(GameObject go, Vector3 toPosition, float time, bool ignoretimescale = false)
    {
		if (ignoretimescale) 
        {
			LeanTween.move(go, toPosition, time).setUseEstimatedTime(true).setEase(leanTweenType);
        }
		else
        {
			LeanTween.move(go, toPosition, time).setEase(leanTweenType);
        }
	}

	// 게임오브젝트 이름으로 찾는다.
	public static Transform FindParent(string parentName, Transform tr)
	{
		// The walk starts at tr's parent. It stops once it reaches the root, without comparing the
		// root's own name. When nothing matched, the root is searched for a child by that name or
		// path, and a root whose own name matches is not returned.
		Transform tempParent = tr.parent;
		while(tempParent.parent != null)
		{
			if(tempParent.name == parentName)
			{
				return tempParent;			
			}
			tempParent = tempParent.parent;
		}
		Transform rootChildTr = null;
		if(tempParent != null && tempParent.name != parentName)
			rootChildTr = tr.root.FindChild(parentName);
		
		return rootChildTr;
	}
	
	// 로컬라이즈에셋 문자열 TO  Unity, NGUI 문자열//
	public static string GetLabelString(string description)
	{
		// Turns Unity rich-text colours into NGUI markup. "<color=#ff0000>Hi</color>" becomes
		// "[ff0000]Hi[-]": the tag starts at 0, so 0 + 8 + 6 = 14 is the '>' that turns into ']',
		// and the eight-character "<color=#" turns into '['.
		int grape = 0;
		while(description.IndexOf("<color=#") != -1)
		{
			string coloSign = "<color=#";
			int charterParaNum = description.IndexOf(coloSign);
			// This assumes exactly six colour digits, with '>' right after them.
			int firstColorNum = charterParaNum + coloSign.Length + 6;

			char firstColorNext = description[firstColorNum];
			// When '>' is not there, the tag is left unchanged and the next pass finds the same
			// tag again. Only the grape counter ends that loop.
			if(firstColorNext != '>')
			{
				Debug.LogWarning(firstColorNext);
			}
			else
			{
				description = description.Remove(firstColorNum, 1);
				description = description.Insert(firstColorNum, "]");

				description = description.Remove(charterParaNum, coloSign.Length);
				description = description.Insert(charterParaNum, "[");
			}
			
			// grape is tested before it is incremented, so the loop breaks on its 102nd pass.
			if(grape++ > 100)
			{
				break;
			}
					
		}
		// Closing tags are swapped all at once, even when their opening tag was left as it was.
		description = description.Replace("</color>", "[-]");
				
		return description;
	}

	// 강제로 액터브 true 시키는 함수
	public static void SetForceActiveTrue(Transform tr)
	{
		// If the object is still inactive in the hierarchy after its own flag is set, some
		// ancestor is off. The call then repeats one level up, until the whole chain to the root
		// is active.
		tr.gameObject.SetActive(true);
		if(tr.gameObject.activeInHierarchy == false)
		{
			tr = tr.parent;
			SetForceActiveTrue(tr);
		}
	}

	public static GameObject ActiveFalse(Transform parent, string objName)
	{
		// FindChild takes a child name or a path below parent. The returned object is deactivated.
		Transform tr = parent.FindChild(objName);
		if(tr == null)
		{
            // parent is passed as the log's context object, so selecting the message in the editor
            // highlights it.
            Debug.LogError(string.Format("{0}, {1}", parent.name, objName), parent);
		}
		
		GameObject go = tr.gameObject;
		go.SetActive(false);
		return go;
	}
	
	public static string FnName()
	{
		return string.Empty;
	}
	
	public static string FnName(System.Object obj)
	{
		return obj != null? obj.ToString() : string.Empty;
	}
	
	public static bool IsNullCheckEditor(System.Object obj)
	{
		return false;
	}
	
	public static string GetAbsolutePath(Transform t)
	{
		// Prepends each ancestor's name, so a leaf under Root/Child yields "Root/Child/Leaf".
		string allPath = t.name;
		Transform parentTr = t.parent;
		
		while(parentTr != null)
		{
			allPath = string.Format("{0}/{1}", parentTr.name, allPath);
			parentTr = parentTr.parent;
		}
		
		return allPath;
	}
	
	public static void LogCallStack(int skipFrame)
	{
		LogCallStack(skipFrame, string.Empty);
	}
	
	public static void LogCallStack(int skipFrame, string userLogMessage)
	{
		// LIVE builds return here, before logging or building any stack frame.
		var isShow = GHGlobal.GetGameVersion() == GHGlobal.GameVersionEnum.LIVE;
		if(isShow)
		{
			return;
		}
		
		if(GHGlobal.ShowDebugLog)
		{
			Debug.Log(userLogMessage);
		}
		// skipFrame counts up from this method. Instantiate passes 4, which as counted here skips
		// both LogCallStack overloads, Instantiate and its direct caller.
		System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackFrame(skipFrame, true);
		string text = string.Empty;
		
		// GetMethod is null when skipFrame goes past the top of the stack. The logged text then
		// stays empty.
		if(stackFrame.GetMethod() != null)
		{			
			text = string.Format("{0}, {1}, {2} ::{3}", System.IO.Path.GetFileNameWithoutExtension(stackFrame.GetFileName()) , stackFrame.GetFileLineNumber(), stackFrame.GetMethod(), userLogMessage);
		}
		if(GHGlobal.ShowDebugLog)
		{
			Debug.Log(string.Format("CallStack : {0}", text));
		}
	}

	// 원본 이름을 유지하고 AddChild 처리 후 언로드시 삭제 목록에 등록한다
	[UnityEngineInternal.TypeInferenceRule(UnityEngineInternal.TypeInferenceRules.TypeOfFirstArgument)]
	public static UnityEngine.Object Instantiate(UnityEngine.Object original)
    {
		// A null original is logged through LogCallStack, and null is returned with no copy made.
		if (original == null)
		{
			LogCallStack(4);
			return null;
		}

		UnityEngine.Object copyGO = GameObject.Instantiate(original);
		// Unity appends "(Clone)" to a copy's name. Restoring the source name keeps lookups by
		// name working.
		copyGO.name = original.name;
		// AddChild finishes binding resources before the copy is listed for unload.
		AddChild(copyGO);

		GameObject copyObj = copyGO as GameObject;
		if(copyObj != null)
		{
			// Only GameObject copies go on the unload list. Other Object types are returned
			// without being listed.
			StagePropertie.destroyOnUnloadObjects.Add(copyObj);
		}

		return copyGO;
    }

	// As the one-argument overload, for a GameObject; registerUnload false keeps the copy off the
	// list that scene unload destroys.
	public static GameObject Instantiate(GameObject original, bool registerUnload)
	{
		if (original == null)
		{
			LogCallStack(4);
			return null;
		}

		GameObject copyObj = GameObject.Instantiate(original);
		copyObj.name = original.name;
		AddChild(copyObj);
		if (registerUnload)
			StagePropertie.destroyOnUnloadObjects.Add(copyObj);
		return copyObj;
	}

	// 위치, 회전을 지정하는 Instantiate overload
	[UnityEngineInternal.TypeInferenceRule(UnityEngineInternal.TypeInferenceRules.TypeOfFirstArgument)]
	public static UnityEngine.Object Instantiate(UnityEngine.Object original, Vector3 position, Quaternion ratation)
	{
		// Unlike the other overloads, a null original here logs an error naming the direct caller
		// (frame 1), whatever the game version.
		if (original == null)
		{
			int frame = 1;
			var stackFrame = new System.Diagnostics.StackFrame(frame, true);
			string text = string.Empty;

			if (stackFrame.GetMethod() != null)
			{
				text = string.Format("{0}, {1}, {2}", System.IO.Path.GetFileNameWithoutExtension(stackFrame.GetFileName()), stackFrame.GetFileLineNumber(), stackFrame.GetMethod());
			}
			Debug.LogError(string.Format("{0}", text ));
	
			return null;
		}
		
		// This overload never adds the copy to StagePropertie.destroyOnUnloadObjects.
		UnityEngine.Object copyGO = GameObject.Instantiate(original, position, ratation);
		copyGO.name = original.name;
		AddChild(copyGO);
		return copyGO;
	}
	
	// obj에 아틀라스, 오디오, 폰트, 로컬라이즈 설정을 적용
	public static void AddChild(UnityEngine.Object obj)
	{
		// Anything other than a GameObject passes through with no changes. Every pass below also
		// includes inactive children.
		var go = obj as GameObject;
		if(go) 
		{
			// Only a UIPanel on the root object is removed. Panels on children stay.
			RemovePanel(go);
			GatherResourceInfo gatherResourceInfo = go.GetComponent<GatherResourceInfo>();

			if(gatherResourceInfo != null)
			{
				// 프리팹정보에 있는 UIAtlas 바운드 시킨다.
				for(int k = 0; k < gatherResourceInfo.dependentResources.Count; k++)
				{
					// Only dependency entries of UIAtlas type are used. Every UISprite on an
					// entry's listed objects gets the atlas loaded by that entry's name. Listed
					// objects with no UISprite are skipped.
					if(gatherResourceInfo.dependentResources[k].resourceType == ResourceType.GetTypeEnum(typeof(UIAtlas)))
					{
						// 빈객체인경우가 있어서 발견한 문제에 관해서 로그 달아두었음
						for(int i = 0; i < gatherResourceInfo.dependentResources[k].attachedGameObjects.Count; i++)
						{
							if(gatherResourceInfo.dependentResources[k].attachedGameObjects[i] == null)
							{
								if(GHGlobal.ShowDebugLog)
								{
									Debug.LogWarning(string.Format("!!! gatherResourceInfo.dependentResources[k].attachedGameObjects[i] == null :: {0}" , obj.name));
								}
							}
							else 
							{
								UISprite loadSprite = gatherResourceInfo.dependentResources[k].attachedGameObjects[i].GetComponent<UISprite>();
								if(loadSprite == null)
								{
									continue;
								}
								loadSprite.atlas = BundleManager.Load(gatherResourceInfo.dependentResources[k].name, typeof(UIAtlas)) as UIAtlas;
							}
						}
					}
				}
			}

			//오디오는 소리크기를 조절하기위해 무조껀 오디오볼륨콘트롤러 넣도록한다.
			AudioSource[] all = go.GetComponentsInChildren<AudioSource>(true);
			// Each AudioSource object ends up with exactly one AudioVolumeController. Objects that
			// already have one are left as they are.
			for(int i = 0; i <  all.Length; i++)
			{
				if(all[i].GetComponent<AudioVolumeController>() == null)
				{
					all[i].gameObject.AddComponent<AudioVolumeController>();
				}
			}
			
			// UI 폰트처리 위해서 TextMesh는 MaterialConfig를 달도록하자.
			TextMesh[] tms = go.GetComponentsInChildren<TextMesh>(true);
			foreach (TextMesh tm in tms)
			{
				GameObject tmGo = tm.gameObject;
				// TextMesh fonts are always replaced with StagePropertie.StaticFont, and
				// MaterialConfig and GHLocalize are added when missing.
				tm.font = null;
				tm.font = StagePropertie.StaticFont;
				
				if(tmGo.GetComponent<MaterialConfig>() == null)
				{
					tmGo.AddComponent<MaterialConfig>();
				}
				
				// 언어처리
				if(tmGo.GetComponent<GHLocalize>() == null)
				{
					tmGo.AddComponent<GHLocalize>();
				}
			}

			// UILabel 의 폰트처리
			UILabel[] guiLabels = go.GetComponentsInChildren<UILabel>(true);
			foreach (UILabel oneGuiLabel in guiLabels)
			{
				if(oneGuiLabel == null)
				{
					continue;
				}
				GameObject targetGo = oneGuiLabel.gameObject;

				if(targetGo.GetComponent<GHLocalize>() == null)
				{
					targetGo.gameObject.AddComponent<GHLocalize>();
				}
				
				// Unlike TextMesh and UI.Text, a UILabel keeps a font it already has. Only a
				// missing one is filled in.
				if(oneGuiLabel.font == null)
				{
					oneGuiLabel.font = StagePropertie.StaticUIFont;
				}
			}

			// UI텍스트에 GHLocalize 스크립트가 없으면 달아준다
			UnityEngine.UI.Text[] allGuiTextList = go.GetComponentsInChildren<UnityEngine.UI.Text>(true);
			foreach (UnityEngine.UI.Text oneGuiText in allGuiTextList)
			{
				// 언어처리
				if(oneGuiText.GetComponent<GHLocalize>() == null )
				{
					oneGuiText.gameObject.AddComponent<GHLocalize>();
				}

                //폰트처리 강제로 모든 폰트 적용
                oneGuiText.font = null;
				oneGuiText.font = StagePropertie.StaticFont;
			}

			// atlas 정보 넣기용
			foreach(AtlasInfo one in go.GetComponentsInChildren<AtlasInfo>(true))
			{
				// InitPrefab is called on every AtlasInfo in the copy, inactive ones included.
				one.InitPrefab();
			}
		}
	}

	// UIPanel 제거
	public static void RemovePanel(GameObject go)
	{
		if(go == null)
		{
			return;
		}
		
		UIPanel uiPanel = go.GetComponent<UIPanel>();
		if(uiPanel == null)
		{
			return;
		}
		// Destroy is deferred to the end of the frame, so the panel still exists for the rest of
		// this frame.
		GameObject.Destroy(uiPanel);
	}

	public static void ChangeEditorShader(Transform childs)
	{
		Renderer ren = null;
		string shaderName = string.Empty;
		
		// A legacy ParticleRenderer is checked first. Otherwise the generic Renderer is used.
		var pt = childs.GetComponent<ParticleRenderer>();
		if(pt != null) // 파티클은 렌더러 타입이 다른듯 하다.
		{
			// Reading .material gives this renderer its own material copy, so shared assets are
			// not changed.
			shaderName = pt.material.shader.name;
			ren = pt;
		}
		else
		{
			ren = childs.GetComponent<Renderer>();
			if(ren)
			{
				shaderName = ren.material.shader.name;
			}	
		}

		if(ren != null)
		{
			// The shader name comes from the first material only. Every material slot gets the
			// replacement picked by that one name.
			for(int i = 0; i < ren.materials.Length; i++)
			{
				// Names missing from this table leave the materials unchanged.
				switch(shaderName) // EditorShader
				{
					case "Unlit/Texture":									ren.materials[i].shader = StagePropertie.UnlitTexture; break;
					case "Particles/Additive":								ren.materials[i].shader = StagePropertie.PaticleAdditiveShader; break;
					case "Unlit/Transparent":								ren.materials[i].shader = StagePropertie.UnlitTransparent; break;
					case "Unlit/Transparent Colored":						ren.materials[i].shader = StagePropertie.UnlitTransparentColored; break;
					case "Unlit/Transparent Cutout":						ren.materials[i].shader = StagePropertie.AlphaTest; break;
					case "Mobile/Unlit (Supports Lightmap)":				ren.materials[i].shader = StagePropertie.MobileUnlitSupportsLightmap; break;
					case "Mobile/Particles/Alpha Blended":					ren.materials[i].shader = StagePropertie.MobileParticlesAlphaBlended; break;
					case "TG/Additive":										ren.materials[i].shader = StagePropertie.TGAdditive; break;
					case "TG/UnlitAlpha":									ren.materials[i].shader = StagePropertie.TGUnlitAlpha; break;
					case "TG/Transparent":									ren.materials[i].shader = StagePropertie.TGTransparent; break;
					case "TG/EffectTransparent":							ren.materials[i].shader = StagePropertie.TGEffectTransparent; break;
					case "Mobile/Particles/Additive":						ren.materials[i].shader = StagePropertie.MobileParticlesAdditive; break;
					case "Particles/Alpha Blended":							ren.materials[i].shader = StagePropertie.ParticlesAlphaBlended; break;
					case "TG/Diffuse":										ren.materials[i].shader = StagePropertie.TGDiffuse; break;
				}
			}
		}

		// UI 위젯 머티리얼 셰이더 처리 (폰트 머티리얼은 그대로 둔다)
		UIWidget uiWidget = childs.GetComponent<UIWidget>();
		if(uiWidget == null)
		{
			return;
		}
		
		// A widget with no material gets a new one built on UnlitTransparentColored. An existing
		// material keeps its shader only when it is named "Font Material".
		if(uiWidget.material == null)
		{
			uiWidget.material = new Material(StagePropertie.UnlitTransparentColored);
		}
		else
		{
			if(uiWidget.material.name != "Font Material")
			{
				uiWidget.material.shader = StagePropertie.UnlitTransparentColored;
			}
		}
	}
	
	// shared 된 애셋들중 Texture 가져온다
	public static Texture GetIcon(string iconName)
	{
		Texture icon = BundleManager.Load(iconName, typeof(Texture)) as Texture;
		return icon;
	}
	
	// 카드등급에 따라 배경텍스쳐를 로드한다.
	public static Texture LoadIconBgByGrade(int grade)
	{
		/// 1.Common, 2.Rare, 3.Epic, 4.Unique, 5.Legending
		switch(grade)
		{
			// Grade 1, and any value outside 2 to 5, falls through to the plain blank background.
			case 2:		return TG.GetIcon("Icon_BlankRare");
			case 3:		return TG.GetIcon("Icon_BlankEpic");
			case 4:		return TG.GetIcon("Icon_BlankUniq");
			case 5:		return TG.GetIcon("Icon_BlankLegend");
			default:	return TG.GetIcon("Icon_Blank");
		}
	}
	
	internal static SYSTEMTIME GetSystemTimeFromDateTime(DateTime dt)
	{
		var systemTime = new SYSTEMTIME();
		systemTime.wYear = (ushort)dt.Year;
		systemTime.wMonth = (ushort)dt.Month;
		// DayOfWeek's enum value goes in as is, Sunday being 0 and Saturday 6.
		systemTime.wDayOfWeek = (ushort)dt.DayOfWeek;
		systemTime.wDay = (ushort)dt.Day;
		systemTime.wHour = (ushort)dt.Hour;
		systemTime.wMinute = (ushort)dt.Minute;
		systemTime.wSecond = (ushort)dt.Second;
		systemTime.wMilliseconds = (ushort)dt.Millisecond;
		return systemTime;
	}
	
	internal static void SetActiveFirstChild(Transform transform, bool active)
	{
		// GetComponentsInChildren returns the transform itself and every descendant, inactive ones
		// included. Keeping only entries whose parent is transform leaves just the direct
		// children.
		Transform[] childs = transform.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < childs.Length; ++i)
		{
			if (childs[i].parent == transform)
			{
				childs[i].gameObject.SetActive(active);
			}
		}
	}
	
	// DontDestroyOnLoad 설정 후 씬 언로드시 삭제 목록에서 제외한다
	public static void DontDestroyOnLoad(GameObject go)
	{
		GameObject.DontDestroyOnLoad(go);
		// Taking the object off the unload list keeps scene unload from destroying it through that
		// list.
		StagePropertie.destroyOnUnloadObjects.Remove(go);
	}
	
	/// <summary>
	/// Analytics.FirstExcute 가 true일때 처음들어온 이벤트를 한번만 보낸다. ex)첫번째클릭시 , 첫세션완료 , 앱종료시주제
	/// </summary>
	internal static void FirstExcuteLog(string eventAction)
	{
		// While the flag is off, nothing is sent or recorded, so the same action can still go out
		// once the flag turns on.
		if(Analytics.FirstExcute)
		{
			if(firstExcuteSendString.Contains(eventAction))
			{
				return;
			}
			
			firstExcuteSendString.Add(eventAction);
			
			SendEventHit("FirstExcute", eventAction);
		}
	}
	
	
	internal static void SendEventHit(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
	{
		GoogleUniversalAnalytics gua = GoogleUniversalAnalytics.Instance;
		// Without an analytics instance the hit is dropped and nothing is logged. The next three
		// senders do the same.
		if(gua == null) return;
		if(GHGlobal.ShowDebugLog) Debug.Log(string.Format("sendEventHit - eventCategory:{0}, eventAction:{1}, eventLabel:{2}, eventValue:{3}" , eventCategory, eventAction, eventLabel, eventValue));
		gua.sendEventHit(eventCategory, eventAction, eventLabel, eventValue);
	}
	
	internal static void sendUserTimingHit(string category, string variable, string label, int time)
	{
		GoogleUniversalAnalytics gua = GoogleUniversalAnalytics.Instance;
		if(gua == null) return;
		if(GHGlobal.ShowDebugLog) Debug.Log(string.Format("sendUserTimingHit - category:{0}, variable:{1}, time:{2}, label:{3}" , category, variable, time, label));
		// time is multiplied by 1000 before sending, so 3 goes out as 3000. The label also moves
		// to the last argument.
		gua.sendUserTimingHit(category, variable, time * 1000, label);
	}
	
	internal static void sendTransactionHit(string transactionID, string affiliation, double revenue, double shipping, double tax, string currencyCode)
	{
		GoogleUniversalAnalytics gua = GoogleUniversalAnalytics.Instance;
		if(gua == null) return;
		if(GHGlobal.ShowDebugLog) Debug.Log(string.Format("sendTransactionHit - transactionID:{0}, affiliation:{1}, revenue:{2}, shipping:{3}, tax:{4}, currencyCode:{5}" , transactionID, affiliation, revenue, shipping, tax, currencyCode));
		gua.sendTransactionHit(
			transactionID,
			affiliation,
			revenue,
			shipping,
			tax,
			currencyCode);
	}
	
	internal static void sendItemHit(string transactionID, string itemName, double price, int quantity, string itemCode, string itemCategory, string currencyCode)
	{
		GoogleUniversalAnalytics gua = GoogleUniversalAnalytics.Instance;
		if(gua == null) return;
		if(GHGlobal.ShowDebugLog) Debug.Log(string.Format("sendItemHit - transactionID:{0}, itemName:{1}, price:{2}, quantity:{3}, itemCode:{4}, itemCategory:{5}, currencyCode:{6}" , transactionID, itemName, price, quantity, itemCode, itemCategory, currencyCode));
		gua.sendItemHit(
			transactionID,
			itemName,
			price,
			quantity,
			itemCode,
			itemCategory,
			currencyCode);
	}




	// if중괄호 없이 Conditional을 하도록 함
	public static int  BoolToInt(bool boolValue)
	{
		if(boolValue == false)
		{
			return 0;
		}
		return 1;
	}
	
	public static bool IntToBool(int intValue)
	{
		// Any nonzero value, negative ones included, is true.
		if(intValue == 0)
		{
			return false;
		}

		return true;
	}	
	
	public static string ByteToFixedSizeASCIICharArray(byte[] data, ref int startIndex, int strLength )
	{
		// Reads exactly strLength bytes and advances the cursor by the whole field. The text stops
		// at the first NUL, so a four-byte field "AB\0\0" yields "AB" and moves the cursor by 4.
		string returnString = Encoding.ASCII.GetString(data, startIndex, strLength);
		startIndex += strLength;
		string[] strLen = returnString.Split('\0');
		returnString = strLen[0];
		return returnString;
	}
	
	public static byte[] ToByteFixedSizeASCIICharArray(string contentsString, int fixedStringLength)
	{
		contentsString = contentsString ?? string.Empty;	
		
		// The zero-filled buffer pads short strings with NULs. Longer ones are cut off with no
		// terminator: "ABCDE" at length 4 gives "ABCD". Encoding.ASCII writes '?' for characters
		// it cannot encode.
		byte[] byteFixedString = new byte[fixedStringLength];
		byte[] copyByteString = Encoding.ASCII.GetBytes( contentsString.ToString());
		
		int copyCount = copyByteString.Length;
		
		if(copyCount > fixedStringLength)
		{
			copyCount = fixedStringLength;
		}
		
		Array.Copy(copyByteString, 0, byteFixedString, 0, copyCount);
		
		return byteFixedString;
	}
	
	public static string ByteToFixedSizeUnicodeCharArray(byte[] data, ref int startIndex, int strLength)
	{
		// strLength counts UTF-16 characters of two bytes each, so a 10-character field reads 20
		// bytes. As with the ASCII reader, the text stops at the first NUL.
		string returnString = Encoding.Unicode.GetString(data, startIndex, strLength*2);
		string[] strLen = returnString.Split('\0');
		returnString = strLen[0];
		
		startIndex += strLength*2;
		return returnString;
	}
	
	public static byte[] ToByteFixedSizeUnicodeCharArray(string contentsString, int fixedStringLength)
	{
		contentsString = contentsString ?? string.Empty;	
		
		// The field holds fixedStringLength characters, which is twice that many bytes. Longer
		// text is cut at the byte limit, and shorter text is NUL padded.
		byte[] byteFixedString = new byte[fixedStringLength*2];
		byte[] copyByteString = Encoding.Unicode.GetBytes( contentsString.ToString());
		
		int copyCount = copyByteString.Length;
		
		if(copyCount > byteFixedString.Length)
		{
			copyCount = byteFixedString.Length;
		}
		
		Array.Copy(copyByteString, 0, byteFixedString, 0, copyCount);
		
		return byteFixedString;
	}
	
	public static string ByteToVariableSizeUnicodeString(byte[] data, ref int startIndex)
	{
		// The Int16 prefix counts bytes, not characters, which matches the writer's Length * 2.
		// "Hi" is written as prefix 6 plus the six bytes of "Hi\0"; reading it returns "Hi" and
		// moves the cursor by 8.
		Int16 strLength = BitConverter.ToInt16(data, startIndex);
		startIndex += sizeof(Int16);// 2byte;        
		string returnString = Encoding.Unicode.GetString(data, startIndex, strLength);
		string[] strLen = returnString.Split('\0');
		returnString = strLen[0];
		startIndex += strLength;
		
		return returnString;
	}
	
	public static byte[] ToByteVariableSizeUnicodeCharArray(string contentsString)
	{
		contentsString = contentsString ?? string.Empty;	
		// The appended NUL is part of the length, so readers that split on NUL get the text back.
		contentsString += '\0';

		MemoryStream s = new MemoryStream();
		Server.MsgStruct.AddMemoryStream(s, BitConverter.GetBytes( (short)(contentsString.Length * 2) ));
		Server.MsgStruct.AddMemoryStream(s, Encoding.Unicode.GetBytes( contentsString ));
		return s.ToArray();
	}
	
	public static string ByteToVariableSizeASCIIString(byte[] data, ref int startIndex)
	{
		Int16 strLength = BitConverter.ToInt16(data, startIndex);
		startIndex += sizeof(Int16);// 2byte;        
		// For ASCII the byte count equals the character count: "Hi" is written as prefix 3
		// followed by "Hi\0".
		string returnString = Encoding.ASCII.GetString(data, startIndex, strLength);
		string[] strLen = returnString.Split('\0');
		returnString = strLen[0];
		startIndex += strLength;
		
		return returnString;
	}
	
	internal static byte[] ToByteVariableSizeASCIICharArray(string contentsString)
	{
		contentsString = contentsString ?? string.Empty;	
		contentsString += '\0';

		MemoryStream s = new MemoryStream();
		Server.MsgStruct.AddMemoryStream(s, BitConverter.GetBytes( (short)contentsString.Length ));
		Server.MsgStruct.AddMemoryStream(s, Encoding.ASCII.GetBytes( contentsString ));
		return s.ToArray();
	}
	
	internal static bool ByteTobool(byte[] data, ref int bytePosition)
	{
		// One byte is read, and any nonzero byte is true.
		bool returnBool = BitConverter.ToBoolean(data, bytePosition);
		bytePosition += sizeof(bool);
		return returnBool;
	}
	
	internal static byte ByteToBYTE(byte[] data, ref int bytePosition)
	{
		byte[] tmp = new byte[1];
		Array.Copy(data, bytePosition, tmp, 0, 1);
		bytePosition += sizeof(byte);
		return tmp[0];
	}
	
	internal static short ByteToshort(byte[] data, ref int bytePosition)
	{
		short returnShort = BitConverter.ToInt16(data, bytePosition);
		bytePosition += sizeof(short);
		return returnShort;
	}
	
	internal static ushort ByteToushort(byte[] data, ref int bytePosition)
	{
		ushort returnUShort = BitConverter.ToUInt16(data, bytePosition);
		bytePosition += sizeof(ushort);
		return returnUShort;
	}

	
	internal static int ByteToint(byte[] data, ref int bytePosition) {
		int value = BitConverter.ToInt32(data, bytePosition);
		bytePosition += sizeof(int);
		return value;
	}
	
	internal static float ByteTofloat(byte[] data, ref int bytePosition)
	{
		float returnFloat = BitConverter.ToSingle(data, bytePosition);
		bytePosition += sizeof(float);
		return returnFloat;
	}
	
	internal static ushort ByteToUInt16(byte[] data, ref int bytePosition)
	{
		ushort returnUInt16 = BitConverter.ToUInt16(data, bytePosition);
		bytePosition += sizeof(ushort);
		return returnUInt16;
	}
	
	internal static uint ByteToUInt32(byte[] data, ref int bytePosition)
	{
		uint returnUInt32 = BitConverter.ToUInt32(data, bytePosition);
		bytePosition += sizeof(uint);
		return returnUInt32;
	}
	
	internal static Int64 ByteToInt64(byte[] data, ref int bytePosition)
	{
		Int64 returnInt64 = BitConverter.ToInt64(data, bytePosition);
		bytePosition += sizeof(Int64);
		return returnInt64;
	}
	
	internal static UInt64 ByteToUInt64(byte[] data, ref int bytePosition)
	{
		UInt64 returnUInt64 = BitConverter.ToUInt64(data, bytePosition);
		bytePosition += sizeof(UInt64);
		return returnUInt64;
	}
	
	internal static UInt32 ByteToULONG(byte[] data, ref int bytePosition) {
		uint value = BitConverter.ToUInt32(data, bytePosition);
		bytePosition += sizeof(uint);
		return value;
	}
	
	internal static Protocol ByteToProtocol(byte[] data, ref int bytePosition) {
		// The two bytes are cast to Protocol even when the value is not a defined member of the
		// enum.
		ushort value = BitConverter.ToUInt16(data, bytePosition);
		bytePosition += sizeof(ushort);
		return (Protocol)value;
	}
	
	/// <summary>
	/// From here to ByteToVARIANT_BOOL, every reader except ByteToListENTITY_ID renames a primitive
	/// reader. Sizes follow the target: BOOL reads one byte, VARIANT_BOOL reads a two-byte short,
	/// and ENTITY_ID, LONGLONG and __int64 read eight.
	/// </summary>
	internal static bool ByteToBOOL(byte[] data, ref int bytePosition) {
		bool value = ByteTobool(data, ref bytePosition);
		return value;
	}
	
	internal static short ByteToSHORT(byte[] data, ref int bytePosition) {
		short value = ByteToshort(data, ref bytePosition);
		return value;
	}
	
	internal static ushort ByteToUSHORT(byte[] data, ref int bytePosition) {
		ushort value = ByteToushort(data, ref bytePosition);
		return value;
	}
	
	internal static ushort ByteToWORD(byte[] data, ref int bytePosition) {
		ushort value = ByteToUInt16(data ,ref bytePosition);
		return value;
	}
	
	internal static int ByteToCLASS_ID(byte[] data, ref int bytePosition) {
		int value = ByteToint(data, ref bytePosition);
		return value;
	}
	
	internal static uint ByteToDWORD(byte[] data, ref int bytePosition) {
		uint value = ByteToUInt32(data, ref bytePosition);
		return value;
	}
	
	internal static uint ByteToUINT(byte[] data, ref int bytePosition) {
		uint value = ByteToUInt32(data, ref bytePosition);
		return value;
	}
	
	internal static Int64 ByteToENTITY_ID(byte[] data, ref int bytePosition) {
		Int64 value = ByteToInt64(data, ref bytePosition);
		return value;
	}
	
	// An Int32 count, then that many ENTITY_IDs, as MyExtensions.ToByte(List<long>) writes them.
	internal static List<Int64> ByteToListENTITY_ID(byte[] data, ref int bytePosition) {
		// A list of two IDs uses 4 + 2 * 8 = 20 bytes. A negative count makes the List constructor
		// throw ArgumentOutOfRangeException.
		int count = ByteToint(data, ref bytePosition);
		List<Int64> values = new List<Int64>(count);
		for (int i = 0; i < count; ++i)
			values.Add(ByteToENTITY_ID(data, ref bytePosition));
		return values;
	}
	
	internal static Int64 ByteToLONGLONG(byte[] data, ref int bytePosition) {
		Int64 value = ByteToInt64(data, ref bytePosition);
		return value;
	}
	
	internal static Int64 ByteTo__int64(byte[] data, ref int bytePosition) {
		Int64 value = ByteToInt64(data, ref bytePosition);
		return value;
	}
	
	internal static UInt64 ByteToQWORD(byte[] data, ref int bytePosition) {
		UInt64 value = ByteToUInt64(data ,ref bytePosition);
		return value;
	}
	
	internal static int ByteToLONG(byte[] data, ref int bytePosition) {
		int value = ByteToint(data, ref bytePosition);
		return value;
	}
	
	internal static short ByteToVARIANT_BOOL(byte[] data, ref int bytePosition) {
		short value = ByteToshort(data, ref bytePosition);
		return value;
	}
	
	internal static byte[] ByteToBYTEArray(byte[] data, ref int bytePosition, int byteLength)
	{
		// The range is checked before copying, so a short buffer throws without moving the cursor.
		// A byteLength of 0 returns an empty array and leaves the cursor where it was.
		if(byteLength < 0 || bytePosition < 0 || bytePosition > data.Length || byteLength > data.Length - bytePosition)
		{
			throw new ArgumentOutOfRangeException("byteLength");
		}
		byte[] returnByte = new byte[byteLength];
		Array.Copy(data, bytePosition, returnByte, 0, byteLength);
		bytePosition += byteLength;
		return returnByte;
	}
	
	internal static List<T> ByteToList<T>(byte[] data, ref int bytePosition) where T : IByteConvertable, new ()
	{
		List<T> returnList = new List<T>();
		// The layout is an Int32 count followed by the elements. Each element reads itself through
		// ByteToClass from the shared cursor, which is the mirror of AddMemoryStream<T>.
		int listCount = ByteToint(data, ref bytePosition);
		
		for(int i = 0; i < listCount; ++i)
		{
			int elementStart = bytePosition;
			T info = new T();
			info.ByteToClass(data, ref bytePosition);
			returnList.Add(info);
			// An element that used no bytes, while more elements remain than the buffer has bytes,
			// stops the loop. With a 10-byte buffer, a count of 1000 and empty elements, it throws
			// at the first element, because 999 > 10.
			if(bytePosition == elementStart && listCount - i - 1 > data.Length)
			{
				throw new ArgumentOutOfRangeException("listCount");
			}
		}
		
		return returnList;
	}
	
	public static long GetTickFromSystemTime(SYSTEMTIME st)
	{
		long tick = 0;
		
		try
		{
			// Only year through second are used. Milliseconds and day of week are dropped.
			DateTime dtTest = new DateTime(st.wYear, st.wMonth, st.wDay, st.wHour, st.wMinute, st.wSecond);
			tick = dtTest.Ticks;
		}
		catch(Exception e)
		{
			Debug.Log(string.Format("시간값에 예외가 있어서 현재 시간을 리턴합니다. SYSTEMTIME : {0}년 {1}월 {2}일 {3}시 {4}분 {5}초 :: {6}" , st.wYear, st.wMonth, st.wDay, st.wHour, st.wMinute, st.wSecond, e ));
			// Fields that make no valid date, such as month 13, give the current local time
			// instead of an exception.
			tick = DateTime.Now.Ticks;
		}
		
		return tick;
	}

	public static DateTime GetDateTimeFromSystemTime(SYSTEMTIME st)
	{
		DateTime dt;

		try
		{
			dt = new DateTime(st.wYear, st.wMonth, st.wDay, st.wHour, st.wMinute, st.wSecond);
		}
		catch(Exception e)
		{
			Debug.Log(string.Format("시간값에 예외가 있어서 현재 시간을 리턴합니다. SYSTEMTIME : {0}년 {1}월 {2}일 {3}시 {4}분 {5}초 :: {6}" , st.wYear, st.wMonth, st.wDay, st.wHour, st.wMinute, st.wSecond, e ));
			dt = DateTime.Now;
		}

		return dt;
	}

	internal static long GetTickFromDBTIMESTAMP(DBTIMESTAMP dbtime)
	{
		long tick = 0;
		
		try
		{
			// Only year through second are taken from the timestamp. An invalid date falls back to
			// the current local time, as with SYSTEMTIME.
			DateTime dtTest = new DateTime((int)dbtime.year, (int)dbtime.month, (int)dbtime.day, (int)dbtime.hour, (int)dbtime.minute, (int)dbtime.second);
			tick = dtTest.Ticks;
		}
		catch(Exception e)
		{
			Debug.Log(string.Format("시간값에 예외가 있어서 현재 시간을 리턴합니다. DBTIMESTAMP : {0}년 {1}월 {2}일 {3}시 {4}분 {5}초 :: {6}" , dbtime.year, dbtime.month, dbtime.day, dbtime.hour, dbtime.minute, dbtime.second, e ));
			tick = DateTime.Now.Ticks;
		}
		
		return tick;	
	}

	internal static DateTime GetDateTimeFromDBTIMESTAMP(DBTIMESTAMP dbtime)
	{
		DateTime dt;

		try
		{
			dt = new DateTime((int)dbtime.year, (int)dbtime.month, (int)dbtime.day, (int)dbtime.hour, (int)dbtime.minute, (int)dbtime.second);
		}
		catch(Exception e)
		{
			Debug.Log(string.Format("시간값에 예외가 있어서 현재 시간을 리턴합니다. DBTIMESTAMP : {0}년 {1}월 {2}일 {3}시 {4}분 {5}초 :: {6}" , dbtime.year, dbtime.month, dbtime.day, dbtime.hour, dbtime.minute, dbtime.second, e ));
			dt = DateTime.Now;
		}

		return dt;
	}
	
	
	public static T InstantiateUI<T>(string origianlPath, string prefabName, MessageVector3 localPosition = null) where T : Component
	{
		// The path needs at least one '/'. The first segment names a root found with
		// GameObject.Find, and the rest is a path below it. For "UIRoot/Panel/Popup", the root is
		// "UIRoot" and the child path is "Panel/Popup".
		int firstIndexOf = origianlPath.IndexOf('/');
		
		string rootGameObjectName = origianlPath.Substring(0, firstIndexOf);
		string singleRootChildObjects = origianlPath.Substring(firstIndexOf+1, origianlPath.Length-firstIndexOf-1);
		GameObject rootGameObject = GameObject.Find(rootGameObjectName);
		
		// With no prefab name, an object already at the path is returned without making a new one.
		if(string.IsNullOrEmpty(prefabName))
		{
			Transform existObjectFound = rootGameObject.transform.Find(singleRootChildObjects);
			if(existObjectFound == null)
			{
				// With no prefab name and no existing object, the last segment becomes the prefab
				// name. For example, "B" is created under "Root/A", and for "Root/B" under "Root".
				int lastIndexOf = origianlPath.LastIndexOf('/');
				prefabName = origianlPath.Substring(lastIndexOf+1, origianlPath.Length-lastIndexOf-1);
				origianlPath = origianlPath.Substring(0, lastIndexOf);
				
				int existObjectsLastIndexOf = singleRootChildObjects.LastIndexOf('/');
				singleRootChildObjects = existObjectsLastIndexOf < 0 ? "" : singleRootChildObjects.Substring(0, existObjectsLastIndexOf);
			}
			else
			{
				return existObjectFound.GetComponent(typeof(T)) as T;
			}
		}
		
		// The prefab is instantiated by name through BundleManager.
		GameObject instanceObject = (GameObject)BundleManager.InstantiateObject(prefabName);
		
		if(instanceObject == null)
		{
			Debug.LogError(string.Format("prefabName == null, origianlPath:{0}, prefabName:{1}", origianlPath, prefabName ));
		}
		if(rootGameObject == null)
		{
			Debug.LogError(string.Format("rootGameObject == null, origianlPath:{0}, prefabName:{1}", origianlPath, prefabName ));
		}
		instanceObject.transform.parent = rootGameObject.transform.Find(singleRootChildObjects);
		// Scale is reset to one, and position to the new parent's origin unless localPosition is
		// given. Both are set after parenting, so the prefab's own scale and position are
		// replaced.
		instanceObject.transform.localScale = Vector3.one;
		if(localPosition == null)
		{
			instanceObject.transform.localPosition = Vector3.zero;
		}
		else
		{
			// localPosition goes through MessageVector3's explicit cast to Vector3.
			instanceObject.transform.localPosition = (Vector3)localPosition;
		}
		return instanceObject.GetComponent(typeof(T)) as T;
	}
	
	internal static Protocol ByteToCommand(ref byte[] data, ref int bytePosition)
	{
		// This reads the same two-byte value as ByteToProtocol. data is passed by ref but never
		// reassigned.
		ushort value = BitConverter.ToUInt16(data, bytePosition);
		bytePosition += sizeof(ushort);
		return (Protocol)value;
	}
	
	public static void AddMemoryStream(MemoryStream s, byte[] byte1)
	{
		// Writes the whole array at the stream's current position and advances that position by
		// its length.
		s.Write(byte1, 0, byte1.Length);
	}

	internal static void AddMemoryStream<T>(MemoryStream s, List<T> array) where T : IByteConvertable
	{
		// Writes an Int32 count and then each element through its own AddMemoryStream. This is the
		// layout ByteToList reads back.
		int arrayCount = array.Count;
		AddMemoryStream(s, BitConverter.GetBytes( arrayCount ));    
		for(int i = 0; i < arrayCount; ++i)
		{
			array[i].AddMemoryStream(s);
		}
	}

} // class end
