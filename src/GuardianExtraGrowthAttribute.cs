/*
 * Places the GuardianExtraGrowth prefab under the ContentsUI1_MiddleAnchor path, at local position
 * (0, 0, -619.4991).
 */
using UnityEngine;



public class GuardianExtraGrowthAttribute : GHSingletonAttribute {
    public GuardianExtraGrowthAttribute() {
    }
    
    public override string OrigianlPath {
        get { return ContentsUI1_MiddleAnchor; }
    }

    public override string PrefabName {
        get { return "GuardianExtraGrowth"; }
    }

    public override MessageVector3 LocalPosition {
        get {
            return (MessageVector3)new UnityEngine.Vector3(0.0f, 0.0f, -619.4991f);
        }
    }
}
