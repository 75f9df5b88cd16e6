// Stand-in for UnityEngine.UI.Selectable (Unity engine): interactable state from pointer and selection events, state
// transitions (color tint, animation triggers) and navigation to neighbours by Navigation or by position, as Unity does.
using System.Collections.Generic;
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
	/// <summary>
	/// There is no IPointerUpHandler here, so a press stays Pressed until the component is
	/// disabled, whereas Unity clears it on pointer up.
	/// </summary>
	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None = 0, ColorTint = 1, Animation = 3 }
		protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Selected = 3, Disabled = 4 }
		static readonly List<Selectable> s_Selectables = new List<Selectable>();
		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		bool isPointerInside, isPointerDown, hasSelection;

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
		public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; OnSetProperty(); } }
		public Animator animator => GetComponent<Animator>();
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value) return;
				m_Interactable = value;
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) EventSystem.current.SetSelectedGameObject(null);
				OnSetProperty();
			}
		}
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null && g.enabled) { if (!g.interactable) return false; if (g.ignoreParentGroups) break; }
			}
			return true;
		}
		protected SelectionState currentSelectionState
			=> !IsInteractable() ? SelectionState.Disabled : isPointerDown ? SelectionState.Pressed : hasSelection ? SelectionState.Selected : isPointerInside ? SelectionState.Highlighted : SelectionState.Normal;

		protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
		protected override void OnEnable()
		{
			base.OnEnable();
			s_Selectables.Add(this);
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) hasSelection = true;
			isPointerDown = false;
			DoStateTransition(currentSelectionState, true);
		}
		protected override void OnDisable()
		{
			s_Selectables.Remove(this);
			isPointerInside = isPointerDown = hasSelection = false;
			// Unity instead clears to a white tint or the normal trigger, whereas here the current
			// state's tint or trigger is applied, or nothing at all when the object is inactive.
			DoStateTransition(currentSelectionState, true);
			base.OnDisable();
		}
		void OnSetProperty() { Evaluate(false); }
		void Evaluate(bool instant) { if (IsActive()) DoStateTransition(currentSelectionState, instant); }

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			if (!gameObject.activeInHierarchy) return;
			if (m_Transition == Transition.ColorTint && m_TargetGraphic != null)
			{
				Color c = state == SelectionState.Highlighted ? m_Colors.highlightedColor : state == SelectionState.Pressed ? m_Colors.pressedColor
					: state == SelectionState.Selected ? m_Colors.selectedColor : state == SelectionState.Disabled ? m_Colors.disabledColor : m_Colors.normalColor;
				m_TargetGraphic.CrossFadeColor(c * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
			}
			else if (m_Transition == Transition.Animation)
			{
				AnimationTriggers t = m_AnimationTriggers;
				string trigger = state == SelectionState.Highlighted ? t.highlightedTrigger : state == SelectionState.Pressed ? t.pressedTrigger
					: state == SelectionState.Selected ? t.selectedTrigger : state == SelectionState.Disabled ? t.disabledTrigger : t.normalTrigger;
				Animator a = animator;
				if (a != null && a.isActiveAndEnabled && !string.IsNullOrEmpty(trigger))
				{
					foreach (string r in new[] { t.normalTrigger, t.highlightedTrigger, t.pressedTrigger, t.selectedTrigger, t.disabledTrigger }) a.ResetTrigger(r);
					a.SetTrigger(trigger);
				}
			}
		}

		public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; Evaluate(false); }
		public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; Evaluate(false); }
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
			isPointerDown = true; Evaluate(false);
		}
		public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; Evaluate(false); }
		public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; Evaluate(false); }

		public virtual void OnMove(AxisEventData eventData)
		{
			Selectable s = eventData.moveDir == MoveDirection.Right ? FindSelectableOnRight() : eventData.moveDir == MoveDirection.Up ? FindSelectableOnUp()
				: eventData.moveDir == MoveDirection.Left ? FindSelectableOnLeft() : eventData.moveDir == MoveDirection.Down ? FindSelectableOnDown() : null;
			if (s != null && s.IsActive()) eventData.selectedObject = s.gameObject;
		}
		public virtual Selectable FindSelectableOnLeft() => m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnLeft : (m_Navigation.mode & Navigation.Mode.Horizontal) != 0 ? FindSelectable(transform.rotation * Vector3.left) : null;
		public virtual Selectable FindSelectableOnRight() => m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnRight : (m_Navigation.mode & Navigation.Mode.Horizontal) != 0 ? FindSelectable(transform.rotation * Vector3.right) : null;
		public virtual Selectable FindSelectableOnUp() => m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnUp : (m_Navigation.mode & Navigation.Mode.Vertical) != 0 ? FindSelectable(transform.rotation * Vector3.up) : null;
		public virtual Selectable FindSelectableOnDown() => m_Navigation.mode == Navigation.Mode.Explicit ? m_Navigation.selectOnDown : (m_Navigation.mode & Navigation.Mode.Vertical) != 0 ? FindSelectable(transform.rotation * Vector3.down) : null;
		public Selectable FindSelectable(Vector3 dir)
		{
			dir = dir.normalized;
			Vector3 pos = transform.TransformPoint(EdgePoint(transform as RectTransform, Quaternion.Inverse(transform.rotation) * dir));
			float best = float.NegativeInfinity;
			Selectable found = null;
			foreach (Selectable s in s_Selectables)
			{
				if (s == this || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
				RectTransform r = s.transform as RectTransform;
				Vector3 v = s.transform.TransformPoint(r != null ? (Vector3)r.rect.center : Vector3.zero) - pos;
				float dot = Vector3.Dot(dir, v);
				if (dot <= 0f) continue;
				float score = dot / v.sqrMagnitude;
				if (score > best) { best = score; found = s; }
			}
			return found;
		}
		static Vector3 EdgePoint(RectTransform rect, Vector2 dir)
		{
			if (rect == null) return Vector3.zero;
			if (dir != Vector2.zero) dir /= Mathf.Max(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
			return rect.rect.center + Vector2.Scale(rect.rect.size, dir * 0.5f);
		}
	}
}
