/*
 * An NcEffectBehaviour subclass whose Awake, Start, Update, FixedUpdate, LateUpdate and
 * OnDrawGizmos methods are all empty. Unity still calls them by name, so code added to any of them
 * runs at that point in the frame.
 */
using UnityEngine;

public class EffectScriptSample : NcEffectBehaviour
{
    //--------------------------------------------------------------
    // Function
    //---------------------------------------------------------------

    void Awake() 
    {	
    }

    void Start()
    {        
    }

    //------------------------------
    // USER UPDATE  	

    void Update()
    {
    }

    //------------------------------
    // PHYSICS UPDATE
    
    void FixedUpdate()
    {
    }

    //------------------------------
    // POST UPDATE
    
    public void LateUpdate()
    {
    }

	//--------------------------------------------------------------	
	// Visual Effect

	void OnDrawGizmos () 
	{

	}
}
