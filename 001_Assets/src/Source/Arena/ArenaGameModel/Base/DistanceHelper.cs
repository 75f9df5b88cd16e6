/*
 * Ranks candidate entities or coordinates by the cost of a grid path from a source tile, using the
 * session's grid controller for pathfinding. Candidates with no valid path are left out, and the
 * rest come back in a new list sorted by ascending path cost. The costs are kept in instance
 * dictionaries, which are cleared at the start of each query and read by the comparison methods
 * during the sort.
 */
using System.Collections.Generic;
using Assets.GameScripts.Helpers;
using Game.Arena;

namespace Game.Arena
{
  public class DistanceHelper : ISimpleSessionAccess
  {
    private Dictionary<ConcreteEntity, int> m_tmpDistances = new Dictionary<ConcreteEntity, int>(10);
    private Dictionary<SGridCoord, int> m_tmpDistancesToTargets = new Dictionary<SGridCoord, int>(10);

    public List<T> FindNearestEntities<T>(SGridCoord _sourcePoint, List<T> _candidates, CTileValidator _tileValidator) where T : ConcreteEntity
    {
      m_tmpDistances.Clear();

      var resultList = new List<T>(10);
      // An empty candidate list gives an empty result. A duplicated candidate appears twice, with
      // the same cost both times.
      for (var idx = 0; idx < _candidates.Count; idx++)
      {
        var entity = _candidates[idx];
        var pathInfo = this.GridController().FindPath(_sourcePoint, entity.GridPos, _tileValidator);
        if (pathInfo.IsValid)
        {
          m_tmpDistances[entity] = pathInfo.PathCost;
          resultList.Add(entity);
        }
      }

      // List.Sort is not stable, so candidates with equal costs come back in no fixed order.
      resultList.Sort(DistanceCompare);

      return resultList;
    }

    private int DistanceCompare<T>(T x, T y) where T : ConcreteEntity
    {
      return m_tmpDistances[x].CompareTo(m_tmpDistances[y]);
    }

    public List<SGridCoord> FindNearestCoords(SGridCoord _sourcePoint, List<SGridCoord> _candidates, CTileValidator _tileValidator)
    {
      m_tmpDistancesToTargets.Clear();

      var resultList = new List<SGridCoord>(10);
      for (var idx = 0; idx < _candidates.Count; idx++)
      {
        var coord = _candidates[idx];
        var pathInfo = this.GridController().FindPath(_sourcePoint, coord, _tileValidator);
        if (pathInfo.IsValid)
        {
          m_tmpDistancesToTargets[coord] = pathInfo.PathCost;
          resultList.Add(coord);
        }
      }

      resultList.Sort(DistanceCompare);

      return resultList;
    }

    private int DistanceCompare(SGridCoord x, SGridCoord y)
    {
      return m_tmpDistancesToTargets[x].CompareTo(m_tmpDistancesToTargets[y]);
    }
  }
}
