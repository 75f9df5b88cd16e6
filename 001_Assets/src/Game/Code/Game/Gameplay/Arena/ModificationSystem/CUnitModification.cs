/*
 * Defines effects that attach to arena units and react to game actions passed through a shared
 * input object. SModificationInput carries the requested action, a payload and a result mask; each
 * handler shown calls Continue on it, sometimes adding a flag such as SKIP_GAME_ACTION.
 * CUnitModification registers with its unit in Apply and deregisters in Unbind. Mini-robot effects
 * read their value and flags from static mini data. Special-attack effects read static
 * special-attack data and keep a hit counter that drops at each START_UNITS_TURN. DOT ticks,
 * paralysis and faker removal continue only after a damage, tween, animation or destroy callback
 * returns.
 */
using System;
using Data.Arena;
using DG.Tweening;
using Game.Data;
using Game.Sound;
using Assets.GameScripts.Game.ArenaGame.View.MiniRobot;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Arena
{
	/// <summary>
	/// Handed to a modification's ProcessGameAction; Continue invokes OnProcessingCompleted without
	/// a null check, so the caller must set it before processing starts.
	/// </summary>
	public class SModificationInput
	{
		public ERequestedGameAction GameAction;
		public Action OnProcessingCompleted;
		public Action<ERequestedGameActionResults> OnFinalProcessingCompleted;
		public SGameActionPayload	Payload;

		/// <summary>
		/// Flags accumulate by bitwise OR and only Reset clears them, so one handler's
		/// SKIP_GAME_ACTION survives any later plain Continue call.
		/// </summary>
		private ERequestedGameActionResults m_results;

		public ERequestedGameActionResults Results => m_results;

		/// <summary>
		/// Merges _flag into the results before signalling completion: NONE followed by
		/// SKIP_GAME_ACTION yields SKIP_GAME_ACTION, and no flag can be removed this way.
		/// </summary>
		public void Continue(ERequestedGameActionResults _flag)
		{
			m_results |= _flag;
			OnProcessingCompleted();
		}

		public void Continue()
		{
			OnProcessingCompleted();
		}

		/// <summary>
		/// Returns the object to a blank state for reuse: results back to NONE, both callbacks and
		/// the payload cleared.
		/// </summary>
		public void Reset()
		{
			m_results = ERequestedGameActionResults.NONE;
			OnProcessingCompleted = null;
			OnFinalProcessingCompleted = null;
			Payload = default;
		}
	}

	/// <summary>
	/// Orders modifications through CompareTo on SortPriority, ascending; no class here overrides
	/// SortPriority, so all of them compare equal.
	/// </summary>
	public abstract class CUnitModification : IComparable<CUnitModification>
	{
		public abstract EModifierSource ModifierSource { get; }

		/// <summary>
		/// Unit is Entity cast with "as", so Apply and Unbind need the entity to be a
		/// ConcreteEntityUnit; otherwise Unit is null.
		/// </summary>
		protected           ConcreteEntityUnit Unit          => Entity as ConcreteEntityUnit;
		protected           ConcreteEntity     Entity        { get; private set; }
		public virtual      EModificationFlags ModificationFlags  => EModificationFlags.NONE;
		public abstract     int             BaseValue         { get; }
		protected virtual   int             SortPriority      => 0;

		protected abstract void InternalProcessGameAction(SModificationInput _input);
		public abstract     bool             CanUnitReceiveModification(EModificationFlags _newModification);

		/// <summary>
		/// True if any bit of the argument is set; with a multi-bit mask this means "any of", not
		/// "all of".
		/// </summary>
		public bool HasFlag(EModificationFlags _singleFlag)
		{
			return (ModificationFlags & _singleFlag) != 0;
		}

		/// <summary>
		/// The base only records the target and binds; it never calls _onComplete, so every
		/// override that binds must finish on its own.
		/// </summary>
		public virtual void Apply(ConcreteEntity _targetUnit, Action _onComplete, ConcreteEntityUnit _sourceUnit, SInteractionPayload _payload)
		{
			Entity = _targetUnit;
			Unit.BindModification(this);
		}

		protected virtual void Unbind()
		{
			Unit.UnbindModification(this);
		}

		public void ProcessGameAction(SModificationInput _input)
		{
			InternalProcessGameAction(_input);
		}

		public int CompareTo(CUnitModification _other)
		{
			return SortPriority.CompareTo(_other.SortPriority);
		}

		// needs to be overriden if content creature's modification needs to be cloned to when transfoming
		public virtual void CopyToUnit(ConcreteEntityUnit _targetUnit) 
		{ 
			// MemberwiseClone is shallow: the copy shares every reference field with the original,
			// and only Entity is repointed before binding to the new unit. The original stays
			// bound to its old unit.
			var newMod = this.MemberwiseClone() as CUnitModification;
			newMod.Entity = _targetUnit;
			_targetUnit.BindModification(newMod);
		}
	}

	/// <summary>
	/// Value and flags are looked up again in static mini data on every access, keyed by
	/// ModifierType.
	/// </summary>
	public abstract class CMiniModification : CUnitModification
	{
		public abstract EMiniModifierType ModifierType { get; }

		public override EModifierSource           ModifierSource    => EModifierSource.MINI;
		public override EModificationFlags ModificationFlags => base.ModificationFlags | Data.m_modification;
		public override int             BaseValue         => Data.m_value;

		protected CMiniData Data => CStaticDataManager.Instance.GetMiniData(ModifierType);

		/// <summary>
		/// Default handler passes every action through unchanged.
		/// </summary>
		protected override void InternalProcessGameAction(SModificationInput _input)
		{
			_input.Continue();
		}

		protected virtual void OnBeforeMiniAction(STargetDesc _target, Action _completeCallBack) 
		{
			_completeCallBack(); 
		}

		/// <summary>
		/// Chains three asynchronous steps: the pre-action hook, the robot's action, then the
		/// regular Apply on the target with a null source unit. The caller's _onComplete is wrapped
		/// so it fires after GetCompletionDelay.
		/// </summary>
		public void Apply(CMiniRobot _robot, STargetDesc _target, Action _onComplete, SInteractionPayload _payload)
		{
			OnBeforeMiniAction(_target, delegate
			{
				_robot.DoAction(ModifierType, _target, delegate
				{
					Apply(_target.TargetEntityInstance, delegate
					{
						_onComplete.InvokeDelayed(GetCompletionDelay());
					}, null, _payload);
				});
			});
		}

		/// <summary>
		/// Instant attack and heal finish immediately; every other mini type waits 1.5 seconds
		/// after being applied.
		/// </summary>
		private float GetCompletionDelay()
		{
			switch (ModifierType)
			{
				case EMiniModifierType.ATTACK_INSTANT:
				case EMiniModifierType.HEAL_INSTANT:
					return 0f;

				default:
					return 1.5f;
			}
		}
	}

	public class CMiniModificationAttackBoost : CMiniModification
	{
		public static CMiniModificationAttackBoost Create() => new CMiniModificationAttackBoost();

		public override EMiniModifierType ModifierType => EMiniModifierType.ATTACK_BOOST;

		public override void Apply(ConcreteEntity _targetUnit, Action _onComplete, ConcreteEntityUnit _sourceUnit, SInteractionPayload _payload)
		{
			base.Apply(_targetUnit, _onComplete, _sourceUnit, _payload);
			_onComplete();
		}

		/// <summary>
		/// Unbinds on UNIT_DID_ATTACK, so the boost lasts for one attack; the attack itself is
		/// never skipped.
		/// </summary>
		protected override void InternalProcessGameAction(SModificationInput _input)
		{
			var gameAction = _input.GameAction;

			switch (gameAction)
			{
				case ERequestedGameAction.UNIT_DID_ATTACK:
					Unbind();
					break;
			}

			_input.Continue();
		}

		/// <summary>
		/// Refuses a new modification that shares any flag with this one, so two effects of the
		/// same kind cannot stack.
		/// </summary>
		public override bool CanUnitReceiveModification(EModificationFlags _newModification)
		{
			return (_newModification & ModificationFlags) == 0;
		}
	}

	public class CMiniModificationAttackInstant : CMiniModification
	{
		public static CMiniModificationAttackInstant Create() => new CMiniModificationAttackInstant();

		public override EMiniModifierType ModifierType => EMiniModifierType.ATTACK_INSTANT;

		/// <summary>
		/// Never calls base.Apply, so nothing stays bound. A unit target takes the data value as
		/// damage. A non-unit target is attacked through the action controller only if it has
		/// DestructableByPlayer.
		/// </summary>
		public override void Apply(ConcreteEntity _target, Action _onComplete, ConcreteEntityUnit _sourceUnit, SInteractionPayload _payload)
		{
			var miniData = CStaticDataManager.Instance.GetMiniData(ModifierType);
			if (_target is ConcreteEntityUnit)
				(_target as ConcreteEntityUnit).ApplyDamage(miniData.m_value, _onComplete, null);
			else 
			if (_target.HasProperty(EEntityProperty.DestructableByPlayer))
			{
				var attackPayload = CArenaSession.Instance.ActionController.RequestAttackDestructableEntity(_target);
				attackPayload.Process(_onComplete);
			}
		}

		/// <summary>
		/// If the hit would leave the unit at 0 HP or below, the unit first processes
		/// UNIT_ABOUT_TO_DIE before the robot acts. A paralysis, for example, removes itself on
		/// that action. The result of that processing is ignored.
		/// </summary>
		protected override void OnBeforeMiniAction(STargetDesc _target, Action _completeCallBack)
		{
			if (_target.TargetEntityInstance is ConcreteEntityUnit)
			{
				var unit = _target.TargetEntityInstance as ConcreteEntityUnit;
				var data = CStaticDataManager.Instance.GetMiniData(ModifierType);

				if (unit.GetHpAfterAttackValue(data.m_value) <= 0)
				{
					unit.ProcessGameAction(ERequestedGameAction.UNIT_ABOUT_TO_DIE, _result => { _completeCallBack(); });
					return;
				}
				_completeCallBack();
				return;
			}
			_completeCallBack();
		}

		public override bool CanUnitReceiveModification(EModificationFlags _newModification) => true;
	}

	public class CMiniModificationAttackReduce : CMiniModification
	{
		public static CMiniModificationAttackReduce Create() => new CMiniModificationAttackReduce();

		public override EMiniModifierType ModifierType => EMiniModifierType.ATTACK_REDUCE;

		public override void Apply(ConcreteEntity _targetUnit, Action _onComplete, ConcreteEntityUnit _sourceUnit, SInteractionPayload _payload)
		{
			base.Apply(_targetUnit, _onComplete, _sourceUnit, _payload);
			_onComplete();
		}

		/// <summary>
		/// Removed after the unit's next attack, like the attack boost.
		/// </summary>
		protected override void InternalProcessGameAction(SModificationInput _input)
		{
			var gameAction = _input.GameAction;

			switch (gameAction)
			{
				case ERequestedGameAction.UNIT_DID_ATTACK:
					Unbind();
					break;
			}

			_input.Continue();
		}

		public override bool CanUnitReceiveModification(EModificationFlags _newModification)
		{
			return (_newModification & ModificationFlags) == 0;
		}
	}

	public class CMiniModificationHealInstant : CMiniModification
	{
		public static CMiniModificationHealInstant Create() => new CMiniModificationHealInstant();

		public override EMiniModifierType ModifierType => EMiniModifierType.HEAL_INSTANT;

		/// <summary>
		/// Heals by the data value without binding; the target must be a unit, since the cast
		/// result is used directly.
		/// </summary>
		public override void Apply(ConcreteEntity _targetUnit, Action _onComplete, ConcreteEntityUnit _sourceUnit, SInteractionPayload _payload)
		{
			var miniData = CStaticDataManager.Instance.GetMiniData(ModifierType);
			(_targetUnit as ConcreteEntityUnit).ApplyHeal(miniData.m_value, _onComplete);
		}

		public override bool CanUnitReceiveModification(EModificationFlags _newModification) => true;
	}

	public class CMiniModificationMoveBoost : CMiniModification
	{
		public static CMiniModificationMoveBoost Create() => new CMiniModificationMoveBoost();

		public override EMiniModifierType ModifierType => EMiniModifierType.MOVE_BOOST;

		public override void Apply(ConcreteEntity _targetUnit, Action _onComplete, ConcreteEntityUnit _sourceUnit, SInteractionPayload _payload)
		{
			base.Apply(_targetUnit, _onComplete, _sourceUnit, _payload);
			_onComplete();
		}

		/// <summary>
		/// Removed after the unit's next move.
		/// </summary>
		protected override void InternalProcessGameAction(SModificationInput _input)
		{
			var gameAction = _input.GameAction;

			switch (gameAction)
			{
				case ERequestedGameAction.UNIT_DID_MOVE:
					Unbind();
					break;
			}

			_input.Continue();
		}

		public override bool CanUnitReceiveModification(EModificationFlags _newModification)
		{
			return (_newModification & ModificationFlags) == 0;
		}
	}

	public class CMiniModificationShield : CMiniModification
	{
		public static CMiniModificationShield Create() => new CMiniModificationShield();

		public override EMiniModifierType ModifierType => EMiniModifierType.SHIELD_BOOST;

		public override void Apply(ConcreteEntity _targetUnit, Action _onComplete, ConcreteEntityUnit _sourceUnit, SInteractionPayload _payload)
		{
			base.Apply(_targetUnit, _onComplete, _sourceUnit, _payload);
			_onComplete();
		}

		/// <summary>
		/// Incoming damage breaks the shield: it unbinds and reports SKIP_GAME_ACTION, so that
		/// damage is cancelled. An incoming modifier breaks it the same way only if the modifier
		/// carries a prevented flag. Any other action passes through.
		/// </summary>
		protected override void InternalProcessGameAction(SModificationInput _input)
		{
			var gameAction = _input.GameAction;

			switch (gameAction)
			{
				case ERequestedGameAction.UNIT_ABOUT_TO_RECEIVE_DAMAGE:
					CSoundManager.PlaySfx("sfx_cre_stoneturtle_attack_sp_shieldhurt");
					Unbind();
					_input.Continue(ERequestedGameActionResults.SKIP_GAME_ACTION);
					break;
				
				case ERequestedGameAction.UNIT_ABOUT_TO_RECEIVE_MODIFIER:
					if (CanUnitReceiveModification(_input.Payload.Modification))
					{
						_input.Continue();
						break;
					}
					CSoundManager.PlaySfx("sfx_cre_stoneturtle_attack_sp_shieldhurt");
					Unbind();
					_input.Continue(ERequestedGameActionResults.SKIP_GAME_ACTION);
					break;

				default:
					_input.Continue();
					break;
			}
		}

		/// <summary>
		/// Checks against the shared set CSpecialModificationShield.s_preventedMods, not against
		/// this shield's own flags.
		/// </summary>
		public override bool CanUnitReceiveModification(EModificationFlags _newModification)
		{
			return (_newModification & CSpecialModificationShield.s_preventedMods) == 0;
		}
	}
}

