/*
 * Drives the arena cursor. Each frame it maps its transform's world position to a grid tile; when
 * the tile changes, it refreshes its snap data, lifts its visual to the tile's height, raises
 * change events and restyles itself. Its look depends on the bound behaviour mode and on whether
 * that mode accepts the hovered tile, with materials taken from m_cursorStates. When joystick
 * input is idle, it eases either its own position or the mouse pointer toward the hovered tile's
 * center. While the component is disabled, SelectedGridPos reports SGridCoord.Invalid.
 */
using System;
using Assets.GameScripts.Helpers.ExtensionMethods;
using DG.Tweening;
using Game.Arena;
using Game.Data;
using Game.Input;
using UnityEngine;

namespace Game.Arena
{
    public class CArenaCursor : MonoBehaviour
    {
        //Enums
        public enum EArenaCursorMode
        {
            None,
            Move,
            Attack,
            Special
        }

        //Inspector Fields
        public Renderer m_renderer;
        public ParticleSystemRenderer m_particles;
        public Transform m_animationTarget;
        public float m_snapSpeed = 5f;
        public CMappingCursorStateToAssetDefinition m_cursorStates;

        //Private/Protected or internal fields
        private SGridCoord m_selectedGridPos;
        private bool m_allowSnap = false;
        private Vector3 m_cachedCenterWorldPos;

        private CBehaviourMode m_currentInteractionMode = null;
        private EArenaCursorMode m_cursorModeCache = EArenaCursorMode.None;
        private bool m_interactableStateCache = false;

        public event Action OnStateChanged;
        public event Action OnGridPosChanged;

        void OnEnable()
        {
            // DOKill stops any earlier scale tween, so re-enabling restarts the pop-in from 0.01
            // to full size over 0.5 seconds with an OutBack overshoot.
            m_animationTarget.DOKill();
            m_animationTarget.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            m_animationTarget.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);

            InitializeCursorInternalMovement();
        }

        public void SetActive(bool _active)
        {
            // Returning early when nothing changes means CURSOR_GRIDPOS_CHANGED is sent only on
            // real transitions. After disabling, SelectedGridPos reads Invalid, so Invalid is the
            // value dispatched.
            if (enabled == _active)
            {
                return;
            }
            enabled = _active;

            EventBusExtensions.Dispatch(INGAME_EVENT.CURSOR_GRIDPOS_CHANGED, SelectedGridPos);
        }

        public bool IsActive
        {
            get { return enabled; }
        }

        public Game.Data.ESpecialAttackType SpecialType { get; private set; }

        public EArenaCursorMode CursorMode
        {
            get { return m_cursorModeCache; }
        }

        public bool CanInteract
        {
            get { return m_interactableStateCache; }
        }

        private void InitializeCursorInternalMovement()
        {
            // This is skipped while no session exists, which leaves the previous snap flag and
            // cached center in place.
            if (CArenaSession.Instance != null)
            {
                // Snapping is allowed only on tiles the grid controller reports as level base. The
                // cached center is the target the snap logic in Update eases toward.
                m_allowSnap = CArenaSession.Instance.GridController.IsTileLevelBase(m_selectedGridPos);
                m_cachedCenterWorldPos = SelectedGridPos.ToWorldPos(global::Data.Arena.ETileGridSnapPoint.MiddleCenter);

                ProcessHeight();
            }
        }

        public SGridCoord SelectedGridPos
        {
            // Reports Invalid while disabled, even though m_selectedGridPos still holds the last
            // tile.
            get { return !enabled ? SGridCoord.Invalid : m_selectedGridPos; }
            private set
            {
                SGridCoord normalized = value.Normalize();
                // Update assigns this property every frame, so the equality guard limits events
                // and restyling to actual tile changes.
                if (normalized.Equals(m_selectedGridPos))
                {
                    return;
                }

                m_selectedGridPos = normalized;
                // Snap data and height are refreshed before the events fire, and the cursor is
                // restyled last for the new tile.
                InitializeCursorInternalMovement();
                OnGridPosChanged.InvokeIfNotNull();
                EventBusExtensions.Dispatch(INGAME_EVENT.CURSOR_GRIDPOS_CHANGED);
                UpdateCursorState();
            }
        }

