/*
 * A parser that does nothing per tile but still forwards Build and Clear along its chain.
 */
using UnityEngine;
using Data.Arena;
using Game.Arena;
using UnityEngine.Serialization;
using Object = System.Object;

namespace Game.Arena
{
  public class CGridPositionsLayerParser : CGridLayerParser
  {
    protected override void ParseTileContent(string _content, int _row, int _column)
    {
    }
  }
}
