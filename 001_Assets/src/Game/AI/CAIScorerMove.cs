/*
 * Scores the two move-to-attack-position actions for an AI unit. GetScore first gates both actions
 * on enemy spotting, and it latches WasAnyoneInMySpotRange on the unit once HasEnemyInSpotRange
 * succeeds. It then rejects the move when an attack is already possible, or, for the special, when
 * the special is unusable or cooling down. Otherwise FindPathToAttackSpot picks an enemy and an
 * attack tile and trims a path to that tile down to this turn's step range. Whether the trimmed
 * path still reaches the tile selects between the configured reach and not-reach scores.
 */
using DG.Tweening;
using UnityEngine;
using Game.Arena;
using Data.Arena;

namespace Game.AI {
public class CAIScorerMove : CUtilityAIScorer {

    CTileValidatorMoveAI        m_tileFindClosestEnemyWalkBasedValidator = new CTileValidatorMoveAI( true );  // tile validator takes into movement cost, but unit might shoot over anything, so there is a better validator
    /// <summary>
    /// Fallback for the nearest-enemy search, used only when the walk-based validator finds no
    /// enemy at all.
    /// </summary>
    CTileValidatorNoResistance  m_tileFindClosestEnemyNoResistanceValidator = new CTileValidatorNoResistance();

    CTileValidatorMoveAI        m_tileMoveValidator = new CTileValidatorMoveAI( false );
    CTileValidatorAttackSpotCandidateAI   m_tileAttackSpotCandidateValidator = new CTileValidatorAttackSpotCandidateAI();
    CTileValidatorSpotEnemyUnit m_tileEnemySpotValidator = new CTileValidatorSpotEnemyUnit( 0 );

    /// <summary>
    /// An EnemySpotRange of -1 counts as always spotted. Otherwise the method returns true as soon
    /// as the spot validator accepts any tile in the ring from 1 to EnemySpotRange around the unit.
    /// </summary>
    bool        HasEnemyInSpotRange( ConcreteEntityAIUnit _unit ) {
        if ( _unit.EnemySpotRange == -1 ) {
            return true;
        }

        var allLivingUnits = CSimpleSessionAccessProvider.UnitController( this ).GetCombinedLivingUnits();
        var grid = CSimpleSessionAccessProvider.GridController( this );
        var range = grid.GetRange( _unit.GridPos, 1, _unit.EnemySpotRange, m_tileEnemySpotValidator, ERangeType.Circular );

        return range.IsValid && range.Ranges.Count > 0;
    }

    /// <summary>
    /// Returns SGridPath.Invalid when no enemy yields an attack tile, when no path exists, or when
    /// trimming leaves no cost. _specialRangeBased switches both the range limits and the
    /// per-target CanBeUsedOnTarget filter over to the unit's special attack.
    /// </summary>
    public SGridPath FindPathToAttackSpot( ConcreteEntityUnit _unit, out bool _willUnitReachSpot, bool _specialRangeBased ) {
        _willUnitReachSpot = false;

        var allLivingUnits = CSimpleSessionAccessProvider.UnitController( this ).GetCombinedLivingUnits( 0 );
        var closestEnemies = ArenaGridHelper.FindNearestEntities( _unit.GridPos, allLivingUnits, m_tileFindClosestEnemyWalkBasedValidator );
        if ( closestEnemies.Count == 0 ) {
            closestEnemies = ArenaGridHelper.FindNearestEntities( _unit.GridPos, allLivingUnits, m_tileFindClosestEnemyNoResistanceValidator );
        }

        var minRange = _specialRangeBased ? _unit.SpecialAttackBehaviour.SpecialAttackData.m_minRange : _unit.MinAttackRange;
        var maxRange = _specialRangeBased ? _unit.SpecialAttackBehaviour.SpecialAttackData.m_maxRange : _unit.MaxAttackRange;
                
        SGridCoord attackSpot = SGridCoord.Invalid;
        
        for ( int i = 0; i < closestEnemies.Count; i++ ) {
            ConcreteEntityUnit enemy = closestEnemies[ i ];
            
            // Enemies are tried in the order FindNearestEntities returns them. The loop stops at
            // the first enemy whose ring has a candidate tile that the move validator can reach.
            if ( !_specialRangeBased || _unit.SpecialAttackBehaviour.CanBeUsedOnTarget( enemy ) ) {
                var attackRange = CSimpleSessionAccessProvider.GridController( this ).GetRange( enemy.GridPos, minRange, maxRange, m_tileAttackSpotCandidateValidator, ERangeType.Circular );

                if ( attackRange.IsValid ) {
                    var closestAttackSpotPositions = ArenaGridHelper.FindNearestCoords( _unit.GridPos, attackRange.Ranges, m_tileMoveValidator );
                    if ( closestAttackSpotPositions.Count > 0 ) {
                        attackSpot = closestAttackSpotPositions[ 0 ];

                        // The nearest tile is kept when it is the only candidate or has no
                        // neighbour with TryPreventAIBeside. Otherwise the first later candidate
                        // without such a neighbour replaces it, and if every candidate has one,
                        // the nearest tile stays.
                        if ( closestAttackSpotPositions.Count <= 1 || !CSimpleSessionAccessProvider.GridController( this ).HasNeighbourWithProperty( attackSpot, EEntityProperty.TryPreventAIBeside ) ) {
                            break;
                        }

                        for ( int j = 1; j < closestAttackSpotPositions.Count; j++ ) {
                            if ( !CSimpleSessionAccessProvider.GridController( this ).HasNeighbourWithProperty( closestAttackSpotPositions[ j ], EEntityProperty.TryPreventAIBeside ) ) {
                                attackSpot = closestAttackSpotPositions[ j ];
                                break;
                            }
                        }
                                
                        break;
                    }
                }
            }
        }

        if ( attackSpot.IsValid ) {
            var path = CSimpleSessionAccessProvider.GridController( this ).FindPath( _unit.GridPos, attackSpot, m_tileMoveValidator );
            if ( path.IsValid ) {
                // originalCost is taken after one entry is dropped from the start, so it is the
                // full cost to the attack tile that the trimmed path is later compared against.
                path.ClipFromStart( 1 );
                var originalCost = path.PathCost;
                path.ClipToLength( _unit.GetStepRange() );

                // Trailing tiles that fail this walkability check are dropped so the move does not
                // end on one, and the loop stops once PathCost reaches 0.
                while ( path.PathCost > 0 && !CSimpleSessionAccessProvider.GridController( this ).IsTileWalkable( path.Last.Row, path.Last.Column, false, true, true) ) {
                    path.ClipFromEnd( 1 );
                }

                path.DebugDraw();

                // Example: a path costing 5 that the step range trims to 3 gives false and so the
                // not-reach score, while a path costing 2 that keeps its 2 gives true. Any
                // walkability trimming at the end also lowers the cost and gives false.
                _willUnitReachSpot = path.PathCost >= originalCost;

                if ( path.PathCost > 0 ) {
                    return path;
                }
            }
        }

        return SGridPath.Invalid;
    }
    
