/*
 * Scores AI actions that involve a unit's special attack and supplies the targeting helpers the AI
 * uses to carry out that special. GetScore works in three stages. First, a USE_SPECIAL request is
 * rejected when CanUseSpecial finds no valid target. Next, RequestScoreBySpecialType applies
 * per-action and per-special-type overrides. Otherwise USE_SPECIAL gets a configured passive or
 * active score, and every other action gets 0. The helpers all query the grid controller and
 * session through the scorer itself as the session access, using the tile validators held in the
 * fields. RequestFakerSetup depends on FindFakerTargets producing at least one tile to pick from.
 */
using System;
using Data.Arena;
using Game.Arena;
using Game.Data;
using UnityEngine;

namespace Game.AI
{
    public class CAIScorerSpecialAction : CUtilityAIScorer
    {
        /// <summary>
        /// These validators are created once and reused by every range query this scorer makes;
        /// each helper picks the validator that matches its purpose.
        /// </summary>
        private CTileValidatorFakerPlacement m_tileValidatorFaker = new CTileValidatorFakerPlacement(true);
        private CTileValidatorMoveThroughFaker m_tileValidatorFakerMoveThroughOnly = new CTileValidatorMoveThroughFaker(true);
        private CTileValidatorAttack m_tileAttackValidator = new CTileValidatorAttack(true, false);
        private CTileValidatorEnemyPath m_tileEnemyAndWalkableValidator = new CTileValidatorEnemyPath(true, false);

