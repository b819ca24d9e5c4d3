/*
 * Makes an object follow a target transform, keeping the offset it had at Start. When debuff mode
 * is set and the monster has a child named "NamePosition", the object follows that child instead.
 * The object destroys itself once the target is gone.
 */
using UnityEngine;

public class MoveToTarget : MonoBehaviour
{
	public Transform target;
    private Vector3 offsetPosition;
    private bool isDebuffEffect = false;
    private Transform targetMonsterTransform = null;

    public void SetisDebuffEffectOnNamepostion(bool _B, MonsterFSM _fsm)
    {
        isDebuffEffect = _B;
        MonsterFSM fsm = _fsm;
        if (fsm != null)
        {
            // Searches the monster's whole hierarchy for the marker and keeps the first match.
            Transform[] tempArray = fsm.GetComponentsInChildren<Transform>();
            if (isDebuffEffect == true)
            {
                foreach (Transform temp in tempArray)
                {
                    if (temp.name == "NamePosition")
                    {
                        targetMonsterTransform = temp;
                        transform.position = targetMonsterTransform.position;
                        break;
                    }
                }
            }
        }
    }

	void Start () 
	{
	    // If no target is set at Start, the offset stays zero.
	    if (target)
		{
			offsetPosition = target.transform.position - transform.position;
		}
	}

	
	void Update () 
	{
        if (target)
        {
            if (isDebuffEffect == false)
            {
                transform.position = target.transform.position - offsetPosition;
            }
            else
            {
                // Falls back to offset-following when no "NamePosition" child was found.
                if (targetMonsterTransform != null)
                    transform.position = targetMonsterTransform.position;
                else
                    transform.position = target.transform.position - offsetPosition;
            }
        }
        else
            Destroy(gameObject);
	}
}
