/*
 * Runs an AI unit's turn as a loop of scored decisions. InternalHandleUnit builds the candidate
 * action list and calls Process. Process picks the best-scoring action with ChooseAction, drops it
 * and any conflicting actions from the list, and requests it through the session's action
 * controller. Each request ends in OnActionDone, which dispatches AI_ACTION_DONE and re-enters
 * Process, so the loop runs until FINISH_TURN is chosen or the unit is dead. The three scorers
 * each receive this behaviour in GetScore, so they can query HasPossibleAction.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Data.Arena;
using Game.AI;
using Game.Data;
using Game.Sound;

namespace Game.Arena {

	public class CAIUnitBehaviour : CUnitBehaviour {

		public ConcreteEntityAIUnit CurrentUnit {
			get { return m_currentUnit as ConcreteEntityAIUnit; }
		}
		
		/// <summary>
		/// One params instance is reused for every AI_ACTION_DONE dispatch; Process writes
		/// DoneAction into it before the action runs.
		/// </summary>
		private CEventBusParamsAiAction m_eventParamCache = new CEventBusParamsAiAction();

		/// <summary>
		/// Candidate actions for the current unit's turn: rebuilt per unit, shrunk as actions are
		/// taken, and reordered by ChooseAction's sort.
		/// </summary>
		private List<EAIAction> m_possibleActions = new List<EAIAction>(5); 		
		
		private	CAIScorerBaseAttack m_baseAttackScorer = new CAIScorerBaseAttack();
		private CAIScorerSpecialAction m_specialActionScorer = new CAIScorerSpecialAction();
		private CAIScorerMove m_moveScorer = new CAIScorerMove();

		public CAIUnitBehaviour(System.Action _completeCallback) : base(_completeCallback) {
		}

		public CAIScorerBaseAttack BaseAttackScorer{
			get { return m_baseAttackScorer; }
		}

		public CAIScorerSpecialAction SpecialActionScorer{
			get { return m_specialActionScorer; }
		}

		internal bool HasPossibleAction(EAIAction _action)
		{
			return m_possibleActions.Contains(_action);
		}
		
		protected override void InternalHandleUnit()
		{
			CSoundManager.PlaySfx("sfx_ing_gui_round_npc", false);
			var aiUnit = m_currentUnit as ConcreteEntityAIUnit;
			
			aiUnit.OnAiProcessingBegins();
			
			// FINISH_TURN is added last and stays in the list until it is chosen, so
			// ChooseAction's index 0 read always has an entry. The special-attack move is offered
			// only for specials aimed at enemy units.
			m_possibleActions.Clear();
			m_possibleActions.Add(EAIAction.BASE_ATTACK);
			
			if(aiUnit.CanUseSpecial) {
				m_possibleActions.Add(EAIAction.USE_SPECIAL);
			}
			
			m_possibleActions.Add(EAIAction.MOVE_TO_BASE_ATTACK_POS);
			
			if(aiUnit.CanUseSpecial && CurrentUnit.SpecialAttackBehaviour.TargetType == ESpecialAttackTargetType.UNIT_ENEMY) {
				m_possibleActions.Add(EAIAction.MOVE_TO_SPECIAL_ATTACK_POS);
			}
			
			m_possibleActions.Add(EAIAction.FINISH_TURN);
			
			// True marks the first decision of the turn, which changes how an immediate
			// FINISH_TURN completes.
			Process(true);
		}
		
		private void OnActionDone()
		{
			EventBusExtensions.Dispatch(INGAME_EVENT.AI_ACTION_DONE, m_eventParamCache);
			Process(false);
		}

		
		protected override void CallComplete(float _delay = 0f)
		{
			(m_currentUnit as ConcreteEntityAIUnit).OnAiProcessingEnds();
			base.CallComplete(_delay);
		}

		private void Process(bool _initial = false)
		{
			var aiUnit = m_currentUnit as ConcreteEntityAIUnit;
			
			if(m_currentUnit.IsDead){
				CallComplete();
			}
			else{
				var action = ChooseAction();
				m_eventParamCache.DoneAction = action;
				
				// Removing the chosen action keeps it from being picked twice in one turn.
				m_possibleActions.Remove(action);
				(m_currentUnit as ConcreteEntityAIUnit).SetActionExecuted(action);
				
				switch(action){
					case EAIAction.FINISH_TURN:
						aiUnit.ResetAiStates();
						
						// Finishing on the first decision means the unit did nothing, so an
						// AI_SKIPS_TURN game action is played and completion follows 1.2 seconds
						// after it; finishing later completes at once.
						if(_initial){
							m_currentUnit.ProcessGameAction(ERequestedGameAction.AI_SKIPS_TURN, (_result) => CallComplete(1.2f), default(SGameActionPayload));
						}
						else {
							CallComplete();
						}

						EventBusExtensions.Dispatch(INGAME_EVENT.AI_ACTION_DONE, m_eventParamCache);
						break;
					case EAIAction.BASE_ATTACK:
						// Base attack and special exclude each other within a turn: taking one
						// removes the other.
						m_possibleActions.Remove(EAIAction.USE_SPECIAL);
						var enemyInRange = m_baseAttackScorer.FindEnemyInAttackRange(m_currentUnit);
						CSimpleSessionAccessProvider.ActionController(this).RequestAttackEnemyAction(m_currentUnit, enemyInRange).Process(OnActionDone);
						break;
					case EAIAction.USE_SPECIAL:
						m_possibleActions.Remove(EAIAction.BASE_ATTACK);

						var target = default(STargetDesc);
						var payload = default(SInteractionPayload);
						switch(m_currentUnit.SpecialAttackBehaviour.TargetType)
						{
							case ESpecialAttackTargetType.UNIT_ENEMY:
								target = m_specialActionScorer.FindEnemyInAttackRange(m_currentUnit).AsTarget;
								break;
							case ESpecialAttackTargetType.UNIT_OWN:
								target = m_currentUnit.AsTarget;
								break;
							case ESpecialAttackTargetType.UNIT_OWN_LOCAL_RANGE:
								if(m_currentUnit.SpecialAttackBehaviour.Type == ESpecialAttackType.CREATE_FAKER){
									SGridCoord loc;
									payload = m_specialActionScorer.RequestFakerSetup(m_currentUnit, out loc);
									target.SetCoord(loc);
								}
								else{
									"missing ai logic".ThrowException();
								}
								break;
						}
						CSimpleSessionAccessProvider.ActionController(this).RequestSpecialAction(m_currentUnit, target, payload).Process(OnActionDone);
						break;
					case EAIAction.MOVE_TO_BASE_ATTACK_POS:
						// Likewise only one of the two move actions can run per turn. The unit
						// moves to the last coordinate of the found path.
						m_possibleActions.Remove(EAIAction.MOVE_TO_SPECIAL_ATTACK_POS);
						var pathToAttackSpot = m_moveScorer.FindPathToAttackSpot(m_currentUnit, out var usedBaseAttackDestFallback, _specialRangeBased: false);
						CSimpleSessionAccessProvider.ActionController(this).RequestMoveToTargetAction(m_currentUnit, pathToAttackSpot.Last).Process(OnActionDone);
						break;
					case EAIAction.MOVE_TO_SPECIAL_ATTACK_POS:
						m_possibleActions.Remove(EAIAction.MOVE_TO_BASE_ATTACK_POS);
						var specialAttackSpot = m_moveScorer.FindPathToAttackSpot(m_currentUnit, out var usedSpecialAttackDestFallback, _specialRangeBased: true);
						CSimpleSessionAccessProvider.ActionController(this).RequestMoveToTargetAction(m_currentUnit, specialAttackSpot.Last).Process(OnActionDone);
						break;
					default:
						"chosen action {0} not supported".ReplaceTag(action).ThrowException();
						break;
				}
			}
		}

		private Dictionary<EAIAction, int> m_scoreTmp = new Dictionary<EAIAction, int>(5);
		
		/// <summary>
		/// Sums the three scorers' scores for every candidate, sorts the list by score descending
		/// and takes the first. If that best score is zero or less, FINISH_TURN is returned
		/// instead; for example BASE_ATTACK 4, MOVE 2, FINISH_TURN 0 gives BASE_ATTACK, while all
		/// scores at 0 or below give FINISH_TURN.
		/// </summary>
		private EAIAction ChooseAction()
		{
			m_scoreTmp.Clear();
			foreach(var possibleAction in m_possibleActions) {
				var score = 0;
				
				score += m_baseAttackScorer.GetScore(possibleAction, this);
				score += m_specialActionScorer.GetScore(possibleAction, this);
				score += m_moveScorer.GetScore(possibleAction, this);

				m_scoreTmp[possibleAction] = score;
			}

			m_possibleActions.Sort(ScoreCompare);
			var action = m_possibleActions[0];
			if(m_scoreTmp[action] <= 0){
				return EAIAction.FINISH_TURN;	
			}
			
			return action;
		}
		
		/// <summary>
		/// Compares b to a so the sort puts the highest score first; List.Sort is not stable, so
		/// tied actions come out in no fixed order.
		/// </summary>
		private int ScoreCompare(EAIAction _a, EAIAction _b)
		{
			return m_scoreTmp[_b].CompareTo(m_scoreTmp[_a]);
		}

		protected override void OnReset()
		{
		}
	}
}
