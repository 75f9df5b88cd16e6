/*
 * Lets the player toggle controller rumble from the pause options. A click on the rumble button or
 * the toggle input flips the setting in the current save slot's overview, marks the slot dirty,
 * triggers a low rumble and refreshes the button's marked state. When the page is deactivated, the
 * slot is saved if it is dirty.
 */
namespace Game.HudPause
{
    public class CPauseControllerComponent : CPauseBaseComponent
    {
        private UnityEngine.UI.ButtonDralaviaMarkedHelper m_RumbleMarkedHelper = null;

        protected override void OnInitGuiElements()
        {
            base.OnInitGuiElements();

            m_RumbleMarkedHelper = FindElement<UnityEngine.UI.ButtonDralaviaMarkedHelper>("btn_Rumble", true);
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            // Focus starts on the rumble button each time the page opens.
            SetupFirstSelected(m_RumbleMarkedHelper.MainButton);

            UpdateRumbleState();
        }

        protected override void OnDeactivate()
        {
            if (CSaveDataManager.Instance != null) { CSaveDataManager.Instance.SaveCurrentSlotIfDirty(); }

            base.OnDeactivate();
        }

        public override void OnUGuiButtonReleased(UnityEngine.UI.Selectable _Button, string _EventIdentifier)
        {
            base.OnUGuiButtonReleased(_Button, _EventIdentifier);
            
            if (_Button != null && _Button == m_RumbleMarkedHelper.MainButton)
            {
                // The button and toggle-input paths do the same thing.
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().ToggleRumbleEnabled();
                CSaveDataManager.Instance.GetCurrentSlot().Dirty = true;

                Game.Input.InputHandler.PlayerInput.Rumble(Game.Input.RumbleType.LOW);

                UpdateRumbleState();
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            if (Game.Input.InputHandler.PlayerInput.Gui_Toggle())
            {
                CSaveDataManager.Instance.GetCurrentSlot().GetOverview().ToggleRumbleEnabled();
                CSaveDataManager.Instance.GetCurrentSlot().Dirty = true;

                Game.Input.InputHandler.PlayerInput.Rumble(Game.Input.RumbleType.LOW);

                UpdateRumbleState();
            }
        }


        /// <summary>
        /// Marked mirrors the stored flag, so it is read again after every toggle and on
        /// activation.
        /// </summary>
        private void UpdateRumbleState()
        {
            m_RumbleMarkedHelper.Marked = CSaveDataManager.Instance.GetCurrentSlot().GetOverview().IsRumbleEnabled;
        }
    }
}
