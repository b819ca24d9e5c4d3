/*
 * Assigns a shared NGUI atlas to this object's UISprite, or a shared font to its UILabel, by
 * looking up a lowercased name in two static maps that every instance reads. Awake runs the
 * assignment once per instance, in edit mode too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



[ExecuteInEditMode]
public class AtlasInfo : MonoBehaviour
{

    private bool initPrefab = false;
    public string uiSpriteAtlasName = string.Empty;
    public string uiLabelAtlasName = string.Empty;

    /// <summary>
    /// Shared by all AtlasInfo instances; since names are lowercased before lookup, a key
    /// containing capitals never matches.
    /// </summary>
    public static Dictionary<string, UIAtlas> atlasMap = new Dictionary<string, UIAtlas>();
    public static Dictionary<string, UIFont> uiFontMap = new Dictionary<string, UIFont>();

    // Use this for initialization
    void Awake()
    {
        InitPrefab();
    }

    public void InitPrefab()
    {
        if (initPrefab == false)
        {
            initPrefab = true;
            SetAtlas(0);
        }
    }

    /// <summary>
    /// The sprite name wins: the label font is set only when uiSpriteAtlasName is empty. A name
    /// missing from its map, or a missing component, leaves the current atlas or font unchanged.
    /// </summary>
    public void SetAtlas(float _delayTime)
    {
        uiSpriteAtlasName = uiSpriteAtlasName.ToLower();

        if (string.IsNullOrEmpty(uiSpriteAtlasName) == false)
        {
            UISprite uisprite = gameObject.GetComponent<UISprite>();

            if (uisprite != null)
            {
                if (atlasMap.ContainsKey(uiSpriteAtlasName))
                {
                    UIAtlas atlas = atlasMap[uiSpriteAtlasName];
                    uisprite.atlas = atlas;
                }
            }
        }
        else
        {
            uiLabelAtlasName = uiLabelAtlasName.ToLower();

            if (string.IsNullOrEmpty(uiLabelAtlasName) == false)
            {
                UILabel uiLabel = gameObject.GetComponent<UILabel>();

                if (uiLabel != null)
                {
                    if (uiFontMap.ContainsKey(uiLabelAtlasName))
                    {
                        uiLabel.font = uiFontMap[uiLabelAtlasName];
                    }
                }
            }
        }
    }

}
