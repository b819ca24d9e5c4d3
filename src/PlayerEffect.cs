/*
 * Makes one effect follow each player. The first player takes this object, and every other player
 * gets a clone flagged as a child so the clone does not clone again. Each copy records its offset
 * from its target in Start and keeps that offset every frame in Update.
 */
using UnityEngine;

public class PlayerEffect : MonoBehaviour
{
    [HideInInspector]
    public Transform target;

    Vector3 offsetPosition;

    [HideInInspector]
    public bool isChildEffect = false;

    void InstantiateEffect()
    {
        if (isChildEffect)
            return;

        int index = 0;
        foreach (Player player in Player.AllPlayers)
        {
            index += 1;
            if (index == 1)
            {
                target = player.transform;
                transform.position = player.GetComponentInChildren<MoveToParent>().transform.position;
            }
            else
            {
                GameObject obj = TG.Instantiate(gameObject, player.GetComponentInChildren<MoveToParent>().transform.position, Quaternion.identity) as GameObject;
                PlayerEffect playereff = obj.GetComponent<PlayerEffect>();
                playereff.target = player.transform;
                // This is set right after cloning, before the clone's Start runs, so the clone's
                // InstantiateEffect returns early.
                playereff.isChildEffect = true;
            }
        }
    }

	private void Start()
    {
        InstantiateEffect();
        if (target)
            offsetPosition = target.transform.position - transform.position;
	}
	
	private void Update()
    {
	    if (target)
        {
            transform.position = target.position - offsetPosition;
        }
	}
}
