/*
 * Plays the object's default Animation clip after a frame plus an optional delay, either on Awake
 * (autoPlay) or on each enable (playOnEnable). When disableOnEndAnimation is set, it waits the
 * clip's length divided by its speed, optionally spawns an effect, and then destroys or
 * deactivates this object, its parent or its root. Objects marked with SetPoolObject are always
 * deactivated rather than destroyed.
 */
using System.Collections;
using UnityEngine;

public class AnimationClipControll : MonoBehaviour
{
    public float animationStartTime;
    public float animationSpeed = 1;
    private string clipName = string.Empty;
    public bool autoPlay = true;

    public bool playOnEnable = false;
    
    public bool disableOnEndAnimation = false;
    public bool disableParent = false;
    public bool disableRoot = false;
    public bool distroyOnDisable = false;
    bool usePoolObject = false;
    
    public GameObject disableEffect;
    public bool usePool = false;

    void Awake()
    {

        if (GetComponent<Animation>() && GetComponent<Animation>().clip)
        {
            clipName = GetComponent<Animation>().clip.name;
            // A speed other than 1 is written onto the clip state, and GetAnimationLength divides
            // by it later.
            if (animationSpeed != 1f)
            {
                GetComponent<Animation>()[clipName].speed = animationSpeed;
            }
        }
        if (autoPlay)
        {
            StartCoroutine(DelayedPlayAnimation(animationStartTime));
        }        
        // Destroying and pooling together are not allowed, so destruction takes precedence.
        if(usePool && distroyOnDisable)
        {
            usePool = false;
        }
    }

    void OnClick()
    {
        if (enabled)
        {
            GetComponent<Animation>().Stop();
            GetComponent<Animation>().Play();
        }
    }

    void OnEnable()
    {        
        if(playOnEnable)
        {
            StartCoroutine(DelayedPlayAnimation(animationStartTime));
        }        
    }

    private float GetAnimationLength()
    {
        // A missing clip logs a warning and yields 0, so the disable then fires almost at once.
        if (GetComponent<Animation>().GetClip(clipName) == null)
        {
            Debug.LogWarning(string.Format("{0}::애니메이션 클립({1})이 없습니다.", name, clipName));
            return 0;
        }
        return GetComponent<Animation>()[clipName].length / GetComponent<Animation>()[clipName].speed;
    }

    private IEnumerator DelayedDisable(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        if (disableParent || disableRoot)
        {
            SpawnDisableEffect();
            // When both flags are set, the root is chosen over the parent.
            if(disableRoot)
            {
                DisableObject(transform.root.gameObject);
            }
            else if (disableParent)
            {
                DisableObject(transform.parent.gameObject);
            }            
        }
        else
        {
            SpawnDisableEffect();
            DisableObject(gameObject);
        }
    }

    void DisableObject(GameObject go)
    {
        // Pool-owned objects are only deactivated, even with distroyOnDisable set.
        if(distroyOnDisable && !usePoolObject)
        {
            Destroy(go);
        }
        else
        {
            go.SetActive(false);
        }
    }

    void SpawnDisableEffect()
    {
        if(disableEffect)
        {
            GameObject effect = usePool? LimitPool.instance.Spawn(disableEffect) : (GameObject)TG.Instantiate(disableEffect);
            effect.transform.position = transform.position;
            // The effect copies the parent's scale when the parent is the one being disabled, and
            // this object's own scale otherwise.
            effect.transform.localScale = !disableParent ? transform.localScale : transform.parent.localScale;
        }
        
    }

    private IEnumerator DelayedPlayAnimation(float animationStartTime)
    {
        // Waits one frame before playing, even with no delay set.
        yield return null;
        if(animationStartTime > 0)
        {
            yield return new WaitForSeconds(animationStartTime);
        }
        
        GetComponent<Animation>().Play();

        if (disableOnEndAnimation)
        {
            StartCoroutine(DelayedDisable(GetAnimationLength()));
        }
    }

    internal void SetPoolObject()
    {
        usePoolObject = true;
    }
}
