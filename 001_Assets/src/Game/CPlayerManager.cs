/*
 * Handles the player's resources. Every AdjustResourceAmount overload, whether it takes a table,
 * an item list, a single item or a type and amount, ends in the SResourceInfo version. That
 * version sends money changes to COverviewManager.Money and throws for types it does not support.
 * GetResourceAmount reads the current amount, CheckResources and CheckResource compare
 * requirements against it, and ConsumeResources subtracts a table's amounts.
 * NotifyResourceGenerated only forwards generation events to OnResourceGenerated listeners.
 */
using System;
using Game.Save.Data;
using UnityEngine;

namespace Game
{
	///<summary>
	/// A manager for dealing with the player,
	/// such as resources and money.
	///</summary>
	public class CPlayerManager : CDralaviaManagerBase
    {
		/// Member Data
		/// -----------
		private static CPlayerManager s_Instance;
		public static CPlayerManager Instance { get { return s_Instance; } }

        public CDralaviaGenericDelegate<Action<CTypes.EResourceGenerationCause/* = ENGINE_CAR or SCRIPT*/, CTypes.EResourceType, int/*Amount*/>> OnResourceGenerated;


        /// Methods
        /// -------
        protected override void OnAddManager()
		{
            CPlayerManager.s_Instance = this;
        }

		protected override void OnRemoveManager()
		{
			base.OnRemoveManager();

			CPlayerManager.s_Instance = null;
		}

        public void AdjustResourceAmount(CResourceTable _table)
        {
            // The table produces concrete item amounts, which are then applied one by one in list
            // order.
            var curItems = _table.GenerateResourceItems();
            AdjustResourceAmount(curItems);
        }

        public void AdjustResourceAmount(System.Collections.Generic.List<CResourceItemData> _items)
        {
            for (int itemNr = 0; itemNr < _items.Count; itemNr++) {
                CResourceItemData item = _items[itemNr];
                AdjustResourceAmount(_items[itemNr]);
            }
        }

        public void AdjustResourceAmount(CResourceItemData _item)
        {
            AdjustResourceAmount(_item.resource, _item.amount);
        }

        public void AdjustResourceAmount(CTypes.EResourceType _type, int _value)
        {
            AdjustResourceAmount(new CTypes.SResourceInfo(_type), _value);
        }

        public void AdjustResourceAmount(CTypes.SResourceInfo _resource, int _value)
        {
            // A zero change returns before any type check, so even an unsupported type does not
            // throw when the value is 0.
            if (_value == 0)
                return;

            int prevResourceAmount = GetResourceAmount(_resource);

            switch (_resource.type) {
                case CTypes.EResourceType.MONEY:
                    // Goes through the Money setter, which marks the save slot dirty and raises
                    // OnMoneyChanged.
                    COverviewManager.Instance.Money += _value;
                    break;
                case CTypes.EResourceType.CAR_PART:
                    int newValue = GetResourceAmount(_resource);
                    break;
                default:
                    // Every type other than MONEY and CAR_PART ends here.
                    throw new System.NotImplementedException("Called AdjustAmount() for unsupported resource type: " + _resource.ToString());
            }
        }

        public int GetResourceAmount(CTypes.SResourceInfo _resource)
        {
            // The result stays -1 for every type other than MONEY.
            int resourceAmount = -1;

            switch (_resource.type) {
                case CTypes.EResourceType.MONEY:
                    resourceAmount = COverviewManager.Instance.Money;
                    break;
                case CTypes.EResourceType.CAR_PART:
                    break;
            }

            return resourceAmount;
        }

        public int GetResourceAmount(CTypes.EResourceType _type)
        {
            return GetResourceAmount(new CTypes.SResourceInfo(_type));
        }

        /// <summary>
        /// Returns a new table that lists only the shortfalls, so an empty table means everything
        /// is present. Example: a row asking for 300 money while 120 is held adds a row for 180.
        /// </summary>
        public CResourceTable CheckResources(CResourceTable _resourceTable)
        {
            CResourceTable missingResources = new CResourceTable();
            for (int iRow = 0; iRow < _resourceTable.GetNumRows(); iRow++) {
                CResourceTable.CTableRow row = _resourceTable.GetRow(iRow);
                // check if enough resources are present
                int resourceAmount = GetResourceAmount(row.resource);
                int missingAmount = row.amount - resourceAmount;
                if (missingAmount > 0) {
                    missingResources.AddRow(new CResourceTable.CTableRow(row.resource, missingAmount));
                }
            }
            return missingResources;
        }

        /// <summary>
        /// True when the held amount is at least the row's amount, e.g. 300 held against 300
        /// required.
        /// </summary>
        public bool CheckResource(CResourceTable.CTableRow _row)
        {
            // check if enough resources are present
            int resourceAmount = GetResourceAmount(_row.resource);
            int missingAmount = _row.amount - resourceAmount;
            if (missingAmount > 0)
                return false;
            return true;
        }

        public void ConsumeResources(CResourceTable _resourceTable)
        {
            for (int iRow = 0; iRow < _resourceTable.GetNumRows(); iRow++) {
                CResourceTable.CTableRow row = _resourceTable.GetRow(iRow);
                // Subtracts each row's amountRange.min, so money rows reach the Money setter as a
                // negative change.
                AdjustResourceAmount(row.resource, -row.amountRange.min);
            }
        }


        public void NotifyResourceGenerated(CTypes.EResourceGenerationCause cause, CTypes.EResourceType type, int amount)
        {
            // The static IsValid check lets a null or invalid delegate be skipped without
            // throwing.
            if (CDralaviaGenericDelegate<Action<CTypes.EResourceGenerationCause, CTypes.EResourceType, int>>.IsValid(OnResourceGenerated)) {
                OnResourceGenerated.Invoke(cause, type, amount);
            }
        }

        public void NotifyResourceGenerated(CTypes.EResourceGenerationCause cause, System.Collections.Generic.List<CResourceItemData> _resources)
        {
            foreach(var resourceEntry in _resources) {
                // Raises one event per entry, in list order, all with the same cause.
                NotifyResourceGenerated(cause, resourceEntry.type, resourceEntry.amount);
            }
        }
    }
}
