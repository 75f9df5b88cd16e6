/*
 * Base for plugins of a special behaviour mode. The owning mode and selected target are set
 * internally, and subclasses answer requested actions and receive button names from the GUI root
 * they name.
 */
using System;
using Data.Arena;

namespace Game.Arena
{
    public abstract class CBehaviourModePlugin : ISimpleSessionAccess
    {
        public CBehaviourModeSpecial BehaviourMode { get; internal set; }

        public abstract void RequestAction(ERequestedGameAction _action, Action<ERequestedGameActionResults, SInteractionPayload> _callBack);

        public abstract void OnGuiInputReceived(string _buttonName);

        public abstract string GuiRootName { get; }

        public STargetDesc SelectedTarget { get; internal set; }
    }
}
