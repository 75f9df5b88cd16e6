/*
 * Save option bit flags with DEFAULT as 0 and INVALID as -1 (all bits set), plus default name and
 * version strings.
 */
using System;

namespace Game.Save
{
	[Flags]
	public enum ESaveOption
	{
		DEFAULT = 0,
		OPTIONAL = 1 << 1,
		IGNOREHASH = 1 << 28,
		CRYPTED = 1 << 29,
		PRETTYPRINT = 1 << 30,
		INVALID = -1
	}

	public static class SaveConst
	{
		public const string DefaultName = "NoName";
		public const string DefaultVersion = "NoVersion";
	}
}
