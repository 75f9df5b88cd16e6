/*
 * Drives the UI step of the faker special action. RequestAction focuses the camera on the target
 * and unit tiles, opens the sub UI, spawns a faker of the unit at the target and records both
 * world positions. Button presses then swap the two transforms or complete with a skip or plain
 * result. Complete builds the payload from the swap state, restores positions, removes or hides
 * the faker and passes the result to the stored callback.
 */
using Data.Arena;

namespace Game.Arena
{
    public class CBehaviourModePluginSpecialFaker : CBehaviourModePlugin
    {
        private System.Action<ERequestedGameActionResults, SInteractionPayload> m_callBack;
        private string m_fakerEntityId;
        private UnityEngine.Vector3 m_posUnit;
        private UnityEngine.Vector3 m_posFaker;
        /// <summary>
        /// True while the unit and faker have traded places. Read by UpdatePositions and Complete.
        /// </summary>
        private bool m_switched;
        private ConcreteEntityUnit m_fakerInstance;

        public override string GuiRootName
        {
            get { return "FakerSelection"; }
        }

        public override void OnGuiInputReceived(string _buttonName)
        {
            _buttonName.LogDebug();
            if (_buttonName.Equals("BtnCancelFaker"))
            {
                Complete(ERequestedGameActionResults.SKIP_GAME_ACTION);
            }
            else if (_buttonName.Equals("BtnConfirmFaker"))
            {
                Complete(ERequestedGameActionResults.NONE);
            }
            else if(_buttonName.Equals("ControlIconLeft") || _buttonName.Equals("ControlIconRight") || _buttonName.Equals("BtnSwitchFaker"))
            {
                SwitchPositions();
            }
        }

        private void SwitchPositions()
        {
            m_switched = !m_switched;
            UpdatePositions();
        }

        /// <summary>
        /// Any other action returns at once without calling the callback.
        /// </summary>
        public override void RequestAction(ERequestedGameAction _action, System.Action<ERequestedGameActionResults, SInteractionPayload> _callBack)
        {
            if (_action != ERequestedGameAction.UI_SPECIAL_EXECUTION)
            {
                return;
            }
            
            ConcreteEntityUnit unit = BehaviourMode.Unit;
            SGridCoord target = SelectedTarget.TargetCoord;
            SGridCoord unitPos = unit.GridPos;

            UnityEngine.Transform unitSelectionIndicator = CSimpleSessionAccessProvider.UIController(this).GetVirtualTileRenderer(target);
            UnityEngine.Transform fakerSelectionIndicatior = CSimpleSessionAccessProvider.UIController(this).GetVirtualTileRenderer(unitPos);
            CSimpleSessionAccessProvider.UIController(this).FocusTargets(new UnityEngine.Transform[] { unitSelectionIndicator, fakerSelectionIndicatior });

            m_callBack = _callBack;
            
            CIngameHUD.CurrentInstance.ActivateSpecialSubUI(this);
            
            // Positions are recorded right after spawning, so they are the starting spots that
            // switching swaps between.
            m_fakerInstance = CSimpleSessionAccessProvider.EntityController(this).SpawnFakerUnit(unit.EntityId, target);
            m_fakerEntityId = m_fakerInstance.EntityId;
            m_posUnit = unit.transform.position;
            m_posFaker = m_fakerInstance.transform.position;
        }

        /// <summary>
        /// With the unit at A and the faker at B, switched puts the unit at B and the faker at A,
        /// and unswitched puts them back.
        /// </summary>
        private void UpdatePositions()
        {
            BehaviourMode.Unit.transform.position = m_switched ? m_posFaker : m_posUnit;
            m_fakerInstance.transform.position = m_switched ? m_posUnit : m_posFaker;
        }

        private void Complete(ERequestedGameActionResults _result)
        {
            SInteractionPayload payload = new SInteractionPayload();
            payload.InteractionMode = m_switched ? 1 : 0;
            // The payload is read before m_switched is cleared, so it records the last choice.
            // That is mode 1 with the unit's grid position when switched, otherwise mode 0 with
            // the faker's.
            payload.Coord = m_switched ? BehaviourMode.Unit.GridPos : m_fakerInstance.GridPos;

            m_switched = false;
            UpdatePositions();

            // On skip with a known faker id the faker is destroyed. Otherwise it is hidden and its
            // id goes into the payload.
            if (_result.HasFlag(ERequestedGameActionResults.SKIP_GAME_ACTION) && m_fakerEntityId.NotNullOrEmpty())
            {
                CSimpleSessionAccessProvider.EntityController(this).DestroyEntity(m_fakerEntityId);
                m_fakerInstance = null;
            }
            else
            {
                m_fakerInstance.Show(false);
                payload.StringValue = m_fakerEntityId;
            }

            CSimpleSessionAccessProvider.UIController(this).ActivateFreeCam(true);
            CIngameHUD.CurrentInstance.ActivateSpecialSubUI(null);
            m_callBack(_result, payload);
        }
    }
}
