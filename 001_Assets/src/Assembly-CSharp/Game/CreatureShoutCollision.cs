/*
 * Holds a LocaId (default -1) and a faction; with the defaults, ToString prints "-1(NONE)".
 */
using UnityEngine;

namespace Game
{
	public class CCreatureShoutData
	{
		public int LocaId = -1;
		public CTypes.EFaction RefersFaction = CTypes.EFaction.NONE;

		public override string ToString()
        {
			return LocaId + "("+RefersFaction+")";
        }
	}
}
