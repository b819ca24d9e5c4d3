/*
 * Supplies the singleton settings for the party play result UI: its prefab name, its parent path
 * under the stage UI camera, and a local z of -300, compared with -200 for the defeat and give-up
 * UIs.
 */
using UnityEngine;

public class PartyPlayResultUIAttribute : GHSingletonAttribute
{
    public override string PrefabName 
    { 
        get 
        { 
            return "PartyPlayResultUI";
        } 
    }

    public override string OrigianlPath 
    { 
        get 
        { 
            return "StageUIRoot/Camera/NoneStaticPanel/MiddleAnchor";
        } 
    }

    public override MessageVector3 LocalPosition 
    { 
        get 
        { 
            return (MessageVector3)new Vector3(0f, 0f, -300f); 
        } 
    } // local position    
}
