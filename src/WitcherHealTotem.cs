using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Heals allies on the same side within healRange by a percentage every healInterval seconds for
/// lifeTime seconds.
/// </summary>
public class WitcherHealTotem : MonsterDamageable
{
    public float healPercentPerSecond = 0.1f;
    public float lifeTime = 20f;

    public float healInterval = 1f;
    public float healRange = 5f;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, healRange);
    }

    IEnumerator Start()
    {
        // An allied totem switches its HP bar sprite to the player-side style.
        if (isAlly)
        {
            UISprite sprite = transform.GetComponent<AttackableProp>().hpBarmeshTr;
            if (sprite != null)
            {
                sprite.spriteName = "ingamePCHpBar";
            }
        }
        transform.rotation = Quaternion.identity;
        Destroy(transform.root.gameObject, lifeTime);

        while (true)
        {
            // The loop runs over a snapshot, so healing that adds or removes monsters cannot break
            // the iteration.
            var checkItem = new List<MonsterFSM>(MonsterFSM.monsters.ToArray());
            for (int i = 0; i < checkItem.Count;i++ )
            {
                MonsterFSM fsm = checkItem[i];

                if (fsm == null) continue;
                // Heals only units on the totem's own side.
                if (isAlly != fsm.isAlly) continue;

                var distance = Vector3.Distance(fsm.transform.position, transform.position);
                if (distance < healRange + fsm.GetRadius())
                {
                    fsm.OnHealPercent(healPercentPerSecond);
                }
            }

            foreach (Player fsm in Player.AllPlayers)
            {
                if (isAlly != fsm.isAlly) continue;

                var distance = Vector3.Distance(fsm.transform.position, transform.position);
                if (distance < healRange + fsm.GetRadius())
                {
                    fsm.OnHealPercent(healPercentPerSecond);
                }
            }

            // The loop stops after the wait once the stage is gone or the fight has ended. The
            // first heal always happens.
            yield return new WaitForSeconds(healInterval);

            if (GHStage.instance == null || GHStage.IsFight == false)
            {
                yield break;
            }
        }
    }
}