        private void UpdateCursorState(bool _force = false)
        {
            var InteractionMode = m_currentInteractionMode == null ? EBehaviourMode.None : m_currentInteractionMode.Mode;
            var newCursorMode = GetCursorByInteractionMode(InteractionMode);
            // The cursor is interactable only when a mode is bound and that mode accepts the
            // hovered tile. With no mode bound, the cursor mode is None and the cursor is not
            // interactable.
            var newInteractableState = m_currentInteractionMode != null && m_currentInteractionMode.IsGridPosInteractable(SelectedGridPos);

            bool invokeStateChangedEvent = false;

            // Materials are reassigned only when forced or when the mode or the interactable flag
            // changes. For example, sliding in Move mode from an accepted tile onto a rejected one
            // swaps material 0 for material 1 and raises OnStateChanged.
            if (_force || newCursorMode != m_cursorModeCache || newInteractableState != m_interactableStateCache)
            {
                var definition = m_cursorStates.GetValue(newCursorMode);

                Material material;

                // Here the bound mode must be a CBehaviourModeSpecial. Its current special type
                // picks a sub-asset under the definition's first sub-asset, keyed by the type's
                // string.
                if (newCursorMode == EArenaCursorMode.Special)
                {
                    var specialMode = m_currentInteractionMode as CBehaviourModeSpecial;
                    SpecialType = specialMode.GetCurrentSpecialType();
                    CAssetDefinition subDefinition = definition.GetSubAsset(0).GetSubAsset(SpecialType.ToCachedString());
                    material = subDefinition.GetMaterial(newInteractableState ? 0 : 1);
                }
                else
                {
                    material = definition.GetMaterial(newInteractableState ? 0 : 1);
                }

                m_renderer.material = material;
                // The particles always use material 2 of the top-level definition, whatever the
                // interactable state.
                m_particles.material = definition.GetMaterial(2);
                invokeStateChangedEvent = true;
            }

            // The caches are updated on every call, so the next comparison runs against the latest
            // state.
            m_cursorModeCache = newCursorMode;
            m_interactableStateCache = newInteractableState;

            if (invokeStateChangedEvent)
            {
                OnStateChanged.InvokeIfNotNull();
            }
        }

        private void ProcessHeight()
        {
            // Only y changes: the visual sits at the tile's maximum height, while x and z follow
            // the transform.
            var height = CArenaSession.Instance.GridController.GetMaxHeight(SelectedGridPos);
            var position = m_animationTarget.position;
            position.y = height;
            m_animationTarget.position = position;
        }

        void Update()
        {
            // The tile is resolved first so that m_allowSnap and m_cachedCenterWorldPos describe
            // this frame's tile.
            SelectedGridPos = ArenaGridHelper.GetTileByWorldPos(transform.position);

            if (m_allowSnap && InputHandler.PlayerInput.LastInputWasJoystick())
            {
                Vector2 inputVector = InputHandler.PlayerInput.Game_CursorMovement();
                // Snapping happens only when the last input came from a joystick and the stick is
                // at rest.
                if (inputVector.x == 0 && inputVector.y == 0)
                {
                    /// --- SNAP_LOGIC
                    if (CArenaInputManager.Instance.CursorControlsCam)
                    {
                        // This lerp is scaled by frame time. With m_snapSpeed at 5 and 60 fps, the
                        // factor is about 0.083, so each frame closes roughly 8% of the remaining
                        // gap.
                        transform.position = Vector3.Lerp(transform.position, m_cachedCenterWorldPos, Time.deltaTime * m_snapSpeed);
                    }
                    else
                    {
                        /// --- ARROW_LOGIC
                        Vector3 arrowScreenPosition = CMainCam.Instance.WorldToScreenPoint(m_cachedCenterWorldPos);
                        // When the cursor does not drive the camera, the pointer itself is pulled
                        // toward the screen position of the tile center, at about 5% of the gap
                        // per frame at 60 fps.
                        Vector2 newMousePosition = Vector2.Lerp(InputHandler.PlayerInput.CoreMousePosition(), arrowScreenPosition, Time.deltaTime * 3f);
                        InputHandler.PlayerInput.SetCoreMousePos(newMousePosition);
                    }
                }
            }
        }

        internal void BindToBehaviourMode(CBehaviourMode _mode)
        {
            // Unsubscribing from the old mode first means the cursor listens to at most one mode's
            // grid states. Passing null unbinds the cursor.
            if (m_currentInteractionMode != null)
            {
                m_currentInteractionMode.GridStates.OnChanged -= OnGridDataUpdate;
            }
            m_currentInteractionMode = _mode;
            if (m_currentInteractionMode != null)
            {
                m_currentInteractionMode.GridStates.OnChanged += OnGridDataUpdate;
            }

            // The update is forced so materials are reapplied even when the new mode maps to the
            // same cursor mode.
            UpdateCursorState(true);
        }

        private void OnGridDataUpdate()
        {
            UpdateCursorState();
        }

        private EArenaCursorMode GetCursorByInteractionMode(EBehaviourMode _interactionMode)
        {
            // Any mode without a cursor counterpart maps to None.
            switch (_interactionMode)
            {
                case EBehaviourMode.Attack:
                    return EArenaCursorMode.Attack;
                case EBehaviourMode.Move:
                    return EArenaCursorMode.Move;
                case EBehaviourMode.Special:
                    return EArenaCursorMode.Special;
                default:
                    return EArenaCursorMode.None;
            }
        }
    }
}
