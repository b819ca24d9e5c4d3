/*
 * Level-gated dungeon entry button that shows its stage map when clicked, but only once the
 * player's highest level reaches limitLevel.
 */
using UnityEngine;

public class DungeonLoader : MonoBehaviour
{
    public GameObject stageMap;
    public UISprite activeImage;
    public int limitLevel = 1;

    GHGlobal gHGlobal;
    
    void Awake()
    {
        // Falls back to the StageMap and Background children when the fields are not set in the
        // inspector.
        if (stageMap == null)
            stageMap = transform.FindChild("StageMap").gameObject;

        if (activeImage == null)
            activeImage = transform.FindChild("Background").GetComponent<UISprite>();
    }

    void Start()
    {
        gHGlobal = GHGlobal.instance;
        stageMap.SetActive(false);

        int myHighestLevel = gHGlobal.GetHighestLevel();

        if (myHighestLevel >= limitLevel)
        {
            ActiveLoader(true);
        }
        else
        {
            ActiveLoader(false);
        }
    }

    /// <summary>
    /// A locked loader hides its background sprite and disables its collider, so clicks never reach
    /// OnClick.
    /// </summary>
    void ActiveLoader(bool active)
    {
        activeImage.enabled = active;
        GetComponent<Collider>().enabled = active;
    }

    void OnClick()
    {
        stageMap.SetActive(true);
    }
}
