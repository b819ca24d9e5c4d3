/*
 * Destroys its own GameObject as soon as Unity calls Awake.
 */
using UnityEngine;
//------------------------------------------

public class NcDontActive : NcEffectBehaviour {
	
	void Awake()
	{
		Destroy(gameObject);
	}

	void OnEnable()   // 삭제() 되므로 불필요
	{
    }
}