namespace Game.Arena
{
	/// <summary>
	/// EffectHitCounter starts at the data's m_effectHits in Apply and falls by one at each
	/// START_UNITS_TURN, never below 0.
	/// </summary>
	public abstract class CSpecialModification : CUnitModification
	{
		public abstract ESpecialAttackType ModifierType { get; }

		public override EModifierSource           ModifierSource      => EModifierSource.SPECIAL_ATTACK;
		public override EModificationFlags ModificationFlags => base.ModificationFlags | Data.m_modification;
		public override int             BaseValue           => 0;

		protected CSpecialAttackData Data => CStaticDataManager.Instance.GetSpecialAttackData(ModifierType);

		protected int EffectHitCounter { get; set; }

		public override void Apply(ConcreteEntity _targetUnit, Action _onComplete, ConcreteEntityUnit _sourceUnit, SInteractionPayload _payload)
		{
			base.Apply(_targetUnit, _onComplete, _sourceUnit, _payload);
			EffectHitCounter = Data.m_effectHits;
		}

		/// <summary>
		/// Only updates the counter and never calls Continue; each override here calls this first
		/// and then continues on its own.
		/// </summary>
		protected override void InternalProcessGameAction(SModificationInput _input)
		{
			var gameAction = _input.GameAction;

			// The decrement runs before any subclass logic. With m_effectHits = 2, the counter
			// reads 1 on the first turn start and 0 on the second.
			if (gameAction == ERequestedGameAction.START_UNITS_TURN)
				EffectHitCounter = Math.Max(0, EffectHitCounter - 1);
		}
	}

