/*
 * Checks number parsing with a dot or a comma as the decimal separator, formatting with a dot, and
 * the debug log's listener events, which pass some combinations of type and level and drop others.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests.ObviLio
{
    /// <summary>
    /// Number parsing in both cultures, log filtering by type and level
    /// </summary>
    [Collection("ObviLio")]
    public class UtilityTests
    {
        [Fact]
        public void NumbersParseInvariantAndGermanAndLogsAreFiltered()
        {
            float f;
            Assert.True(CNumberParser.TryParse("1.5", out f));
            Assert.Equal(1.5f, f);
            Assert.True(CNumberParser.TryParse("2,25", out f));
            Assert.Equal(2.25f, f);
            int i;
            Assert.False(CNumberParser.TryParse("12a", out i));
            Assert.Equal(-42, CNumberParser.ParseInt("-42"));
            Assert.Equal("0.75", CNumberParser.ToString(0.75f));

            List<string> logged = new List<string>();
            CDralaviaDebug.OnLogDelegate listener = (_Obj, _Type, _Level) => logged.Add(_Level + ":" + _Type + ":" + _Obj);
            CDralaviaDebug.AddLogEvent(listener);
            // Added twice, the listener still receives each message only once, as the expected
            // list shows.
            CDralaviaDebug.AddLogEvent(listener);
            try
            {
                // Of these four messages, only the IO error and the Logic debug message reach the
                // listener.
                CDralaviaDebug.LogError("disk full", CDralaviaLogType.IO);
                CDralaviaDebug.LogError("bank missing", CDralaviaLogType.WWISE);
                CDralaviaDebug.Log("merge pending", CDralaviaLogType.WAITING_FOR_MERGE, CDralaviaLogLevel.Warning);
                CDralaviaDebug.Log("frame", CDralaviaLogType.Logic, CDralaviaLogLevel.Debug);
            }
            finally
            {
                CDralaviaDebug.RemoveLogEvent(listener);
            }
            // This is logged after the removal, so it must not appear.
            CDralaviaDebug.LogError("after removal");
            Assert.Equal(new[] { "Error:IO:disk full", "Debug:Logic:frame" }, logged);
            Assert.Throws<AssertionFailedException>(() => CDralaviaDebug.Assert(false, "broken"));
        }
    }
}
