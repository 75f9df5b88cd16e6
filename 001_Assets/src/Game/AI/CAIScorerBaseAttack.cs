/*
 * Scores the base-attack action for an AI unit. It looks for an enemy on the tiles of the unit's
 * circular ring, which runs from its minimum to its maximum attack range, and rates the action
 * high when it finds one and very low when it does not.
 */
using DG.Tweening;
using UnityEngine;
using Game.Arena;
using Data.Arena;

namespace Game.AI {
// this unit has an enemy in attack range, he should attack
public class CAIScorerBaseAttack : CUtilityAIScorer {

    CTileValidatorAttack          m_tileAttackValidator = new CTileValidatorAttack( true, false );
    /// <summary>
    /// Walks the ring tiles that the attack validator accepts, in the order the grid returns them.
    /// It returns the first enemy unit it finds on one of them, or null when none of those tiles
    /// holds an enemy.
    /// </summary>
    public ConcreteEntityUnit   FindEnemyInAttackRange( ConcreteEntityUnit _unit ) {
        var grid = CSimpleSessionAccessProvider.GridController( this );
        var range = grid.GetRange( _unit.GridPos, _unit.MinAttackRange, _unit.MaxAttackRange, m_tileAttackValidator, ERangeType.Circular );

        if ( range.IsValid && range.Ranges.Count > 0 ) {
            for ( int i = 0; i < range.Ranges.Count; i++ )
            {
                var pos = range.Ranges[ i ];
                var hitTarget = CSessionDataProviderAttack.GetEnemyUnitOnPosition( CSimpleSessionAccessProvider.Session( this ), pos );
                
                if ( hitTarget )
                {
                    return hitTarget;
                }
            }            
        }

        return null;
    }
    
    public override int GetScore( EAIAction _requestedAction, CAIUnitBehaviour _aiBehaviour ) {
        switch ( _requestedAction ) {
            case EAIAction.BASE_ATTACK: {
                    var target = FindEnemyInAttackRange( _aiBehaviour.CurrentUnit );
                    
                    if ( target ) {
                        return CStaticDataManager.Instance.GetInt( "AIScoreBaseAttack_InsideAttackRange" );
                    }

                    // -1000 sinks the attack when no enemy is in range, and any action other than
                    // BASE_ATTACK gets a neutral 0.
                    return -1000;
                }
        }

        return 0;
    }
}

}
