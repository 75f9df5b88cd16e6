/*
 * Adds nothing to CGuiLogicBase beyond a public parameterless constructor.
 */
using Game.Menu;

namespace Game.Worldmap
{
    public class CMenuTeamSelection : CGuiLogicBase
    {
        public CMenuTeamSelection()
        { }
    }//CMenuTeamSelection
}//namespace Game