	/// <summary>
	/// Burn or poison: deals damage once on Apply, then again at every START_UNITS_TURN until the
	/// counter reaches 0.
	/// </summary>
	public class CSpecialModificationDOT : CSpecialModification
	{
		EDOTType m_dotType;

		public CSpecialModificationDOT(EDOTType _dotType)
		{
			m_dotType = _dotType;
		}

		public static CSpecialModificationDOT CreateBurning() => new CSpecialModificationDOT(EDOTType.Burn);
		public static CSpecialModificationDOT CreatePoison() => new CSpecialModificationDOT(EDOTType.Poison);

		/// <summary>
		/// Any type other than Poison maps to BURN.
		/// </summary>
		public override ESpecialAttackType ModifierType => m_dotType == EDOTType.Poison ? ESpecialAttackType.POISON : ESpecialAttackType.BURN;

		public override void Apply(ConcreteEntity _targetUnit, Action _onComplete, ConcreteEntityUnit _sourceUnit, SInteractionPayload _payload)
		{
			base.Apply(_targetUnit, _onComplete, _sourceUnit, _payload);
			DealDamage(_onComplete, _sourceUnit);
		}

		protected override void Unbind()
		{
			base.Unbind();
		}

		/// <summary>
		/// With a source unit, as Apply passes, the damage is GetDamage(0) plus the source's
		/// ATTACK_BOOST sum minus its ATTACK_REDUCE sum, tagged UNSPECIFIED. Turn ticks pass no
		/// source and use GetDamage(1), tagged DOT. Example: 3 + 2 - 1 = 4.
		/// </summary>
		private void DealDamage(Action _onComplete, ConcreteEntityUnit _sourceUnit = null)
		{
			bool bIsAttackingUnit = _sourceUnit != null;
			int damageValue = bIsAttackingUnit ? Data.GetDamage(0) : Data.GetDamage(1);
			if (bIsAttackingUnit)
			{
				damageValue += _sourceUnit.GetModifierBaseValueSum(EModificationFlags.ATTACK_BOOST);
				damageValue -= _sourceUnit.GetModifierBaseValueSum(EModificationFlags.ATTACK_REDUCE);
			}

			CTypes.EDamageSource damageSource = bIsAttackingUnit ? CTypes.EDamageSource.UNSPECIFIED : CTypes.EDamageSource.DOT;

			Unit.ApplyDamage(damageValue, _onComplete, _sourceUnit, damageSource);
		}

