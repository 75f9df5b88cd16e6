/*
 * Checks the life cycle of a manager under the master manager. Adding calls the add hook at once,
 * every frame calls update and then late update, update can be switched off per type, and removal
 * reports whether the name was known before the remove hook runs. The probe records each hook call
 * in order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.ObviLio
{
    /// <summary>
    /// the manager framework of the boot: the master manager adds, updates (through its updater object) and removes managers
    /// </summary>
    [Collection("ObviLio")]
    public class MasterManagerTests
    {
        class CProbeManager : CDralaviaManagerBase
        {
            public List<string> m_Calls = new List<string>();
            protected override void OnAddManager() { m_Calls.Add("add"); }
            protected override void OnUpdateManager(float aTimeElapsed) { m_Calls.Add("update"); }
            protected override void OnLateUpdateManager() { m_Calls.Add("late"); }
            protected override void OnRemoveManager() { m_Calls.Add("remove"); }
        }

        [Fact]
        public void ManagersAreAddedUpdatedEachFrameAndRemoved()
        {
            // a fresh engine and master manager: the updater made for the dropped instance drives the new one
            EnginePlayer.Reset();
            CDralaviaMasterManager.Instance.OnApplicationQuit();
            CDralaviaMasterManager master = CDralaviaMasterManager.Instance;
            Assert.NotNull(GameObject.Find(CUtils.GetSystemStringPrefix("MasterManagerUpdater")));
            CProbeManager probe = master.AddManager<CProbeManager>("probe");
            Assert.Same(probe, master.Get<CProbeManager>());
            Assert.Same(probe, master.Get("probe"));

            EnginePlayer.Step();
            EnginePlayer.Step();
            // Two steps after the add give two update/late pairs.
            Assert.Equal(new[] { "add", "update", "late", "update", "late" }, probe.m_Calls);

            master.EnableUpdateForManager(typeof(CProbeManager), false);
            EnginePlayer.Step();
            Assert.Equal("late", probe.m_Calls[probe.m_Calls.Count - 1]);
            // With update off, the third step adds only a late call, for six entries.
            Assert.Equal(6, probe.m_Calls.Count);

            Assert.True(master.RemoveManager("probe"));
            // A second removal of the same name returns false.
            Assert.False(master.RemoveManager("probe"));
            EnginePlayer.Step();
            // The remove hook has run by the end of the next step.
            Assert.Equal("remove", probe.m_Calls[probe.m_Calls.Count - 1]);
            Assert.Null(master.Get<CProbeManager>());
        }
    }
}
