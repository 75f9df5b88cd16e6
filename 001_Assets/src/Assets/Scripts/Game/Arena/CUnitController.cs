/*
 * Tracks the arena's units in three lists split by concrete type: AI, player and faker.
 * Registering adds a unit to its list and creates its HUD overlay. Unregistering reverses both and
 * can also remove the unit from the session's entity controller. The remaining methods answer
 * count and list queries, optionally filtered to living units or to one owner.
 */
namespace Game.Arena
{
	public class CUnitController : CSessionControllerBase
	{
		/// <summary>
		/// Type checks run in the order AI, player, faker. Any other unit type goes to
		/// ThrowException.
		/// </summary>
		public void RegisterUnit(ConcreteEntityUnit _unit)
		{
			if (_unit is ConcreteEntityAIUnit)
			{
				m_aiSlots.Add((ConcreteEntityAIUnit)_unit);
			}
			else if (_unit is ConcreteEntityPlayerUnit)
			{
				m_playerSlots.Add((ConcreteEntityPlayerUnit)_unit);
			}
			else if (_unit is ConcreteEntityFakerUnit)
			{
				m_fakerSlots.Add((ConcreteEntityFakerUnit)_unit);
			}
			else
			{
				"unknown unit type".ThrowException();
			}
			CIngameHUD.CurrentInstance.AddUnitOverlay(_unit);
		}

		public void UnregisterUnit(ConcreteEntityUnit _unit, bool _unregisterFromEntityController)
		{
			// The cast uses Unity's overloaded equality, so a destroyed unit is treated like null
			// and ignored.
			if (((UnityEngine.Object)_unit) == null)
			{
				return;
			}
			if (_unit is ConcreteEntityAIUnit)
			{
				m_aiSlots.Remove((ConcreteEntityAIUnit)_unit);
			}
			else if (_unit is ConcreteEntityPlayerUnit)
			{
				m_playerSlots.Remove((ConcreteEntityPlayerUnit)_unit);
			}
			else if (_unit is ConcreteEntityFakerUnit)
			{
				m_fakerSlots.Remove((ConcreteEntityFakerUnit)_unit);
			}
			else
			{
				"unknown unit type".ThrowException();
			}
			// Unlike RegisterUnit, this checks the HUD and the session for null, so unregistering
			// does not require them to exist.
			if (CIngameHUD.CurrentInstance != null)
			{
				CIngameHUD.CurrentInstance.RemoveUnitOverlay(_unit);
			}
			if ((CArenaSession.Instance != null) && (_unregisterFromEntityController == true))
			{
				CArenaSession.Instance.EntityController.UnregisterEntity(_unit);
			}
		}

		/// <summary>
		/// Returns a copy by default. With _copy false it returns the internal list, which later
		/// RegisterUnit and UnregisterUnit calls change.
		/// </summary>
		public System.Collections.Generic.List<ConcreteEntityAIUnit> GetAIUnits(bool _copy = true)
		{
			if (_copy)
			{
				return new System.Collections.Generic.List<ConcreteEntityAIUnit>(m_aiSlots);
			}
			return m_aiSlots;
		}

		public System.Collections.Generic.List<ConcreteEntityPlayerUnit> GetPlayerUnits(bool _copy = true)
		{
			if (_copy)
			{
				return new System.Collections.Generic.List<ConcreteEntityPlayerUnit>(m_playerSlots);
			}
			return m_playerSlots;
		}

		public int GetFakerCount()
		{
			return m_fakerSlots.Count;
		}

		/// <summary>
		/// Collects units that are not dead, in the order players, AI, fakers. An owner id of -1
		/// accepts every owner; any other value keeps only units with that OwnerId.
		/// </summary>
		public System.Collections.Generic.List<ConcreteEntityUnit> GetCombinedLivingUnits(int _targetPlayerId = -1)
		{
			System.Collections.Generic.List<ConcreteEntityUnit> l = new System.Collections.Generic.List<ConcreteEntityUnit>(10);
			foreach (ConcreteEntityPlayerUnit conUnit in m_playerSlots)
			{
				if (conUnit.IsDead == false)
				{
					if ((_targetPlayerId == -1) || (conUnit.OwnerId == _targetPlayerId))
					{
						l.Add(conUnit);
					}
				}
			}
			foreach (ConcreteEntityAIUnit conUnit in m_aiSlots)
			{
				if (conUnit.IsDead == false)
				{
					if ((_targetPlayerId == -1) || (conUnit.OwnerId == _targetPlayerId))
					{
						l.Add(conUnit);
					}
				}
			}
			foreach (ConcreteEntityFakerUnit conUnit in m_fakerSlots)
			{
				if (conUnit.IsDead == false)
				{
					if ((_targetPlayerId == -1) || (conUnit.OwnerId == _targetPlayerId))
					{
						l.Add(conUnit);
					}
				}
			}
			return l;
		}

		/// <summary>
		/// EFilter.None keeps every unit and EFilter.Living keeps only units that are not dead.
		/// Results are widened to ConcreteEntityUnit.
		/// </summary>
		private System.Collections.Generic.List<ConcreteEntityUnit> FilterUnits<T>(EFilter _filter, System.Collections.Generic.List<T> _inList) where T : ConcreteEntityUnit
		{
			System.Collections.Generic.List<ConcreteEntityUnit> l = new System.Collections.Generic.List<ConcreteEntityUnit>();
			for (int i = 0; i < _inList.Count; i++)
			{
				T curUnit = _inList[i];
				if (_filter == EFilter.None)
				{
					l.Add(curUnit);
				}
				else if ((_filter == EFilter.Living) && (curUnit.IsDead == false))
				{
					l.Add(curUnit);
				}
			}
			return l;
		}

		/// <summary>
		/// For EFilter.None the list count is returned directly, without building a filtered list.
		/// </summary>
		public int GetPlayerUnitCount(EFilter _filter = EFilter.None)
		{
			if (_filter == EFilter.None)
			{
				return m_playerSlots.Count;
			}
			return FilterUnits(_filter, m_playerSlots).Count;
		}

		public int GetAIUnitCount(EFilter _filter = EFilter.None)
		{
			if (_filter == EFilter.None)
			{
				return m_aiSlots.Count;
			}
			return FilterUnits(_filter, m_aiSlots).Count;
		}

		/// <summary>
		/// Sums the AI and player counts only. Faker units are counted separately by GetFakerCount.
		/// </summary>
		public int GetTotalUnitCount(EFilter _filter = EFilter.None)
		{
			int numberAIUnits = this.GetAIUnitCount(_filter);
			int numberPlayerUnits = this.GetPlayerUnitCount(_filter);
			return numberAIUnits + numberPlayerUnits;
		}

		private System.Collections.Generic.List<ConcreteEntityAIUnit> m_aiSlots = new System.Collections.Generic.List<ConcreteEntityAIUnit>();
		private System.Collections.Generic.List<ConcreteEntityPlayerUnit> m_playerSlots = new System.Collections.Generic.List<ConcreteEntityPlayerUnit>();
		private System.Collections.Generic.List<ConcreteEntityFakerUnit> m_fakerSlots = new System.Collections.Generic.List<ConcreteEntityFakerUnit>();

		public enum EFilter
		{
			None,
			Living
		}
	}
}
