
/*
 * Conditional effect that plays the wrapped m_actionEffect only when the current action context
 * matches the chosen filter. The freeze and fossilize filters compare the acting unit's special
 * attack type; the unfreeze and unfossilize filters compare the context action.
 */
namespace Game.Arena
{
	public class CActionEffectContextFilter : CActionEffect, ISimpleSessionAccess
	{
		public enum EContextFilter
		{
			ATTACKER_WILL_FREEZE,
			ATTACKER_WILL_FOSSILIZE,
			UNIT_WILL_UNFOSSILIZE,
			UNIT_WILL_UNFREEZE
		}

		public EContextFilter m_filter = EContextFilter.ATTACKER_WILL_FREEZE;
		public CActionEffect m_actionEffect = null;

		protected override void OnPlay()
		{
			bool playEffect = false;
			switch (m_filter)
			{
				case EContextFilter.ATTACKER_WILL_FREEZE:
				{
					playEffect = this.CheckSpecialTypeCondition(Data.ESpecialAttackType.FREEZE);
					break;
				}
				case EContextFilter.ATTACKER_WILL_FOSSILIZE:
				{
					playEffect = this.CheckSpecialTypeCondition(Data.ESpecialAttackType.FOSSILIZE);
					break;
				}
				case EContextFilter.UNIT_WILL_UNFOSSILIZE:
				{
					playEffect = this.CheckContextAction(CTypes.EContextAction.UNFOSSILIZE);
					break;
				}
				case EContextFilter.UNIT_WILL_UNFREEZE:
				{
					playEffect = this.CheckContextAction(CTypes.EContextAction.UNFREEZE);
					break;
				}
			}
			// OnCompleted is raised only when the wrapped effect was played.
			if (playEffect)
			{
				m_actionEffect.Play();
				this.NotifyComplete();
			}
		}

		private bool CheckSpecialTypeCondition(Game.Data.ESpecialAttackType _special)
		{
			global::Data.Arena.SContextDesc contextDesc = this.ActionController().ActionContext;
			ConcreteEntityUnit conUnit = contextDesc.Unit;
			// Without a unit in the action context, the attack-type filters never match.
			if(conUnit == null)
			{
				return false;
			}
			Data.ESpecialAttackType type = conUnit.SpecialAttackBehaviour.Type;
			return (_special == type);
		}

		private bool CheckContextAction(CTypes.EContextAction _action)
		{
			return (this.ActionController().ActionContext.ContextAction == _action);
		}
	}
}