		protected override void InternalProcessGameAction(SModificationInput _input)
		{
			base.InternalProcessGameAction(_input);

			var gameAction = _input.GameAction;

			if (gameAction == ERequestedGameAction.START_UNITS_TURN)
			{
				// Unbind happens before DealDamage, but Entity is kept, so the final tick still
				// lands. With m_effectHits = 2, the unit is hit on Apply and at two turn starts,
				// and the effect unbinds on the second.
				if (EffectHitCounter == 0)
				{
					Unbind();
				}

				// If the tick kills the unit, SKIP_GAME_ACTION tells the caller to abandon that
				// turn.
				DealDamage(delegate
				{
					if (Unit.IsDead)
					{
						_input.Continue(ERequestedGameActionResults.SKIP_GAME_ACTION);
						return;
					}

					_input.Continue();
				});
				return;
			}
			_input.Continue();
		}

		/// <summary>
		/// While active, blocks any new fossilize, burn, freeze or poison flag.
		/// </summary>
		public override bool CanUnitReceiveModification(EModificationFlags _newModification)
		{
			EModificationFlags preventedEffects = EModificationFlags.FOSSILIZED | EModificationFlags.BURNING | EModificationFlags.FROZEN | EModificationFlags.POISONED;
			return (_newModification & preventedEffects) == 0;
		}
	}

