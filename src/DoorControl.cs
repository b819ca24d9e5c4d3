/*
 * Drives a door that controls where hunters and guardians may walk on the nav mesh. Awake caches
 * the clip names, the game mode and any WayPoint. OpenDoor and CloseDoor flip isOpenDoor and play
 * a clip and dust effect. The trigger callbacks read isOpenDoor to set each touching unit's
 * walkable mask: ~0 (every area) while the door is open, and mask 1 while it is closed in defence
 * mode or when a unit leaves. CloseDoor also clears dropped items and item boxes under the parent.
 */
using UnityEngine;
using Server;

public class DoorControl : MonoBehaviour {
	private FightArea fightArea;
	public bool isOpenDoor = false;
	/// <summary>
	/// True only in MonsterArena mode; only then does a closed door restrict units, and no
	/// FightArea is looked up.
	/// </summary>
	private bool isDefenceMode = false;
    string aniNameDoorOpen;
    string aniNameDoorClose;

    private WayPoint wayPoint;

	// Use this for initialization
	void Awake () {
		gameObject.layer = StagePropertie.instance.ignoreLayer;
		isOpenDoor = false;
        isDefenceMode = StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena;

		if (isDefenceMode == false)
			fightArea = transform.parent.GetComponent<FightArea>();

        // A state whose name ends in "Close" or "Open" becomes the matching clip; if several
        // match, the last one iterated wins.
        foreach(AnimationState state in GetComponent<Animation>())
        {
            if (state.name.Substring(state.name.Length - 5, 5) == "Close")
                aniNameDoorClose = state.name;

            if (state.name.Substring(state.name.Length - 4, 4) == "Open")            
                aniNameDoorOpen = state.name;            
        }

        if (transform.GetComponent<WayPoint>() != null)
            wayPoint = transform.GetComponent<WayPoint>();
    }

	public void OnTriggerStay(Collider other){
		// Reapplied every physics step while a unit stays inside, so a unit already in the trigger
		// when the door opens still gets the new mask.
		CheckNavMeshLayerCondition (other);
	}

	private void CheckNavMeshLayerCondition(Collider other){
        bool otherIsHunter = other.tag == TagKind.Hunter;
        bool otherIsGuardian = other.tag == TagKind.MyGuardian;

        if (!otherIsHunter && !otherIsGuardian) {
            return;
        }

        // When the door is closed outside defence mode, nothing changes and the unit keeps its
        // current mask.
        if (isDefenceMode || isOpenDoor)
        {
            if (isOpenDoor)
            {
                SetNavMeshLayerMask(other, ~0);
            }
            else if (otherIsGuardian && GHGlobal.GuardianIgnoreDoor)
            {
                SetNavMeshLayerMask(other, ~0);
            }
            else
            {
                SetNavMeshLayerMask(other, 1);
            }
        }
	}
	public void OnTriggerEnter(Collider other){
        CheckNavMeshLayerCondition(other);
	}

    public void CloseDoor()
    {
        // In stage and stage-raid modes the door state and close clip are left untouched, but the
        // cleanup below still runs.
        if (StagePropertie.IsStageOrStageRaid == false)
        {
            isOpenDoor = false;
            GetComponent<Animation>().Play(aniNameDoorClose);

            if (StagePropertie.instance.CloseDustEffectP != null)
            {
                TG.Instantiate(StagePropertie.instance.CloseDustEffectP, transform.position, Quaternion.identity);
            }
        }

        if (TutorialProcess.instance)
        {
            Debug.Log("TutorialProcess.instance.currentStep.Index = " + TutorialProcess.instance.currentStep.Index);
            // Marks the tutorial condition complete only when the current step index is 2100.
            if (TutorialProcess.instance.currentStep.Index == 2100)
            {
                TutorialProcess.instance.CompleteCondition = true;
            }
        }

        // Destroys every dropped item, tells each ItemBox under the same parent to destroy itself,
        // then unloads unreferenced assets.
        DropItem.DestroyAllItem();

        ItemBox[] itemBox = transform.parent.GetComponentsInChildren<ItemBox>();
        foreach (ItemBox item in itemBox) {
            item.MessageDestroy();
        }

        Resources.UnloadUnusedAssets();
    }

    public void OpenDoor()
    {
        bool isTown = true;

        // A stage counts as town unless its dungeon attribute exists with a nonzero TicketUse;
        // this only chooses the open sound.
        if (GlobalData.instance.dungeonAttributeMap.ContainsKey(StagePropertie.StageID))
        {
            GlobalData.DungeonAttribute dungeonAttribute = GlobalData.instance.dungeonAttributeMap[StagePropertie.StageID];

            if (dungeonAttribute.TicketUse != 0)
            {
                isTown = false;
            }
        }

        if (isTown)
        {
            GHStage.instance.stageDoorOpenSound.PlaySound();
        }
        else
        {
            GHStage.instance.dungeonDoorOpenSound.PlaySound();
        }        

        isOpenDoor = true;
        GetComponent<Animation> ().Play (aniNameDoorOpen);

        if (StagePropertie.instance.OpenDustEffectP != null)
        {
            TG.Instantiate(StagePropertie.instance.OpenDustEffectP, transform.position, Quaternion.identity);
        }

        // In MonsterArena, opening sends every monster back to its default-position movement
        // state.
        if (StagePropertie.GameMode == GHGlobal.GameMode.MonsterArena)
        {
            foreach (MonsterFSM fsm in MonsterFSM.monsters)
            {
                fsm.SetDefaultPositionMoveFsm();
            }
        }

        if (wayPoint != null) { wayPoint.CheckIn = true; }
    }

	void OnTriggerExit(Collider other){
		if (other.tag != TagKind.Hunter && other.transform.root.tag != TagKind.MyGuardian)
			return;
		
		SetNavMeshLayerMask (other, 1);
	}

	private void SetNavMeshLayerMask(Collider other, int mask){
        // Chooses by the root object's tag, while the trigger callbacks test the collider's own
        // tag.
        if (other.transform.root.tag == TagKind.Hunter)
        {
            var player = other.transform.root.GetComponent<Player>();

            if (player.navMeshAgent)
            {
                // Network hunters are skipped, so only locally driven players get a new mask.
                if (player.IsNetworkHunter)
                    return;

                // Granting full access to the selected player gives every player ~0 at once; any
                // other case changes only this player.
                if (mask == ~0 && player == Player.SelectPlayer)
                {
                    foreach (Player nPlayer in Player.AllPlayers)
                    {
                        nPlayer.WalkableMask = ~0;
                    }
                }
                else
                {
                    player.WalkableMask = mask;
                }
            }
            else
            {
                Debug.Log("error, player have not navMeshAgent");
            }
        }
        else if (other.transform.root.tag == TagKind.MyGuardian || other.transform.root.tag == TagKind.Goblin)
        {
            var fsm = other.transform.root.GetComponent<MonsterFSM>();

            if(fsm != null)
            {
                fsm.WalkableMask = mask;
            }
        }
    }
}