        /// <summary>
        /// finds the first enemy unit the special is able to apply on for the given _unit
        /// </summary>
        public ConcreteEntityUnit FindEnemyInAttackRange(ConcreteEntityUnit _unit)
        {
            // The special's own min and max range bound the search. Min is kept, so tiles nearer
            // than m_minRange are not considered.
            int attackMin = _unit.SpecialAttackBehaviour.SpecialAttackData.m_minRange;
            int attackMax = _unit.SpecialAttackBehaviour.SpecialAttackData.m_maxRange;

            SGridRange attackTiles = CSimpleSessionAccessProvider.GridController(this).GetRange(_unit.GridPos, attackMin, attackMax, m_tileAttackValidator, ERangeType.Circular);

            // Returns null when the range is invalid or empty. Otherwise it returns the first tile
            // in Ranges order that holds an enemy the special accepts, so the choice depends on
            // how GetRange orders its tiles.
            if (attackTiles.IsValid && attackTiles.Ranges.Count > 0)
            {
                for (int i = 0; i < attackTiles.Ranges.Count; i++)
                {
                    SGridCoord attackTilePos = attackTiles.Ranges[i];

                    ConcreteEntityUnit unit = CSessionDataProviderAttack.GetEnemyUnitOnPosition(CSimpleSessionAccessProvider.Session(this), attackTilePos);
                    // The unit reference is used as a bool, so a missing unit fails the test
                    // before CanBeUsedOnTarget is called.
                    if (unit && _unit.SpecialAttackBehaviour.CanBeUsedOnTarget(unit))
                    {
                        return unit;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// finds the first enemy unit in the given range for the given _unit
        /// </summary>
        private ConcreteEntityUnit FindEnemyInRange(ConcreteEntityUnit _unit, int _minRange, int _maxRange, ERangeType _rangeType = ERangeType.Circular)
        {
            // Unlike FindEnemyInAttackRange, this does not ask the special whether the target is
            // acceptable; any enemy on a tile passing the enemy/walkable validator counts. Callers
            // use it as a "threat nearby" test with a configured radius.
            SGridRange targetableTiles = CSimpleSessionAccessProvider.GridController(this).GetRange(_unit.GridPos, _minRange, _maxRange, m_tileEnemyAndWalkableValidator, _rangeType);
            if (targetableTiles.IsValid && targetableTiles.Ranges.Count > 0)
            {
                for (int i = 0; i < targetableTiles.Ranges.Count; i++)
                {
                    SGridCoord potentialPos = targetableTiles.Ranges[i];
                    ConcreteEntityUnit potentialTarget = CSessionDataProviderAttack.GetEnemyUnitOnPosition(CSimpleSessionAccessProvider.Session(this), potentialPos);
                    if (potentialTarget)
                    {
                        return potentialTarget;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// collects the tiles a faker can be placed on within the targetable grid range
        /// </summary>
        private SGridRange FindFakerTargets(ConcreteEntityUnit _unit)
        {
            int placementMin = _unit.SpecialAttackBehaviour.SpecialAttackData.m_minRange;
            int placementMax = _unit.SpecialAttackBehaviour.SpecialAttackData.m_maxRange;

            // Placement uses a path-based range rather than a circular one, so tiles count only if
            // they are reachable within the special's min and max distance.
            SGridRange placementTarget = CSimpleSessionAccessProvider.GridController(this).GetRange(_unit.GridPos, placementMin, placementMax, m_tileValidatorFaker, ERangeType.PathBased);

            // Iterates from the end so that removing an entry inside the loop does not skip
            // entries that have not been checked yet.
            for (int i = placementTarget.Ranges.Count - 1; i >= 0; i--)
            {
                SGridCoord fakerTargetPos = placementTarget.Ranges[i];
                // Drops tiles that are only valid to move through, and tiles next to an entity
                // flagged TryPreventAIBeside.
                if (m_tileValidatorFakerMoveThroughOnly.Validate(fakerTargetPos) ||
                    CSimpleSessionAccessProvider.GridController(this).HasNeighbourWithProperty(fakerTargetPos, EEntityProperty.TryPreventAIBeside, false))
                {
                    placementTarget.Remove(fakerTargetPos);
                }
            }

            return placementTarget;
        }

        /// <summary>
        /// requests an faker creation within the targetable grid range
        /// </summary>
        public SInteractionPayload RequestFakerSetup(ConcreteEntityUnit _unit, out SGridCoord _selectedTarget)
        {
            // Random.Range with int arguments excludes the upper bound, so InteractionMode is 0 or
            // 1 with equal chance.
            SInteractionPayload result = new SInteractionPayload
            {
                InteractionMode = UnityEngine.Random.Range(0, 2)
            };

            // A random tile from the filtered placement range; this is always reported back
            // through _selectedTarget, whichever mode was chosen.
            SGridCoord fakerTargetPos = FindFakerTargets(_unit).Ranges.GetRandom();
            _selectedTarget = fakerTargetPos;

            // In mode 1 the interaction targets the unit's own tile; in mode 0 it targets the
            // chosen faker tile.
            result.Coord = result.InteractionMode == 1 ? _unit.GridPos : fakerTargetPos;

            return result;
        }

        public override int GetScore(EAIAction _requestedAction, CAIUnitBehaviour _aiBehaviour)
        {
            CUnitSpecialAttackBehaviour specialBehaviour = _aiBehaviour.CurrentUnit.SpecialAttackBehaviour;

            // This check runs before the forced-special and cheat overrides, so even a forced
            // special scores -1000 when it has no valid target.
            if (_requestedAction == EAIAction.USE_SPECIAL && !CanUseSpecial(specialBehaviour))
            {
                return -1000;
            }

            // When an override applies, its score is final and the generic USE_SPECIAL scores
            // below are skipped.
            if (RequestScoreBySpecialType(_requestedAction, _aiBehaviour, out int score))
            {
                return score;
            }

            // in some cases the special is important for display only
            if (_requestedAction == EAIAction.USE_SPECIAL)
            {
                // AppliedToSelf decides which of the two configured fallback scores is used.
                bool isPassive = specialBehaviour.SpecialAttackData.AppliedToSelf;

                int specialForPassive = CStaticDataManager.Instance.GetInt("AIScoreSpecial_Passive");
                int specialForActive = CStaticDataManager.Instance.GetInt("AIScoreSpecial_Active");

                return isPassive ? specialForPassive : specialForActive;
            }
            // Any action other than USE_SPECIAL that has no override is neutral.
            return 0;
        }

        /// <summary>
        /// Decides by target type. Enemy-targeted specials need an acceptable enemy in attack
        /// range. Self-targeted specials ask the behaviour. Self plus local range also needs at
        /// least one faker placement tile. Any other target type throws.
        /// </summary>
        private bool CanUseSpecial(CUnitSpecialAttackBehaviour _specialBehaviour)
        {
            switch (_specialBehaviour.SpecialAttackData.m_target)
            {
                case ESpecialAttackTargetType.UNIT_ENEMY:
                    // The found unit converts to bool here, so a null result means false.
                    return FindEnemyInAttackRange(_specialBehaviour.ConcreteUnit);
                case ESpecialAttackTargetType.UNIT_OWN:
                    return _specialBehaviour.CanBeUsedItself(true);
                case ESpecialAttackTargetType.UNIT_OWN_LOCAL_RANGE:
                    return _specialBehaviour.CanBeUsedItself(true) && FindFakerTargets(_specialBehaviour.ConcreteUnit).GetCoords().Count > 0;
                default:
                    throw new System.Exception("unkown special target type");
            }
        }

        /// <summary>
        /// Returns true with _score set when an override applies. Returns false, leaving _score at
        /// 0, when GetScore should fall back to its generic rules.
        /// </summary>
        private bool RequestScoreBySpecialType(EAIAction _requestedAction, CAIUnitBehaviour _aiBehaviour, out int _score)
        {
            CUnitSpecialAttackBehaviour specialBehaviour = _aiBehaviour.CurrentUnit.SpecialAttackBehaviour;

            _score = 0;
            switch (_requestedAction)
            {
                case EAIAction.FINISH_TURN:
                    // A blocked combat mode pushes the AI to end the turn with a score of 1000.
                    if (specialBehaviour.Type == ESpecialAttackType.COMBAT_MODE && specialBehaviour.IsBlocked)
                    {
                        _score = 1000;
                        return true;
                    }
                    break;
                case EAIAction.MOVE_TO_BASE_ATTACK_POS:
                    // Only CREATE_FAKER has a move override; other special types fall through to 0
                    // for moves.
                    switch (specialBehaviour.Type)
                    {
                        // create faker must be within max range => no real need for a beside the target tile
                        case ESpecialAttackType.CREATE_FAKER:
                            // when this is performed, the remaining move distance should not be reduced
                            // furthermore the creation of fakers seem to be unpredictable => special should be favoured over move
                            if (_aiBehaviour.CurrentUnit.IsActionExecuted(EAIAction.USE_SPECIAL))
                            {
                                _score = -1000;
                                return true;
                            }
                            _score = 200;
                            return true;
                    }
                    break;
                case EAIAction.USE_SPECIAL:
                    // A forced special scores 999 before any type-specific check.
                    if (_aiBehaviour.CurrentUnit.IsSpecialForced)
                    {
                        _score = 999;
                        return true;
                    }

                    switch (specialBehaviour.Type)
                    {
                        case ESpecialAttackType.SHIELD:
                            // A shield is only worth using when an enemy is within the configured
                            // path distance; otherwise it scores -1000.
                            if (!FindEnemyInRange(specialBehaviour.ConcreteUnit, 1, CStaticDataManager.Instance.GetInt("TankThreadRadius"), ERangeType.PathBased))
                            {
                                _score = -1000;
                                return true;
                            }
                            _score = CStaticDataManager.Instance.GetInt("AIScoreSpecial_Shield");
                            return true;
                        case ESpecialAttackType.ENERGY_TRANSFER:
                            int hpTransfer = CStaticDataManager.Instance.GetSpecialAttackData(ESpecialAttackType.ENERGY_TRANSFER).m_healing;
                            // Gives the full-HP score when the unit would lose less than the
                            // transfer amount. Example: MaxHp 100 and healing 30 give a threshold
                            // of 70. Hp 71 or more takes this branch; Hp 70 or less breaks out and
                            // gets the generic active/passive score.
                            if (specialBehaviour.ConcreteUnit.Hp > (specialBehaviour.ConcreteUnit.MaxHp - hpTransfer))
                            {
                                _score = CStaticDataManager.Instance.GetInt("AIScoreSpecial_EnergyTransfer_FullHp");
                                return true;
                            }
                            break;
                        case ESpecialAttackType.CREATE_FAKER:
                            // The cheat forces faker creation with a score of 999 before the
                            // neighbour and enemy checks.
                            if (CheatExtensions.IsActive(CHEATS.FAKERS_GONNA_FAKE))
                            {
                                _score = 999;
                                return true;
                            }

                            // The unit must not stand next to an entity flagged
                            // TryPreventAIBeside, and an enemy must be within the scout radius;
                            // failing either gives -1000. Passing both falls through to the
                            // generic score.
                            if (CSimpleSessionAccessProvider.GridController(this).HasNeighbourWithProperty(specialBehaviour.ConcreteUnit.GridPos, EEntityProperty.TryPreventAIBeside, false))
                            {
                                _score = -1000;
                                return true;
                            }

                            if (!FindEnemyInRange(specialBehaviour.ConcreteUnit, 1, CStaticDataManager.Instance.GetInt("ScoutThreadRadius"), ERangeType.PathBased))
                            {
                                _score = -1000;
                                return true;
                            }
                            break;
                        case ESpecialAttackType.COMBAT_MODE:
                            if (CSimpleSessionAccessProvider.GridController(this).HasNeighbourWithProperty(specialBehaviour.ConcreteUnit.GridPos, EEntityProperty.TryPreventAIBeside, false))
                            {
                                _score = -1000;
                                return true;
                            }

                            if (!FindEnemyInRange(specialBehaviour.ConcreteUnit, 1, CStaticDataManager.Instance.GetInt("StarterThreadRadius"), ERangeType.PathBased))
                            {
                                _score = -1000;
                                return true;
                            }

                            // Until the unit has moved to its base attack position, combat mode
                            // scores one less than the configured out-of-range move score. For
                            // example, a configured 50 yields 49, which ranks the move ahead of
                            // the special.
                            if (!_aiBehaviour.CurrentUnit.IsActionExecuted(EAIAction.MOVE_TO_BASE_ATTACK_POS))
                            {
                                _score = CStaticDataManager.Instance.GetInt("AIScoreMoveToEnemy_OutOfAttackRange") - 1;
                                return true;
                            }
                            break;
                    }
                    break;
            }
            return false;
        }
    }
}