	/// <summary>
	/// Binds to the source unit, not the target, and lives as long as a faker entity does.
	/// </summary>
	public class CSpecialModificationFaker : CSpecialModification, ISimpleSessionAccess
	{
		ConcreteEntityFakerUnit m_fakerInstance;
		public ConcreteEntityFakerUnit FakerInstance => m_fakerInstance;
		public static CSpecialModificationFaker Create() => new CSpecialModificationFaker();

		public override ESpecialAttackType ModifierType => ESpecialAttackType.CREATE_FAKER;

		public override void Apply(ConcreteEntity _targetUnit, Action _onComplete, ConcreteEntityUnit _sourceUnit, SInteractionPayload _payload)
		{
			_targetUnit = _sourceUnit;
			base.Apply(_targetUnit, _onComplete, _sourceUnit, _payload);

			// Reuses and shows the entity whose id is in the payload's StringValue; otherwise
			// spawns a new faker at the payload coordinate. Either way it is then teleported to
			// that coordinate.
			var entityId = _payload.StringValue;
			if (entityId.NotNullOrEmpty())
			{
				m_fakerInstance = this.EntityController().GetEntity(entityId) as ConcreteEntityFakerUnit;
				m_fakerInstance.Show(true);
			}
			else
				m_fakerInstance = this.EntityController().SpawnFakerUnit(_sourceUnit.EntityId, _payload.Coord);

			// After the teleport, a faker that is already dead unbinds at once; otherwise
			// OnDestroyed is hooked to unbind later.
			this.ActionController().RequestTeleportToTargetAction(m_fakerInstance, _payload.Coord).Process(delegate
			{
				// check if already dead!
				if (m_fakerInstance.IsDead)
				{
					Unbind();
				}
				else
				{
					m_fakerInstance.OnDestroyed += Unbind;
				}

				_onComplete();
			});
		}

