/*
 * Presents a unit that copies a real unit's look and numbers: InjectBaseUnitState takes over its
 * modifications, hit points, displayed id and idle animation phase, and the overrides below report
 * those copied values. It never moves (step range 0). Its _FakerBlend shader value is set to 1 at
 * start for player units and otherwise when it is about to take damage.
 */
using static Game.CTypes;
using Data.Arena;
using System;
using UnityEngine;
using Game;

public class ConcreteEntityFakerUnit : ConcreteEntityUnit
{
	public static int s_fakerInstanceCount;
	private EUnitType m_unitType;
	/// <summary>
	/// Displayed hit points default to 1/1 until InjectBaseUnitState copies real values.
	/// </summary>
	private int m_fakeHp = 1;
	private int m_fakeMaxHp = 1;
	public string m_fakeId;


	public void SetUnitType(EUnitType _type)
	{
		m_unitType = _type;
	}

	public override EUnitType UnitType
	{
		get
		{
			return m_unitType;
		}
	}

	public override int DisplayedHp
	{
		get { return m_fakeHp; }
	}

	public override int DisplayedMaxHp
	{
		get { return m_fakeMaxHp; }
	}

	public override int GetStepRange()
	{
		return 0;
	}

	protected override void Start()
	{
		base.Start();

		if (IsPlayerUnit)
		{
			m_renderer.material.SetFloat("_FakerBlend", 1f);
		}
	}

	public override void ProcessGameAction(
		ERequestedGameAction _action,
		Action<ERequestedGameActionResults> _callBack,
		SGameActionPayload _payload = new SGameActionPayload())
	{
		if (_action == ERequestedGameAction.UNIT_ABOUT_TO_RECEIVE_DAMAGE)
		{
			//uncloack faker when enemy will receive damage
			m_renderer.material.SetFloat("_FakerBlend", 1f);
		}
		
		base.ProcessGameAction(_action, _callBack, _payload);
	}

	public override string GetDisplayedId()
	{
		// Falls back to the base id when no fake id was injected.
		if (m_fakeId.NotNullOrEmpty())
		{
			return m_fakeId;
		}
		
		return base.GetDisplayedId();
	}

	/// <summary>
	/// Reads the base unit's normalized time on layer 0 and plays Idle from that point, so both
	/// units animate in step; NotifyHealthChange runs last, once the copied hit points are in
	/// place.
	/// </summary>
	public void InjectBaseUnitState(ConcreteEntityUnit _baseUnit)
	{
		_baseUnit.CopyModificationsTo(this);
		m_fakeMaxHp = _baseUnit.MaxHp;
		m_fakeHp = _baseUnit.Hp;
		m_fakeId = _baseUnit.GetDisplayedId();

		//sync animation state
		float normalizedTime =_baseUnit.m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
		m_targetIdleBlendValue = _baseUnit.m_targetIdleBlendValue;
		m_animator.Play("Idle", 0, normalizedTime);

		NotifyHealthChange();
	}
}
