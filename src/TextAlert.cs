/*
 * Drives one on-screen alert label. InitInstance makes this object the static instance and
 * subscribes SceneStart to run at each scene start. Init shows a message with its background for
 * two seconds, and ShowText fades a message in and hides it after four. OnDestroy clears the
 * instance and the subscription.
 */
using UnityEngine;
using System.Collections;

public class TextAlert : MonoBehaviour
{
    public static TextAlert instance;

    UILabel     alertText;
    GameObject  m_go;
    private bool initPrefab;
    UISprite bg;

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
        StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
    }

    public void InitInstance()
    {
        // An existing instance is only logged; this object still replaces it.
        if (instance != null)
        {
            // 인스턴스가 생성됨.
            Debug.LogError("instance != null", transform);
        }

        instance                = this;
        m_go = this.gameObject;

        StagePropertie.OnStartSceneExecuteRepeat.Add(SceneStart);
    }

    private void InitPrefab()
    {
        if (!initPrefab)
        {
            Transform tr = transform.Find("TextAlert");
            alertText = transform.Find("TextAlert").GetComponent<UILabel>();

            tr = transform.Find("BG");
            if(tr)
            {
                bg      = tr.GetComponent<UISprite>();
            }

            initPrefab = true;
        }
    }

    public void SceneStart()
    {
        // m_go is set only in InitInstance, so a destroyed or never-initialized alert unsubscribes
        // itself here.
        if(m_go == null)
        {
            StagePropertie.OnStartSceneExecuteRepeat.Remove(SceneStart);
            return;
        }

        // Only the InfiniteWar mode keeps the alert, blanked and with no background; every other
        // mode deactivates it.
        if (StagePropertie.GameMode == GHGlobal.GameMode.InfiniteWar)
        {
            InitPrefab();
            StagePropertie.RegisteUnload(this, false);
            alertText.text = string.Empty;
            if(bg)
            {
                bg.enabled = false;
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void Init(string alertText)
    {
        InitPrefab();
        this.alertText.text = alertText;
        StagePropertie.RegisteUnload(this, false);
        instance.SetBG(true);
        // The object must be active here, because Unity does not start coroutines on an inactive
        // GameObject. If the object is deactivated first, the coroutine stops and Disable's
        // remaining steps do not run.
        StartCoroutine(Disable(2.0f));
    }

    public void ShowText( string showString )
    {
        InitPrefab();
        alertText.text = showString;
        StagePropertie.RegisteUnload(this, false);
        alertText.color = new Color(0, 0, 0, 0);
        // The label starts fully transparent black and tweens to opaque white over two seconds. It
        // then stays visible for two more seconds before Disable hides it.
        TweenColor.Begin(alertText.gameObject, 2.0f, new Color(1, 1, 1, 1));
        StartCoroutine(Disable(4.0f));
    }

    // True once the alert has closed (Disable hides the object).
    public bool GetIsDisable()
    {
        return !gameObject.activeSelf;
    }

    IEnumerator Disable(float remainTime)
    {
        yield return new WaitForSeconds(remainTime);

        instance.SetBG(false);

        gameObject.SetActive(false);
    }

    void SetBG(bool state)
    {
        // Looks BG up again if it is still missing; on a prefab without BG, this does nothing.
        if(bg == null)
        {
            Transform tr = transform.Find("BG");
            if (tr)
            {
                bg = tr.GetComponent<UISprite>();
            }
        }

        if (bg)
        {
            bg.enabled = state;
        }
    }
}
