/*
 * Component that passes effect speed changes and recursive activation on to one linked GameObject
 * through NsEffectManager. Create adds it to a parent object and sets the link in one step.
 */
using UnityEngine;

//------------------------------------------
// 소멸에서 자유로운 ObjectForParticle
// 이팩트 처리시....

public class NcDetachObject : NcEffectBehaviour
{	
	public GameObject	m_LinkGameObject;

    public static NcDetachObject Create(GameObject parentObj, GameObject linkObject)
	{
		NcDetachObject BComponent = parentObj.AddComponent<NcDetachObject>();
		BComponent.m_LinkGameObject = linkObject;
		return BComponent;
	}

	public override void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime) 
	{
        // Speed reaches the linked object only when applied at runtime.
        if (bRuntime == true)
        {
            NsEffectManager.AdjustSpeedRuntime(m_LinkGameObject, fSpeedRate);
        }
	}
	
	public override void OnSetActiveRecursively(bool bActive)
	{
        if (m_LinkGameObject != null)
        {
            NsEffectManager.SetActiveRecursively(m_LinkGameObject, bActive);
        }
	}
}
