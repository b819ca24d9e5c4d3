/*
 * Boss entrance effect reached through a static instance that InitInstance sets and OnDestroy
 * clears; TurnOn starts the boss music and hides the effect after five seconds.
 */
using Prime31;
using UnityEngine;
using System.Collections;

public class BossAppearEffect : MonoBehaviour
{

    public static BossAppearEffect instance;

    void OnDestroy()
    {
        instance = null;
    }

    public void InitInstance()
    {
        instance = this;
    }

	public void TurnOn()
	{
		StagePropertie.RegisteUnload(this, false);

        StartCoroutine(Disable());
        StartCoroutine(GHStage.instance.StartBossBGM());
	}

	IEnumerator Disable()
	{
		yield return new WaitForSeconds(5f);

		gameObject.SetActive(false);
	}
}