    public override int GetScore( EAIAction _requestedAction, CAIUnitBehaviour _aiBehaviour ) {
        switch ( _requestedAction ) {
            case EAIAction.MOVE_TO_BASE_ATTACK_POS: 
            case EAIAction.MOVE_TO_SPECIAL_ATTACK_POS:
                // The spotting check runs only until it first succeeds, and after that the latched
                // flag lets both move actions through on every later call.
                if ( !_aiBehaviour.CurrentUnit.WasAnyoneInMySpotRange ) {
                    if ( HasEnemyInSpotRange( _aiBehaviour.CurrentUnit ) ) {
                        _aiBehaviour.CurrentUnit.WasAnyoneInMySpotRange = true;
                    }
                    else {
                        return -1000;
                    }
                }
                break;
        }
        
        switch ( _requestedAction ) {
            case EAIAction.MOVE_TO_SPECIAL_ATTACK_POS: {
                    if ( !_aiBehaviour.CurrentUnit.CanUseSpecial || _aiBehaviour.CurrentUnit.SpecialAttackBehaviour.Cooldown > 0 ) {
                        return -1000;
                    }

                    // An enemy already within special range means no move is needed, so the move
                    // is rejected.
                    if ( _aiBehaviour.SpecialActionScorer.FindEnemyInAttackRange( _aiBehaviour.CurrentUnit ) != null ) {
                        return -1000;
                    }

                    var pathToEnemy = FindPathToAttackSpot( _aiBehaviour.CurrentUnit, out bool reachedSpot, true );

                    if ( pathToEnemy.IsValid ) {
                        var scoreReach = CStaticDataManager.Instance.GetInt( "AIScoreMoveToEnemy_InsideSpecialAttackRange" );
                        var scoreNotReach = CStaticDataManager.Instance.GetInt( "AIScoreMoveToEnemy_OutOfSpecialAttackRange" );
                        
                        if ( !reachedSpot ) {
                            return scoreNotReach;
                        }

                        return scoreReach;
                    }

                    return -1000;
                }

            case EAIAction.MOVE_TO_BASE_ATTACK_POS: {
                    // The same rule applies to the base attack: an enemy already in attack range
                    // rejects the move.
                    if ( _aiBehaviour.BaseAttackScorer.FindEnemyInAttackRange( _aiBehaviour.CurrentUnit ) != null ) {
                        return -1000;
                    }

                    var pathToEnemy = FindPathToAttackSpot( _aiBehaviour.CurrentUnit, out bool reachedSpot, false );

                    if ( pathToEnemy.IsValid ) {
                        var scoreReach = CStaticDataManager.Instance.GetInt( "AIScoreMoveToEnemy_InsideAttackRange" );
                        var scoreNotReach = CStaticDataManager.Instance.GetInt( "AIScoreMoveToEnemy_OutOfAttackRange" );
                        
                        if ( !reachedSpot ) {
                            return scoreNotReach;
                        }

                        return scoreReach;
                    }

                    // No path, including when no attack tile was found, rejects the move, and
                    // actions other than the two moves fall through to a neutral 0.
                    return -1000;
                }
        }

        return 0;
    }
}

}