		/// <summary>
		/// Detaches the OnDestroyed handler first, so a later destruction does not run Unbind a
		/// second time.
		/// </summary>
		protected override void Unbind()
		{
			if (m_fakerInstance)
			{
				m_fakerInstance.OnDestroyed -= Unbind;
			}
			base.Unbind();
		}

		/// <summary>
		/// Destroys the faker entity, unbinds, then runs the callback, which the action handler
		/// sets to _input.Continue so processing resumes after removal.
		/// </summary>
		void RemoveFaker(Action _removedCallBack)
		{
			this.EntityController().DestroyEntity(m_fakerInstance.EntityId);
			Unbind();
			_removedCallBack.InvokeIfNotNull();
		}

		protected override void InternalProcessGameAction(SModificationInput _input)
		{
			base.InternalProcessGameAction(_input);

			var gameAction = _input.GameAction;

			// A new modifier carrying FAKER_ACTIVE removes the current faker first; the unit's
			// death also removes it.
			switch (gameAction)
			{
				case ERequestedGameAction.UNIT_ABOUT_TO_RECEIVE_MODIFIER:
					if (_input.Payload.Modification.HasFlag(EModificationFlags.FAKER_ACTIVE))
					{
						RemoveFaker(_input.Continue);
						break;
					}
					_input.Continue();
					break;

				case ERequestedGameAction.UNIT_DIED:
					RemoveFaker(_input.Continue);
					break;

				default:
					_input.Continue();
					break;
			}
		}

