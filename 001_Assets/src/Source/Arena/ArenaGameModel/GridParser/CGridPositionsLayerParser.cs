using UnityEngine;
using Assets.Scripts.Arena.Grid;
using Assets.Scripts.Arena.Units;
using Data.Arena;
using Game.Arena;
using UnityEngine.Serialization;
using Object = System.Object;
using CTH = CTypeHelper;

namespace Game.Arena
{
  public class CGridPositionsLayerParser : CGridLayerParser
  {
    protected override void ParseTileContent(string _content, int _row, int _column)
    {
    }
  }
}
