/*
 * Handles a monster's reaction to being hit, plus a few forced movement states.
 * PlayAfterAttackedFSM starts PlayAfterAttackedFSMCo and installs AfterAttacked as
 * NetworkValueCheckFsm, so the two run side by side on the same damageStruct and stunEndTime. The
 * first coroutine resolves stun, freeze, time stop, sleep and fear: it extends stunEndTime, keeps
 * one effect object per AttackedType in disableObjectMap, and clears the effect when the time runs
 * out. AfterAttacked plays the hit or knockback motion, waits out stunEndTime, and then dies or
 * returns to detection. The static helpers send monsters back to startPoint, and the trigger
 * callbacks use collidingEnemy to drive PullPlayer for enemies inside non-Normal-grade monsters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class MonsterFSM : AnimateEnemy
{
	/// <summary>
	/// Stores the clip's current speed in m_bip under the clip's name, replacing any earlier value.
	/// A null clip is skipped, so optional knockback clips can be passed in without checks.
	/// </summary>
	protected void registerAttackMotionSpeed( AnimationClip clip )
	{
		if ( clip == null )
			return;

		this.attackMotionDic[ clip.name ] = this.m_bip[ clip.name ].speed;
	}

	/// <summary>
	/// Called by name through Invoke from the knockback branch of AfterAttacked. A monster that is
	/// already Die keeps that state.
	/// </summary>
	private void DoNotAttackedMotion()
	{
		if ( this.state != Attackable.State.Die )
			this.state = Attackable.State.NotAttackedMotion;
	}

	public void SetisDontMez( bool _bool )
	{
		this.isDontMez = _bool;
	}

	/// <summary>
	/// Only has an effect when started with StartCoroutine. It clears isDontMez once _waittime
	/// seconds have passed.
	/// </summary>
	private IEnumerator ChangeisDontMez( float _waittime )
	{
		yield return new WaitForSeconds( _waittime );
		this.isDontMez = false;
		yield break;
	}

	/// <summary>
	/// The effect coroutine and the AfterAttacked delegate read the same stunEndTime, so a stun
	/// extension made in one is seen by the other.
	/// </summary>
	private void PlayAfterAttackedFSM()
	{
		this.StartCoroutine( this.PlayAfterAttackedFSMCo() );
		this.NetworkValueCheckFsm = new Attackable.StateDelegator( this.AfterAttacked );
	}

	private IEnumerator PlayAfterAttackedFSMCo()
	{
		MonsterFSM monsterFsm = this;
		// A HitPoint of zero or below sets Die and calls BeginDie at once. The coroutine still
		// goes on, so effect timing and cleanup also run for a dying monster.
		bool TempIsDie = (double) monsterFsm.HitPoint <= 0.0;
		if ( TempIsDie )
		{
			monsterFsm.state = Attackable.State.Die;
			monsterFsm.BeginDie();
		} // if

		if ( monsterFsm.isRaidBoss )
			RaidBossStateUI.instance.SetisAttacked( true );

		// Copies damageStruct into a local, because a later hit can overwrite damageStruct while
		// this coroutine is paused at a yield.
		MonsterFSM.DamageStruct TempDamageStruct = new MonsterFSM.DamageStruct();
		TempDamageStruct.attackedType = monsterFsm.damageStruct.attackedType;
		TempDamageStruct.moveBack = monsterFsm.damageStruct.moveBack;
		TempDamageStruct.attackDirection = monsterFsm.damageStruct.attackDirection;
		TempDamageStruct.fromPlayer = monsterFsm.damageStruct.fromPlayer;
		TempDamageStruct.skillStunTime = monsterFsm.damageStruct.skillStunTime;
		TempDamageStruct.damageOption = monsterFsm.damageStruct.damageOption;

		// NoMotion hits and monsters under time stop skip all effect and timer work. The wait
		// below then only waits out whatever stunEndTime already holds.
		if ( TempDamageStruct.attackedType != Attackable.AttackedType.NoMotion && !monsterFsm.isTimeStop )
		{
			if ( TempDamageStruct.attackedType == Attackable.AttackedType.DefaultAttack
					|| TempDamageStruct.attackedType == Attackable.AttackedType.TimeStop
					|| TempDamageStruct.attackedType == Attackable.AttackedType.StunAttack
					|| TempDamageStruct.attackedType == Attackable.AttackedType.Frozen
					|| TempDamageStruct.attackedType == Attackable.AttackedType.Sleep
					|| TempDamageStruct.damageOption == Attackable.DamageOption.Darkness
					|| TempDamageStruct.damageOption == Attackable.DamageOption.Fear
				)
			{
				// Missing keys are added first so that the indexers used later, keyed by
				// attackedType, find an entry. A Fear hit is stored under its attackedType,
				// whatever that type is.
				if ( !monsterFsm.disableObjectMap.ContainsKey( TempDamageStruct.attackedType ) )
					monsterFsm.disableObjectMap.Add( TempDamageStruct.attackedType, null );

				if ( !monsterFsm.isDisabledAttackedTypeMap.ContainsKey( TempDamageStruct.attackedType ) )
					monsterFsm.isDisabledAttackedTypeMap.Add( TempDamageStruct.attackedType, false );

				if ( !monsterFsm.isDisabledAttackedTypeMap[TempDamageStruct.attackedType] )
					monsterFsm.isDisabledAttackedTypeMap[TempDamageStruct.attackedType] = true;

	

			// Resistance applies only to StunAttack and Frozen, while TimeStop reaches this case
			// with no resistance value of its own.
			switch ( TempDamageStruct.attackedType )
				{
					case Attackable.AttackedType.StunAttack:
					case Attackable.AttackedType.Frozen:
					case Attackable.AttackedType.TimeStop:
					bool ableDisable = true;
					bool setNamePosition = false;
					string _effectName = string.Empty;
					Vector3 _effectPos = new Vector3();

					if ( this is MonsterFSM )
					{
						MonsterFSM _thisMonsterFSM = this;
						float _resiDisable = 0;

						if ( TempDamageStruct.attackedType == Attackable.AttackedType.StunAttack )
						{
							// The awakening value is scaled to a percent. With a value of 0.3 the
							// threshold is 30, and any roll below 30 resists the stun, so no
							// effect is spawned and no time is added.
							_resiDisable = _thisMonsterFSM.GetAwakeningPassiveValue( GlobalData.AwakeningName.Resistance_Stun, 1 ) * 100f;
						}
						else if ( TempDamageStruct.attackedType == Attackable.AttackedType.Frozen )
						{
							_resiDisable = _thisMonsterFSM.GetAwakeningPassiveValue( GlobalData.AwakeningName.Resistance_Freeze, 1 ) * 100f;
						}

						int min = 0;
						int max = 100;
						// TimeStop leaves _resiDisable at 0, so only a roll below 0 could resist
						// it.
						int Percent = this.GetRandomRange( min, max );

						if ( Percent < _resiDisable )
						{
							ableDisable = false;
						}
					}

					if ( ableDisable )
					{
						// Stun spawns at GetEffectPos and follows the name position. Frozen spawns
						// at the monster's transform position. TimeStop sets no effect name, so it
						// only extends the timer.
						if ( TempDamageStruct.attackedType == Attackable.AttackedType.StunAttack )
						{
							_effectName = this.stunTimeEffect;
							setNamePosition = true;
							_effectPos = monsterFsm.GetEffectPos();
						}
						else if ( TempDamageStruct.attackedType == Attackable.AttackedType.Frozen )
						{
							_effectName = monsterFsm.frozenTimeEffect;
							setNamePosition = false;
							_effectPos = monsterFsm.transform.position;
						}
						else if ( TempDamageStruct.attackedType == Attackable.AttackedType.TimeStop )
						{
							setNamePosition = false;
							_effectPos = monsterFsm.transform.position;
						}

						if ( !string.IsNullOrEmpty( _effectName ) )
						{
							// Only one effect object exists per type, and repeated hits reuse it.
							// The slot is checked again after the bundle-load yield because
							// another hit's coroutine may have filled it in the meantime.
							if ( this.disableObjectMap[ TempDamageStruct.attackedType ] == null )
							{
								yield return this.StartCoroutine( BundleManager.ReadyToLoadAssetBundle( _effectName ) );

								if ( this.disableObjectMap[ TempDamageStruct.attackedType ] == null )
								{
									GameObject _bundleObject = BundleManager.Load( _effectName, typeof( GameObject ) ) as GameObject;
									this.disableObjectMap[ TempDamageStruct.attackedType ] = TG.Instantiate( _bundleObject, _effectPos, Quaternion.identity ) as GameObject;
								}
							}

							if ( this.disableObjectMap[ TempDamageStruct.attackedType ] != null )
							{

								if ( TempDamageStruct.attackedType == Attackable.AttackedType.Frozen )
								{
									// Only the Frozen effect is resized, uniformly, to
									// GetEffectScale.
									this.disableObjectMap[ TempDamageStruct.attackedType ].transform.localScale = Vector3.one * GetEffectScale();
								}

								// MoveToTarget is added if the prefab lacks it, so that the effect
								// can be pointed at this monster's transform.
								MoveToTarget _moveToTarget = this.disableObjectMap[ TempDamageStruct.attackedType ].GetComponent<MoveToTarget>();
								if ( _moveToTarget == null )
								{
									_moveToTarget = this.disableObjectMap[ TempDamageStruct.attackedType ].AddComponent<MoveToTarget>();
								}
								_moveToTarget.target = this.transform;
								_moveToTarget.SetisDebuffEffectOnNamepostion( setNamePosition, this);
							}
						}

						// The end time is now plus the skill time plus 0.5 s, and it can only move
						// later. Example: a 2 s stun at time 10 gives 12.5; a 1 s stun at time 11
						// gives 12.5 again, which is not greater, so nothing changes.
						float valueTime = 0.5f + TempDamageStruct.skillStunTime + Time.time;

						if ( valueTime > this.stunEndTime )
						{
							this.stunEndTime = valueTime;
						} // if
					}
					break;

				case Attackable.AttackedType.Sleep:
	

						// Raid bosses get neither the sleep effect nor any sleep time.
						if ( !this.isRaidBoss )
						{
							if ( this.disableObjectMap[ TempDamageStruct.attackedType ] == null )
							{
								yield return this.StartCoroutine( BundleManager.ReadyToLoadAssetBundle( GoblinHunterOption.instance.sleepEffect ) );

								if ( this.disableObjectMap[ TempDamageStruct.attackedType ] == null )
								{
									GameObject sleepEffect = BundleManager.Load( GoblinHunterOption.instance.sleepEffect, typeof( GameObject ) ) as GameObject;

									// The bool cast on a Unity object is false when the object is
									// null or destroyed.
									if ( ( bool ) sleepEffect )
									{
										this.disableObjectMap[ TempDamageStruct.attackedType ] = TG.Instantiate( sleepEffect, this.GetEffectPos(), Quaternion.identity ) as GameObject;

										if ( ( bool ) this.disableObjectMap[ TempDamageStruct.attackedType ] )
										{
											MoveToTarget sleepmovetotarget =
												this.disableObjectMap[ TempDamageStruct.attackedType ].GetComponent<MoveToTarget>();

											if ( sleepmovetotarget != null )
											{
												sleepmovetotarget.target = this.transform;
											} // if
										} // if
									} // if
								} // if
							} // if

							float valueTime = 0.5f + TempDamageStruct.skillStunTime + Time.time;

							if ( valueTime > this.stunEndTime )
							{
								this.stunEndTime = valueTime;
							} // if
						} // if

	
						break;
				}


				// Fear is read from damageOption, separately from attackedType. It extends the
				// stun time but spawns no effect.
				switch ( TempDamageStruct.damageOption )
				{
					case Attackable.DamageOption.Fear:
						float valueTime = 0.5f + TempDamageStruct.skillStunTime + Time.time;

						if ( valueTime > this.stunEndTime )
						{
							this.stunEndTime = valueTime;
						} // if
						break;
				}
			} // if
		} // if

		// stunEndTime can be pushed later by other hits while this loop waits, so the cleanup
		// below runs only after the latest end time.
		while ( Time.time <= this.stunEndTime )
		{
			yield return null;
		} // while

		if ( Time.time >= this.stunEndTime )
		{
			if ( this.isDisabledAttackedTypeMap.ContainsKey( TempDamageStruct.attackedType ) )
				this.isDisabledAttackedTypeMap[TempDamageStruct.attackedType] = false;
		
			// The map entry keeps a reference to the destroyed object. Unity's null checks treat
			// that object as null, so the next hit of this type spawns a new effect.
			if ( this.disableObjectMap.ContainsKey( TempDamageStruct.attackedType ) && ( bool ) this.disableObjectMap[ TempDamageStruct.attackedType ] )
				UnityEngine.Object.Destroy(this.disableObjectMap[ TempDamageStruct.attackedType ]);
		} // if
	}

	/// <summary>
	/// Runs as the NetworkValueCheckFsm delegate. It plays the hit or knockback motion, then a stun
	/// or fear phase until stunEndTime, and finally either BeginDie or a wait followed by
	/// OnDetectRange.
	/// </summary>
	public virtual IEnumerator AfterAttacked()
	{
		MonsterFSM monsterFsm = this;

		bool TempIsDie = ( double ) monsterFsm.HitPoint <= 0.0;

		// Death is only flagged here. BeginDie is called at the very end, after the motion and the
		// stun phase.
		if ( TempIsDie )
			monsterFsm.state = Attackable.State.Die;

		MonsterFSM.DamageStruct TempDamageStruct = new MonsterFSM.DamageStruct();
		TempDamageStruct.customAttack = monsterFsm.damageStruct.customAttack;
		TempDamageStruct.attackedType = monsterFsm.damageStruct.attackedType;
		TempDamageStruct.moveBack = monsterFsm.damageStruct.moveBack;
		TempDamageStruct.attackDirection = monsterFsm.damageStruct.attackDirection;
		TempDamageStruct.fromPlayer = monsterFsm.damageStruct.fromPlayer;
		TempDamageStruct.skillStunTime = monsterFsm.damageStruct.skillStunTime;
		TempDamageStruct.damageOption = monsterFsm.damageStruct.damageOption;

		if ( TempDamageStruct.attackedType != Attackable.AttackedType.NoMotion && !monsterFsm.isTimeStop )
		{
			monsterFsm.forceAttackTiming = true;

			string clipName = string.Empty;

			// For an attackedType outside these cases, clipName stays empty and PlayAnimation
			// receives an empty name.
			switch ( TempDamageStruct.attackedType )
			{
				case Attackable.AttackedType.DefaultAttack:
				case Attackable.AttackedType.StunAttack:
				case Attackable.AttackedType.Sleep:
				case Attackable.AttackedType.Frozen:

					// stayAndDontKnockback cancels the slide back, but the hit animation still
					// plays.
					if ( !monsterFsm.stayAndDontKnockback )
					{
						monsterFsm.AttackedMoveBack( TempDamageStruct.moveBack, TempDamageStruct.attackDirection );
					} // if

					clipName = monsterFsm.attackedAniName;
					break;
				case Attackable.AttackedType.KnockbackAttack:
					monsterFsm.isKknockbackAttackedAnimationPlaying = true;
					clipName = monsterFsm.attackedJumpAnimationClipName;

					if ( monsterFsm.KnockbackSoundClip != null )
					{
						monsterFsm.DelayedPlaySound( monsterFsm.KnockbackSoundClip, monsterFsm.KnockbackSound.delay, monsterFsm.KnockbackSound.volume, monsterFsm.KnockbackSound.pitch, 3, 70 );
					}

					// After KnockbackAttackNotAttackedBeginTime, DoNotAttackedMotion switches the
					// state to NotAttackedMotion unless the monster is dead.
					monsterFsm.Invoke( "DoNotAttackedMotion", monsterFsm.option.KnockbackAttackNotAttackedBeginTime );

					// This is a one-time swap: moving to Changed stops later knockbacks from
					// repeating it. Only entry 0 is used, and a null clip keeps the current name
					// or clip. NormalMoveSpeed is overwritten in every case.
					if ( monsterFsm.afterKnockbackAniChangeState == MonsterFSM.AfterKnockbackAniChangeState.ReadyTochange )
					{
						monsterFsm.afterKnockbackAniChangeState = MonsterFSM.AfterKnockbackAniChangeState.Changed;

						if ( monsterFsm.knockbackAniChange[0].run != null )
							monsterFsm.runAniName = monsterFsm.knockbackAniChange[0].run.name;

						if ( monsterFsm.knockbackAniChange[0].walk != null )
							monsterFsm.walkAniName = monsterFsm.knockbackAniChange[0].walk.name;

						if ( monsterFsm.knockbackAniChange[0].idle != null )
							monsterFsm.idleAniName = monsterFsm.knockbackAniChange[0].idle.name;

						if ( monsterFsm.knockbackAniChange[0].attacked != null )
							monsterFsm.attackedAniName = monsterFsm.knockbackAniChange[0].attacked.name;

						if ( monsterFsm.knockbackAniChange[0].attack1 != null )
							monsterFsm.attack1.animationClip = monsterFsm.knockbackAniChange[0].attack1;

						if ( monsterFsm.knockbackAniChange[0].attack2 != null )
							monsterFsm.attack2.animationClip = monsterFsm.knockbackAniChange[0].attack2;

						if ( monsterFsm.knockbackAniChange[0].attack3 != null )
							monsterFsm.attack3.animationClip = monsterFsm.knockbackAniChange[0].attack3;

						if ( monsterFsm.knockbackAniChange[0].attack4 != null )
							monsterFsm.attack4.animationClip = monsterFsm.knockbackAniChange[0].attack4;

						monsterFsm.AddClip( monsterFsm.knockbackAniChange[0].run );
						monsterFsm.AddClip( monsterFsm.knockbackAniChange[0].walk );
						monsterFsm.AddClip( monsterFsm.knockbackAniChange[0].idle );
						monsterFsm.AddClip( monsterFsm.knockbackAniChange[0].attacked );
						monsterFsm.AddClip( monsterFsm.knockbackAniChange[0].attack1 );
						monsterFsm.AddClip( monsterFsm.knockbackAniChange[0].attack2 );
						monsterFsm.AddClip( monsterFsm.knockbackAniChange[0].attack3 );
						monsterFsm.AddClip( monsterFsm.knockbackAniChange[0].attack4 );

						monsterFsm.registerAttackMotionSpeed( monsterFsm.knockbackAniChange[0].attack1 );
						monsterFsm.registerAttackMotionSpeed( monsterFsm.knockbackAniChange[0].attack2 );
						monsterFsm.registerAttackMotionSpeed( monsterFsm.knockbackAniChange[0].attack3 );
						monsterFsm.registerAttackMotionSpeed( monsterFsm.knockbackAniChange[0].attack4 );

						monsterFsm.NormalMoveSpeed = monsterFsm.knockbackAniChange[0].moveSpeed;
					} // if

					break;
				default:
					break;
			}

			monsterFsm.PlayAnimation( clipName, 0f );
			this.NavAgentUpdate( false );

			// The motion is treated as ending 0.3 s before the clip does. Example: a 1.2 s clip
			// started at time 5 ends the loop at 5.9.
			float endMotionTime = this.GetAnimationLength( clipName ) + Time.time - 0.3f;

			if ( TempDamageStruct.attackedType == Attackable.AttackedType.KnockbackAttack )
			{
				this.LookAtTarget();
				// attackDirection is used as a point. Subtracting the result below moves
				// desPosition away from that point, by moveBackWeight units.
				Vector3 attackedDirection = TempDamageStruct.attackDirection - monsterFsm.transform.position;
				attackedDirection.Normalize();

				float endAttackedMoveTime = Time.time + monsterFsm.attackedMoveTime;

				monsterFsm.isFly = true;

				float startTime = Time.time;
				Vector3 startPosition = monsterFsm.transform.position;
				float moveBackWeight = 0.0f;
				// A customAttack with forceMoveBack above 0 replaces moveBack with a random value
				// from 0 to forceMoveBack. Otherwise, moveBack 2, attackMoveWeight 1.5 and a
				// random factor of 1 give a push of 3 units. The factor is fixed at 1 when the
				// monster is dying or there is no player.
				if (   TempDamageStruct.customAttack != null
					&& TempDamageStruct.customAttack.forceMoveBack > 0.0f
					)
				{
					var randomMoveBack = GetRandomRange( 0.0f, TempDamageStruct.customAttack.forceMoveBack );
					moveBackWeight = monsterFsm.attackMoveWeight * randomMoveBack;
				}
				else
				{
					var randomMoveBack = TempIsDie || TempDamageStruct.fromPlayer == null
						? 1.0f
						: TempDamageStruct.fromPlayer.playerAttackBase.GetRandomMoveBack();
					moveBackWeight = TempDamageStruct.moveBack * monsterFsm.attackMoveWeight * randomMoveBack;
				}
				Vector3 desPosition = monsterFsm.transform.position - attackedDirection * moveBackWeight;

				monsterFsm.NavAgentUpdate( false );

				while ( endMotionTime > Time.time && !monsterFsm.stateChange )
				{
					if ( endAttackedMoveTime > Time.time )
					{
						// remainTime is in fact the time elapsed, so the lerp factor goes from 1
						// down to 0 and the position slides from startPosition to desPosition.
						// Example: attackedMoveTime 0.5 and 0.25 s elapsed give a factor of 0.5,
						// which is halfway. No move is made while navMeshAgent is disabled.
						float remainTime = Time.time - startTime;
						if (monsterFsm.navMeshAgent.enabled)
						{
							monsterFsm.transform.position = GetNavPosition(Vector3.Lerp(desPosition, startPosition,
							(monsterFsm.attackedMoveTime - remainTime) / monsterFsm.attackedMoveTime));
						}
					} // if
					yield return null;
				} // while

				monsterFsm.NavAgentUpdate( true );

				// The get-up clip plays only for a living, uninterrupted monster that has a get-up
				// clip name.
				if ( !TempIsDie && !monsterFsm.stateChange && monsterFsm.attackedGetUpAnimationClipName != string.Empty )
				{
					monsterFsm.NavAgentUpdate( false );

					float endRandomDelayTime = 0;
					// Ordinary monsters in stage and unlisted modes wait an extra RandomValue
					// seconds before getting up. In MonsterArena, and for non-stage allies, the
					// end time is 0, so the wait loop ends at once.
					switch (StagePropertie.GameMode)
                    {
						case GHGlobal.GameMode.Stage:
						case GHGlobal.GameMode.StageRaid:
						case GHGlobal.GameMode.StageRaidBoss:
                        {
							if (!isAlly)
                            {
								endRandomDelayTime = Time.time + monsterFsm.RandomValue;
                            }
							else
                            {
								endRandomDelayTime = 0;
                            }
                        }break;
						case GHGlobal.GameMode.MonsterArena:
							endRandomDelayTime = 0;
							break;
						default:
							endRandomDelayTime = Time.time + monsterFsm.RandomValue;
							break;
					}


					// Allies, bosses and raid bosses never wait. Their stateChange is also
					// cleared, so an interruption during the knockback does not stop them from
					// getting up.
					if (isAlly || isBoss || isRaidBoss)
					{
						endRandomDelayTime = 0;
						monsterFsm.stateChange = false;
					}

					while ( Time.time < endRandomDelayTime && !monsterFsm.stateChange )
						yield return null;

					if ( !monsterFsm.stateChange )
					{
						monsterFsm.PlayAnimation( monsterFsm.attackedGetUpAnimationClipName );

						endMotionTime = this.GetAnimationLength( monsterFsm.attackedGetUpAnimationClipName ) + Time.time;

						while ( Time.time < endMotionTime && ! monsterFsm.stateChange )
							yield return null;
					} // if

					// The state is set to Normal even if the get-up clip was cut short.
					monsterFsm.state = Attackable.State.Normal;
					monsterFsm.NavAgentUpdate( true );
				} // if

				// Only a dying monster whose knockback was not interrupted is flagged with
				// lastMotionKnockback.
				if ( TempIsDie && !monsterFsm.stateChange )
				{
					monsterFsm.lastMotionKnockback = true;
				}

				monsterFsm.isFly = false;

			} // if
		} // if

		bool isFearAttacked = false;
		// Fear also installs FixedTimeRandomMove as controlDisableFsm, on top of the inline random
		// walk below. Every other hit plays the stun loop with navigation off.
		switch ( TempDamageStruct.damageOption )
		{
			case Attackable.DamageOption.Fear:
				isFearAttacked = true;
				monsterFsm.controlDisableFsm = new Attackable.StateDelegator( this.FixedTimeRandomMove );
				break;
			default:
				break;
		}

		if ( !isFearAttacked )
		{
			monsterFsm.PlayAnimation( AniKind.monster_stun, 0.3f );
			this.NavAgentUpdate( false );
		} // if
		else
		{
			monsterFsm.PlayAnimation( AniKind.run, 0.3f );
			monsterFsm.NavAgentUpdate( true );

			while ( Time.time < stunEndTime && !stateChange )
			{
				// Each axis gets a random offset between minMoveableDistance and
				// maxMoveableDistance. Its sign flips when RandomValue is above 0.5, and the
				// result is snapped to the nav mesh.
				float addX = GetRandomRange( minMoveableDistance, maxMoveableDistance );
				float addZ = GetRandomRange( minMoveableDistance, maxMoveableDistance );

				if ( monsterFsm.RandomValue > 0.5 )
					addX *= -1f;

				if ( monsterFsm.RandomValue > 0.5 )
					addZ *= -1f;

				Vector3 toPos = monsterFsm.transform.position + new Vector3( addX, 0, addZ );
				toPos = monsterFsm.GetNavPosition( toPos );
				monsterFsm.SetNavDestinationAndLookAt( toPos );

				// Waits one frame after setting the destination, then until the agent is enabled.
				// It then walks until it is within the agent's radius, the stun ends, or
				// StateChange is set.
				yield return null;
				monsterFsm.PlayAnimation( monsterFsm.walkAniName );
				
				while ( !monsterFsm.navMeshAgent.enabled )
					yield return null;

				while (Time.time < stunEndTime 
					&& monsterFsm.navMeshAgent.remainingDistance > monsterFsm.navMeshAgent.radius
					&& !StateChange)
				{
					if ( Time.deltaTime == 0 )
					{
						yield return null;
						continue;
					}
					yield return null;
				} // while
			} // while
		} // else

		// Waits out any remaining stun time, but stops early if the monster has died.
		while ( Time.time <= monsterFsm.stunEndTime && monsterFsm.state != Attackable.State.Die )
			yield return null;

		// Sleep ends with the state set back to Normal, but only for a monster that is still
		// alive.
		if ( TempDamageStruct.attackedType == Attackable.AttackedType.Sleep && ( double ) monsterFsm.HitPoint > 0.0 )
			monsterFsm.state = Attackable.State.Normal;

		monsterFsm.isKknockbackAttackedAnimationPlaying = false;

		if ( TempIsDie )
            monsterFsm.BeginDie();
		else
		{
			// Waits while GetIsHaveAfterAttacked is true and the monster is alive, then returns to
			// detection.
			while ( monsterFsm.GetIsHaveAfterAttacked() && ( double ) monsterFsm.HitPoint > 0.0 )
			{
				yield return null;
			}

			monsterFsm.OnDetectRange();
		}
		
	}

	/// <summary>
	/// Reads the live damageStruct, so cleanup targets the latest hit's type. The flag is cleared
	/// and the effect destroyed even when the wait was interrupted, but OnDetectRange is skipped in
	/// that case.
	/// </summary>
	private IEnumerator ContinueStun()
	{
		MonsterFSM monsterFsm = this;
		monsterFsm.PlayAnimation( AniKind.monster_stun, 0.3f );
		monsterFsm.NavAgentUpdate( false );

		while ( Time.time <= stunEndTime && !monsterFsm.stateChange )
		{
			yield return null;
		} // while

		if ( monsterFsm.damageStruct.attackedType == Attackable.AttackedType.Sleep && monsterFsm.state != Attackable.State.Die )
			monsterFsm.state = Attackable.State.Normal;

		if ( monsterFsm.isDisabledAttackedTypeMap.ContainsKey( monsterFsm.damageStruct.attackedType ) )
		{
			monsterFsm.isDisabledAttackedTypeMap[ monsterFsm.damageStruct.attackedType ] = false;
		}

		if ( monsterFsm.disableObjectMap.ContainsKey( monsterFsm.damageStruct.attackedType ) )
        {
			UnityEngine.Object.Destroy(monsterFsm.disableObjectMap[monsterFsm.damageStruct.attackedType]);
		}

		if ( !monsterFsm.stateChange )
            monsterFsm.OnDetectRange();
	}

	/// <summary>
	/// Setting isTimeStop makes PlayAfterAttackedFSMCo and AfterAttacked skip their effect and
	/// motion work until the freeze ends.
	/// </summary>
	private IEnumerator ContinueTimeStop()
	{
		MonsterFSM monsterFsm = this;
		monsterFsm.isTimeStop = true;
		monsterFsm.state = Attackable.State.NotAttackedMotion;
		monsterFsm.StopAnimation();
		monsterFsm.NavAgentUpdate( false );

		while ( Time.time <= monsterFsm.stunEndTime && !monsterFsm.stateChange )
		{
			yield return null;
		} // while

		monsterFsm.isTimeStop = false;
		// The state is already Normal here unless the monster died, so the Sleep check that
		// follows does not change the result.
		if ( monsterFsm.state != Attackable.State.Die )
			monsterFsm.state = Attackable.State.Normal;

		if ( monsterFsm.damageStruct.attackedType == Attackable.AttackedType.Sleep && monsterFsm.state != Attackable.State.Die )
			monsterFsm.state = Attackable.State.Normal;

        if ( Time.time >= monsterFsm.stunEndTime || stateChange)
		{
			// This indexer needs a TimeStop entry in disableObjectMap, which
			// PlayAfterAttackedFSMCo adds when it handles a TimeStop hit.
			if ( monsterFsm.disableObjectMap[ Attackable.AttackedType.TimeStop ] != false )
			{

				if ( monsterFsm.isDisabledAttackedTypeMap.ContainsKey( Attackable.AttackedType.TimeStop ) )
				{
					monsterFsm.isDisabledAttackedTypeMap[ Attackable.AttackedType.TimeStop ] = false;
				}

				if ( monsterFsm.disableObjectMap.ContainsKey( Attackable.AttackedType.TimeStop ) && monsterFsm.disableObjectMap[ Attackable.AttackedType.TimeStop ])
				{
					UnityEngine.Object.Destroy(monsterFsm.disableObjectMap[ Attackable.AttackedType.TimeStop ]);
				}
			}
		}

		if ( !monsterFsm.stateChange && monsterFsm.state != Attackable.State.Die )
            monsterFsm.OnDetectRange();
	}

	/// <summary>
	/// Uses the same random wandering as the fear branch of AfterAttacked, but starts with
	/// navigation off. The inner loop then waits until something enables navMeshAgent.
	/// </summary>
	protected virtual IEnumerator FixedTimeRandomMove()
	{
		PlayAnimation( AniKind.run, 0.3f );
		NavAgentUpdate( false );

		while ( Time.time < stunEndTime && !stateChange )
		{
			float addX = GetRandomRange( minMoveableDistance, maxMoveableDistance );
			float addZ = GetRandomRange( minMoveableDistance, maxMoveableDistance );

			if ( RandomValue > 0.5 )
				addX *= -1f;

			if ( RandomValue > 0.5 )
				addZ *= -1f;

			Vector3 toPos = transform.position + new Vector3( addX, 0, addZ );
			toPos = GetNavPosition( toPos );
			SetNavDestinationAndLookAt( toPos );

			yield return null;
			PlayAnimation( walkAniName );
			
			while ( !navMeshAgent.enabled )
				yield return null;

			while ( Time.time < stunEndTime &&
				navMeshAgent.remainingDistance > navMeshAgent.radius
				&& !StateChange )
			{
				if ( Time.deltaTime == 0 )
				{
					yield return null;
					continue;
				}
				yield return null;
			} // while
		} // while

		if ( !stateChange )
            OnDetectRange();
	}

	/// <summary>
	/// Stops every animation on m_bip and holds still until stunEndTime or a state change.
	/// </summary>
	protected virtual IEnumerator FixedTimeStop()
	{
		m_bip.Stop();
		NavAgentUpdate( false );

		while ( Time.time < stunEndTime && !stateChange )
		{
			yield return null;
		} // while

		if ( !stateChange )
            OnDetectRange();
	}

	void RunAway()
    {
		NetworkValueCheckFsm = new StateDelegator( RunAwayToRegenPointCo );
    }

	/// <summary>
	/// Runs toward startPoint until within 2 units or until the agent is disabled, then disables
	/// and destroys this GameObject. Without a navMeshAgent, it destroys the object at once.
	/// </summary>
	IEnumerator RunAwayToRegenPointCo()
	{
		if ( navMeshAgent )
		{
			PlayAnimation( AniKind.run );
			NavAgentUpdate( true );
			navMeshAgent.enabled = true;
			SetNavDestinationAndLookAt( startPoint );
			yield return null;

			// The one-frame yield before this loop gives the agent a frame to pick up the
			// destination before remainingDistance is read.
			while ( navMeshAgent.enabled && navMeshAgent.remainingDistance > 2.0f )
				yield return null;
		}
		this.enabled = false;
		Destroy(gameObject);
	}

	/// <summary>
	/// Sends only allies away.
	/// </summary>
	internal static void RunAwayMyGuardian()
	{
		if ( GHGlobal.ShowDebugLog )
			Debug.Log( "RunAwayMyGuardian" );
		foreach ( MonsterFSM item in monsters )
		{
			if ( item.isAlly )
			{
				item.RunAway();
				if ( GHGlobal.ShowDebugLog )
					Debug.Log( "item = " + item.name );
			}
		}
	}

	internal static void RunAwayToRegenPoint()
	{
		// Non-boss enemies run away, while bosses stay in place.
		foreach ( MonsterFSM item in monsters )
		{
			if ( !item.isBoss && !item.isAlly )
			{
				item.RunAway();
			}
			if ( item.isAlly )
			{
				// MenuIdle becomes the ally's state, so it idles until its state changes.
				item.NetworkValueCheckFsm = item.MenuIdle;
			}
		}
	}

	public void OnTriggerEnter(Collider other)
	{
        // Only monsters with an attribute above Normal grade react, and only once collidingEnemy
        // exists.
        if (monsterAttribute == null || monsterAttribute.GradeType == Server.MonsterGradeType.Normal)
        {
            return;
        }
        
        if (this.collidingEnemy == null)
	    {
            return;
	    }

		if ( other.tag == TagKind.Hunter || ( this.isBoss && other.tag == TagKind.MyGuardian ) )
		{
			Attackable attackable = other.GetComponent<Attackable>();
			if ( attackable == null )
            {
				return;
            }

			// Monsters on the same side are ignored, and collidingEnemy prevents a second
			// PullPlayer for a transform that is already inside.
			if ( this.isAlly == attackable.isAlly )
			{
				return;
			}

			if ( collidingEnemy.Contains( other.transform ) )
            {
				if (GHGlobal.ShowDebugLog)
				{
					Debug.Log("이미 collidingPlayers에 있음");
				}
				return;
            }

		    collidingEnemy.Add( other.transform );
			StartCoroutine( PullPlayer( other ) );
        
		}
	}
    
    /// <summary>
    /// Removing the transform ends that target's PullPlayer loop, which runs only while
    /// collidingEnemy contains it.
    /// </summary>
    public void OnTriggerExit( Collider other )
    {
         if ( other.tag == TagKind.Hunter || ( this.isBoss && other.tag == TagKind.MyGuardian ) )
        {
            Attackable attackable = other.GetComponent<Attackable>();
			if ( attackable == null )
            {
                return;
            }

            if ( this.isAlly == attackable.isAlly )
            {
                return;
            }

            if ( this.collidingEnemy == null )
            {
                return;
            }

			this.collidingEnemy.Remove( other.transform );
        
 		}
    }

	/// <summary>
	/// colliderRadius uses -1 as a "not computed" value and is cached after the first call. Each
	/// frame the target is moved relative to this monster until it leaves collidingEnemy.
	/// </summary>
	IEnumerator PullPlayer( Collider other )
	{
		Transform enterTransform = other.transform;
		int frimae = 0;
		float otherRadius = GetColliderRadius( other );
		

		if (colliderRadius == -1)
		{
			colliderRadius = GetColliderRadius( collider);
		}

		if ( colliderRadius == -1 ) 
		{
			colliderRadius = collider.bounds.max.magnitude + minimumOffset;
		}

		while ( collidingEnemy.Contains( enterTransform ) )
		{
			if ( enterTransform != null && transform != null )
			{

				if ( pullForce >= 100 )
				{
					// When pullForce is at least 100, the target is placed on a ring of
					// otherRadius + colliderRadius + frimae * deltaTime, but only if that is
					// farther than its current distance. Example: radii 0.6 and 1.0 give a 1.6
					// ring, so a target at 1.2 moves to 1.6 and a target at 2 stays. The ring
					// grows each frame as frimae increases.
					float originalDistance = ( enterTransform.position - transform.position ).sqrMagnitude;
					Vector3 pullVector = enterTransform.position - transform.position;
					Vector3 newPos = transform.position + pullVector.normalized * ( otherRadius + colliderRadius + frimae * Time.deltaTime );
					float newDistance = ( newPos - transform.position ).sqrMagnitude;
					if ( newDistance > originalDistance )
					{
						enterTransform.position = newPos;
					}

					frimae++;
				}
				else
				{
					Vector3 pullVector = enterTransform.position - transform.position;
					pullVector.Normalize();
					// With a lower pullForce, the target moves along its own forward plus the unit
					// direction away from this monster, at pullForce units per second.
					enterTransform.position += ( enterTransform.forward + pullVector ) * Time.deltaTime * pullForce;
				}
			}
			yield return null;
		}
	}


    /// <summary>
    /// Capsule and sphere colliders return their radius plus minimumOffset. A box returns the full
    /// length of its size diagonal plus the offset. Any other collider logs an error and returns
    /// half the distance of its bounds' max corner from the world origin.
    /// </summary>
    private float GetColliderRadius( Collider collider )
    {
        float ret = 0.0f;
        if ( collider is CapsuleCollider )
        {
            var capsule = collider as CapsuleCollider;
            ret = capsule.radius + minimumOffset;
        }
        else if ( collider is SphereCollider )
        {
            var sphere = collider as SphereCollider;
            ret = sphere.radius + minimumOffset;
        }
        else if ( collider is BoxCollider )
        {
            var box = collider as BoxCollider;
			var size = box.size;
            ret = size.magnitude + minimumOffset;
        }
        else
        {
            Debug.LogError( string.Format( "Invalid collider : {0}, {1}", collider.name, collider.GetType() ) );
            ret = collider.bounds.max.magnitude * 0.5f;
        }

        return ret;
    }

	public void SetDefaultPositionMoveFsm()
	{
		NetworkValueCheckFsm = new StateDelegator(this.DefaultPositionMove);
	}

	bool MoveAttackable
	{
		get
		{
			return moveAttackable;
		}
		set
		{
			moveAttackable = value;

		}
	}

	/// <summary>
	/// The destination is snapped to the nav mesh, and the attack flags and destination are stored
	/// for GotoPositionCo to read.
	/// </summary>
	public void GotoPosition(Vector3 desPosition, bool attackable, bool attackedable)
	{
		desPosition = GetNavPosition( desPosition );
		MoveAttackable = attackable;
		moveAttackedable = attackedable;
		moveDestination = desPosition;
		NetworkValueCheckFsm = new StateDelegator( GotoPositionCo);
	}

	public void GotoStartPosition( Vector3 desPosition)
	{
		// -1 sets every bit of the walkable mask. Both attacking and being attacked are turned off
		// for the trip.
		WalkableMask = -1;
		desPosition = GetNavPosition( desPosition );
		moveDestination = desPosition;
		MoveAttackable = false;
		moveAttackedable = false;
		NetworkValueCheckFsm = new StateDelegator( GotoPositionCo);
	}

	public IEnumerator MenuIdle()
	{
		// Uses the defense idle clip when m_bip has one, otherwise the plain idle clip.
		PlayAnimation( m_bip.GetClip( AniKind.monster_defenseIdle ) == null ? AniKind.monster_idle : AniKind.monster_defenseIdle );
		// Example: idleTimeBase 3 and idleTimeRandom 1 give an idle of about 2 to 4 seconds, which
		// StateChange can end early.
		float idleFrameRange = idleTimeBase + GetRandomRange( -idleTimeRandom, idleTimeRandom );
		float idleEndTime = idleFrameRange + Time.time;

		while ( Time.time < idleEndTime )
		{
			yield return null;
			if ( StateChange )
				yield break;
		}

		if ( !stateChange )
		{
			MenuIdle();
		}
	}

	public override int GetGuardianID()
	{
		return GuardianID;
	}

	bool IsDummy()
	{
		// True when this monster is linked to an original body, a sheep original, or a spawner.
		return originalBody != null || sheepOriginalMonster != null || spawnerMonster != null;
	}

	public override Attackable GetOriginal()
	{
		// originalBody wins over sheepOriginalMonster. When neither is set, the monster is its own
		// original.
		if ( originalBody != null ) return originalBody;
		if ( sheepOriginalMonster != null ) return sheepOriginalMonster;

		return this;
	}
}
