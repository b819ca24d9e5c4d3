/*
 * Places the ArenaGuardianDeploy prefab under the ContentsUI3 middle anchor; other settings come
 * from GHSingletonAttribute.
 */
using UnityEngine;

using Client;
public class ArenaGuardianDeployUIAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get { return GHSingletonAttribute.ContentsUI3_MiddleAnchor; }
    }
    public override string PrefabName
    {
        get { return "ArenaGuardianDeploy"; }
    }
}