		public override bool CanUnitReceiveModification(EModificationFlags _newModification) => true;

		/// <summary>
		/// Empty, so no copy is bound to the new unit.
		/// </summary>
		public override void CopyToUnit(ConcreteEntityUnit _targetUnit) {}
	}

	/// <summary>
	/// Fossilize or freeze: skips the unit's turns while the counter is positive, then removes
	/// itself.
	/// </summary>
	public class CSpecialModificationParalysis : CSpecialModification
	{
		EParalysisType m_paralysisType;

		public CSpecialModificationParalysis(EParalysisType _type)
		{
			m_paralysisType = _type;
		}

		public static CSpecialModificationParalysis CreateFossilized() => new CSpecialModificationParalysis(EParalysisType.Fossilized);
		public static CSpecialModificationParalysis CreateFrozen() => new CSpecialModificationParalysis(EParalysisType.Frozen);

		public override ESpecialAttackType ModifierType => m_paralysisType == EParalysisType.Fossilized ? ESpecialAttackType.FOSSILIZE : ESpecialAttackType.FREEZE;

		public override void Apply(ConcreteEntity _targetUnit, Action _onComplete, ConcreteEntityUnit _sourceUnit, SInteractionPayload _payload)
		{
			base.Apply(_targetUnit, _onComplete, _sourceUnit, _payload);

			// Adds one on top of m_effectHits, because the base decrements before the check.
			// Example: m_effectHits = 1 gives 2; the first turn start sees 1 and is skipped, the
			// second sees 0 and lifts the paralysis.
			EffectHitCounter++;

			Unit.SetAnimBool(AnimationStateId, true, AnimationStateId, _onComplete);
		}

		protected override void InternalProcessGameAction(SModificationInput _input)
		{
			base.InternalProcessGameAction(_input);

			var gameAction = _input.GameAction;

			if (gameAction == ERequestedGameAction.START_UNITS_TURN)
			{

				// A skipped turn plays a short punch-rotation tween and continues with
				// SKIP_GAME_ACTION only when the tween completes.
				if (EffectHitCounter > 0)
				{
					Vector3 punch = new Vector3(3, 3, 3);
					Unit.transform.DOPunchRotation(punch, 0.5f, 10, 1).OnComplete(() => { _input.Continue(ERequestedGameActionResults.SKIP_GAME_ACTION); });
				}
				else
				{
					RemoveParalysis(_input);
				}
			}
			else if (gameAction == ERequestedGameAction.UNIT_ABOUT_TO_DIE)
			{
				// An imminent death also lifts the paralysis before the death proceeds.
				RemoveParalysis(_input);
			}
			else
				_input.Continue();
		}

		public override bool CanUnitReceiveModification(EModificationFlags _newModification)
		{
			EModificationFlags preventedEffects = EModificationFlags.FOSSILIZED | EModificationFlags.BURNING | EModificationFlags.FROZEN | EModificationFlags.POISONED;
			return (_newModification & preventedEffects) == 0;
		}

		/// <summary>
		/// Resets the action controller context with UNFOSSILIZE and unbinds. It continues only
		/// when the removal animation call finishes.
		/// </summary>
		void RemoveParalysis(SModificationInput _input)
		{
			CArenaSession.Instance.ActionController.AdjustContext(null, default, default, EMiniModifierType.NONE, CTypes.EContextAction.UNFOSSILIZE);
			Unbind();
			Unit.SetAnimBool(AnimationStateId, false, "Remove {0}".ReplaceTag(AnimationStateId), _input.Continue);
		}

		/// <summary>
		/// Names the animation state for each paralysis type; any other value throws.
		/// </summary>
		string AnimationStateId
		{
			get
			{
				switch (m_paralysisType)
				{
					case EParalysisType.Fossilized:
						return "Paralysis";

					case EParalysisType.Frozen:
						return "Freeze";

					default:
						throw new Exception("unknown paralysis type");
				}
			}
		}
	}
}
