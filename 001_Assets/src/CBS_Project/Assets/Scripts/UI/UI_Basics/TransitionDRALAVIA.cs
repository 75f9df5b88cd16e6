using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// Data holder class for all the transition options defined for an Object or a Image.
    /// </summary>
    [Serializable]
    public class TransitionDRALAVIA
    {
        /// <summary>
        /// GameObject whose visibility and color are controlled by this transition.
        /// </summary>
        public GameObject gameObject;

        /// <summary>
        /// Flag which determine if this transition is fully initialized. Otherwise the user should be asked to fill some data with defaults.
        /// </summary>
        public bool initialized = true;

        /// <summary>
        /// Set which State this transition will trigger. Transitions will be triggered if List of State match with Selectable State.
        /// </summary>
        public ETransitionDRALAVIAState transitionState = ETransitionDRALAVIAState.All;
        /// <summary>
        /// Set transition Mode to define, if only Visibility or also the Color switching should be triggered.
        /// </summary>
        public ETransitionDRALAVIAMode transitionMode = ETransitionDRALAVIAMode.All;

        /// <summary>
        /// When true, base-state colors come from the parent Selectable's color block. Locked and
        /// Marked always use this transition's own colors.
        /// </summary>
        public bool useBaseTint = true;

        public Color colorNormal = Color.white;
        /// <summary>
        /// Set Color for color transition to Higlight from Enter/Exit.
        /// </summary>
        public Color colorHighlighted = Color.white;
        /// <summary>
        /// Set Color for color transition to pressed.
        /// </summary>
        public Color colorPressed = Color.white;
        /// <summary>
        /// Set Color for color transition to disabled!
        /// </summary>
        public Color colorDisabled = Color.white;

        /// <summary>
        /// Set Color for color transition to locked.
        /// </summary>
        public Color colorLocked = Color.white;
        /// <summary>
        /// Set Color for color transition to marked.
        /// </summary>
        public Color colorMarked = Color.white;


        /// <summary>
        /// Check if the assigned GameObject is available.
        /// </summary>
        /// <returns></returns>
        public bool HasObject()
        {
            return gameObject != null;
        }

        /// <summary>
        /// Check if a graphic is assigned for Color Switching
        /// </summary>
        /// <returns></returns>
        public bool IsColirizable()
        {
            // Needs both the Color bit in the mode and a Graphic on the object.
            if ((transitionMode & ETransitionDRALAVIAMode.Color) == 0)
            {
                return false;
            }

            if (gameObject == null) return false;

            if (gameObject.GetComponent<Graphic>() != null)
                return true;
            return false;
        }

        /// <summary>
        /// Checks if there is an object assigned for Visibility Switching
        /// </summary>
        /// <returns></returns>
        public bool IsCtrlVisibility()
        {
            // Needs both the Visibility bit in the mode and an assigned object.
            if ((transitionMode & ETransitionDRALAVIAMode.Visibility) == 0)
            {
                return false;
            }

            return gameObject != null;
        }


        public void ApplyState(ETransitionDRALAVIAState _extState, Selectable _parent)
		{
            // Visibility is applied first. The color is still set on an object that was just
            // deactivated.
            ApplyVisibility(_extState);

            ApplyColors(_extState, _parent);
        }

        private void ApplyVisibility(ETransitionDRALAVIAState _extState)
        {
            if (!IsCtrlVisibility())
                return;

            // The object is shown when its state mask shares a bit with the current state. For
            // example, a mask of Highlighted|Pressed shows it only on hover and press.
            gameObject.SetActive(((int)transitionState & (int)_extState) > 0);
        }

        private void ApplyColors(ETransitionDRALAVIAState _extState, Selectable _parent)
        {
            if (!IsColirizable())
                return;

            Graphic image = gameObject.GetComponent<Graphic>();
            Selectable _selectable = gameObject.GetComponent<Selectable>();
            // Normal and any state not handled below keep colorNormal.
            Color tintColor = colorNormal;

            // custom states first, as they override base states!
            if (_extState == ETransitionDRALAVIAState.Locked)
            {
                tintColor = colorLocked;
            }
            else if (_extState == ETransitionDRALAVIAState.Marked)
            {
                tintColor = colorMarked;
            }
            else
            {
                // local custom (or inherit) colors for base state
                if (useBaseTint)
                {
                    // Inherit everything from Button colors.
                    // Get parent colors via object hierarchy. This is more efficient, because a) Parent is surely ButtonDRALAVIA when created via DRALAVIA-Editor and b) parent could be something else than ButtonDRALAVIA.
                    // If this is also not set, we cannot inherit from parent. Ignore state and leave the Color as it is.
                    if (_parent == null)
                    {
                        // Without a parent there is nothing to inherit from, so the color is left
                        // untouched.
                        return;
                    }

                    switch (_extState)
                    {
                        case ETransitionDRALAVIAState.Normal:
                        default:
                            // Locked and Marked are handled above, so the default case only covers
                            // Normal and other unlisted states. The parent's color multiplier is
                            // not applied.
                            tintColor = _parent.colors.normalColor;
                            break;
                        case ETransitionDRALAVIAState.Highlighted:
                            tintColor = _parent.colors.highlightedColor;
                            break;
                        case ETransitionDRALAVIAState.Pressed:
                            tintColor = _parent.colors.pressedColor;
                            break;
                        case ETransitionDRALAVIAState.Disabled:
                            tintColor = _parent.colors.disabledColor;
                            break;
                    }
                }
                else
                {
                    // individual color for base state
                    switch (_extState)
                    {
                        case ETransitionDRALAVIAState.Highlighted:
                            tintColor = colorHighlighted;
                            break;
                        case ETransitionDRALAVIAState.Pressed:
                            tintColor = colorPressed;
                            break;
                        case ETransitionDRALAVIAState.Disabled:
                            tintColor = colorDisabled;
                            break;
                        default:
                            // Do nothing
                            break;
                    }
                }
            }

            // colorize image/text color
            image.color = tintColor;
        }
    }
}
