/*
 * A singleton for a UI sub plane found at a fixed path under the SubUI camera. Either Init sets
 * the depth of the parent object named "Camera" and registers the plane with StagePropertie for
 * unloading, and MessageClose hides the plane. The camera lookup runs only on the first Init call.
 */
using UnityEngine;

public class SubPlaneAttribute : GHSingletonAttribute
{
    public override string OrigianlPath
    {
        get
        {
            return "SubUI/Camera/CenterAnchor/Panel/SubPlane";
        }
    }
}

public class SubPlane : GHSingleton<SubPlane, SubPlaneAttribute>
{
    const int originalCameraDepth = -2;
    Camera mCamera;
    bool isInit = false;

    void InitCamera()
    {
        if (isInit)
            return;

        isInit = true;
        mCamera = TG.FindParent("Camera", transform).GetComponent<Camera>();
    }

    public void Init(int cameraDepth)
    {
        InitCamera();
        mCamera.depth = cameraDepth;
        StagePropertie.RegisteUnload(this);
    }

    public void Init()
    {
        InitCamera();
        mCamera.depth = originalCameraDepth;
        StagePropertie.RegisteUnload(this);
    }

    public void MessageClose()
    {
        gameObject.SetActive(false);
    }
}
