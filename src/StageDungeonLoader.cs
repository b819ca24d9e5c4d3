/*
 * Shows a stage map when clicked, but only if the player's highest level is at least limitLevel.
 * Awake fills missing references from the children "StageMap" and "Background". Start hides the
 * map and turns the loader's image and collider on or off.
 */
using UnityEngine;

public class StageDungeonLoader : MonoBehaviour
{
    public GameObject stageMap;
    public UISprite activeImage;
    GHGlobal gHGlobal;

    public int limitLevel = 1;

    void Awake()
    {
        if (stageMap == null)
            stageMap = transform.FindChild("StageMap").gameObject;

        if (activeImage == null)
        {
            Transform tr = transform.FindChild("Background");
            if (tr)
                activeImage = tr.GetComponent<UISprite>();
        }
    }

    // Use this for initialization
    void Start()
    {
        gHGlobal = GHGlobal.instance;
        stageMap.SetActive(false);
        int highestLevel = gHGlobal.GetHighestLevel();

        if (highestLevel >= limitLevel)
            ActiveLoader(true);
        else
            ActiveLoader(false);

    }

    /// <summary>
    /// Turning off the collider stops clicks from reaching OnClick, so a locked loader cannot open
    /// the map.
    /// </summary>
    void ActiveLoader(bool active)
    {
        if (activeImage)
            activeImage.enabled = active;
        GetComponent<Collider>().enabled = active;
    }

    void OnClick()
    {
        stageMap.SetActive(true);
    }

}
