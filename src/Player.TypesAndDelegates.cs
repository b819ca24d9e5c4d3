/*
 * Declares the nested enums, delegate signatures and plain data structs that the Player class uses
 * for control modes, load state, input flags and damage data; none of them carries behaviour of
 * its own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Player : Attackable {
	public enum AiMoveType {
		targetPosition,
		targetObject
	}
	public delegate void callbackEndFn ();
	public delegate bool BoolFunctionPointer ();
	public delegate void PreviousActionFn();

	public enum ReadyState {
		NotReady,
		InitBundle,
		LoadCompleteMesh
	}

	public delegate void FunctionPointer();
	public delegate IEnumerator FunctionPointerCo();

	public enum HunterTypeEnum {
		ManualControl,
		AutoControl,
		NetworkManual,
		NetworkAuto,
		/// <summary>
		/// The explicit 10 restarts numbering here, so MenuVisiteFriend takes 11, while the four
		/// members above stay at 0 to 3.
		/// </summary>
		AutoControlChangeable = 10,
		MenuVisiteFriend
	}
	public struct KeyStates	{
		public bool upKeyPress;
		public bool downKeyPress;
		public bool leftKeyPress;
		public bool rightKeyPress;
		public bool mouse0Press;
		public bool mouse0Down;
		public bool mouse1Down;
		public bool spaceKeyDown;
		public bool item1;
		public bool item2;
	}
	/// <summary>
	/// Carries the details of a single hit as one value, including knockback distance, attack
	/// origin and stun timings.
	/// </summary>
	public struct DamageStruct{
		public float moveBack;
		public AttackedType attackedType;
		public Vector3 attackPosition;
		public float skillStunTime;
		public float skillStunRecoveryTime;
	}
}
