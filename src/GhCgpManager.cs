/*
 * Keeps a static reference to the live instance and hides two child promotion objects on wake,
 * then shows both again when MessageClose runs.
 */
using UnityEngine;

public class GhCgpManager : MonoBehaviour
{
    public static GhCgpManager instance;
    private GameObject buttonPromotion;
    private GameObject bannerPromotion;

    void Awake()
    {
        instance = this;
        // Paths are relative to this transform; if a child is missing, Find returns null and
        // reading gameObject throws.
        buttonPromotion = transform.Find("BottomRightAnchor/ButtonPromotion").gameObject;
        bannerPromotion = transform.Find("BottomAnchor/BannerPromotion").gameObject;
        buttonPromotion.SetActive(false);
        bannerPromotion.SetActive(false);
    }

    void OnDestroy()
    {
        // Clears the static only if it still points here, so a newer instance's Awake assignment
        // is not wiped out.
        if (instance == this)
        {
            instance = null;
        }
    }

    void MessageClose()
    {
        buttonPromotion.SetActive(true);
        bannerPromotion.SetActive(true);
    }
}
