/*
 * Runs the arena's turn cycle as a list of phases, executed one at a time. OnStart queues the
 * creature phase and, unless the level deactivates it, the mini phase. Initialize then appends an
 * environment phase only if some entity has the EnvironmentPhaseEntity property, so it must run
 * after entities exist. ProcessDefaultCircle executes the phase at the current index, and each
 * phase reports back through OnStepCompleted to advance. The completion phase stays outside the
 * queue and is reached only through CompleteGameInstant.
 */
namespace Game.Arena
{
	public class CPhaseController : CSessionControllerBase, IQueueProcessor
	{
		public CPhaseMiniCreatureActions ArenaMinisPhase { get; private set; }
		public CPhaseCreatureActions ArenaCreaturesPhase { get; private set; }
		public CPhaseEnvironmentActions ArenaEnvironmentPhase { get; private set; }
		public CPhaseArenaComplete ArenaFinishPhase { get; private set; }

		/// <summary>
		/// Counts full passes through the queue and is passed to every phase's Execute.
		/// </summary>
		private int m_round = 0;
		private int m_phaseIdx = 0;
		private CPhase m_currentPhase;
		private System.Collections.Generic.List<CPhase> m_phaseQueue = new System.Collections.Generic.List<CPhase>();

		public override void OnStart()
		{
			base.OnStart();

			ArenaCreaturesPhase = new CPhaseCreatureActions(this);
			m_phaseQueue.Add(ArenaCreaturesPhase);

			if (Session.LevelData.Contents.GeneralLevelSettings.IsRestrictionSet(Assets.LevelManager.EditorSharedClasses.GeneralLevelSettings.ELevelRestrictions.DeactivateMiniPhase) == false)
			{
				ArenaMinisPhase = new CPhaseMiniCreatureActions(this);
				m_phaseQueue.Add(ArenaMinisPhase);
			}

			ArenaFinishPhase = new CPhaseArenaComplete(this);
		}


		public bool HasMiniPhase
		{
			get { return (ArenaMinisPhase != null); }
		}


		public bool HasEnvironmentPhase
		{
			get { return (ArenaEnvironmentPhase != null); }
		}


		public bool IsPlayersTurn()
		{
			if (m_currentPhase == null)
			{
				return false;
			}
			return m_currentPhase.IsPlayersTurn();
		}

		public CPhase CurrentPhase
		{
			get { return m_currentPhase; }
		}

		/// <summary>
		/// After a creature phase, the end condition is checked first, and if it is met the game
		/// jumps to the finish phase instead of advancing. Otherwise the round increases when the
		/// last queued phase finishes. For example, with three phases, completing index 2
		/// increments the round and wraps the index to 0.
		/// </summary>
		public void OnStepCompleted(CPhase _phase)
		{
			if ((_phase is CPhaseCreatureActions) && (CSessionDataProviderGameState.IsGameEndConditionMet(this.Session)))
			{
				CompleteGameInstant();
				return;
			}
			if (m_phaseIdx == (m_phaseQueue.Count - 1))
			{
				m_round++;
			}
			m_phaseIdx = (m_phaseIdx + 1) % m_phaseQueue.Count;
			ProcessDefaultCircle();
		}

		public void CompleteGameInstant(bool _forceWin = false)
		{
			m_currentPhase = ArenaFinishPhase;
			ArenaFinishPhase.ForceWin = _forceWin;
			ArenaFinishPhase.Execute(m_round);
			INGAME_EVENT.GAME_TURN_PROGRESSED.Dispatch();
		}

		public void ProcessDefaultCircle()
		{
			m_currentPhase = m_phaseQueue[m_phaseIdx];
			m_phaseQueue[m_phaseIdx].Execute(m_round);
			INGAME_EVENT.GAME_TURN_PROGRESSED.Dispatch();
		}

		public void Initialize()
		{
			if (ArenaMinisPhase != null)
			{
				ArenaMinisPhase.Initialize();
			}
			ArenaCreaturesPhase.Initialize();
			this.CheckAddEnvironmentPhase();
			ArenaFinishPhase.Initialize();
		}

		private void CheckAddEnvironmentPhase()
		{
			System.Collections.Generic.List<ConcreteEntity> environmentEntities = this.Session.EntityController.GetEntitiesWithProperties(global::Data.Arena.EEntityProperty.EnvironmentPhaseEntity);
			if (environmentEntities.Count > 0)
			{
				ArenaEnvironmentPhase = new CPhaseEnvironmentActions(this);
				ArenaEnvironmentPhase.Initialize();
				m_phaseQueue.Add(ArenaEnvironmentPhase);
			}
		}
	}
}
