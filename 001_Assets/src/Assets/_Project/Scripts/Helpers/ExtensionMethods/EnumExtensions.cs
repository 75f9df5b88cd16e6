/*
 * Extension helpers on game enums. They cache the string form of special attack types, turn a
 * direction into a Y-axis rotation, and rotate a direction a quarter turn to the left. They also
 * fetch a faction's asset database and list the flags set in any enum value. The two direction
 * helpers throw NotImplementedException for any value outside the eight compass directions,
 * including None.
 */
using Game.Arena;
using static Game.CTypes;
using System;
using Data.Arena;
using System.Collections.Generic;
using UnityEngine.Assertions;
using Game;
using Game.Data;

namespace Assets.GameScripts.Helpers.ExtensionMethods
{
    public static partial class EnumExtensions
    {
        /// <summary>
        /// Keyed by the enum's integer value, shared by every caller and never emptied.
        /// </summary>
        static Dictionary<int, string> m_specialTypeStringCache = new Dictionary<int, string>(10);
        
        /// <summary>
        /// ToString runs only once per value: the first call stores the name and later calls with
        /// that value return the same cached string instance.
        /// </summary>
        public static string ToCachedString(this ESpecialAttackType _specialType)
        {
            int hashCode = (int)_specialType;
            string result;
            if (m_specialTypeStringCache.ContainsKey(hashCode))
            {
                result = m_specialTypeStringCache[hashCode];
            }
            else
            {
                result = m_specialTypeStringCache[hashCode] = _specialType.ToString();
            }
            return result;
        }

        /// <summary>
        /// Yaw in degrees about the Y axis, with Top at 0 and angles growing clockwise in 45-degree
        /// steps. Right is 90, Down 180 and Left -90, and each diagonal lies halfway between its
        /// neighbours, so DownRight is 135.
        /// </summary>
        public static UnityEngine.Quaternion ConvertToRotation(this EDirection _direction)
        {
            UnityEngine.Quaternion dir = new UnityEngine.Quaternion();
            switch (_direction)
            {
                case EDirection.Top:
                    {
                        dir = UnityEngine.Quaternion.Euler(0, 0, 0);
                        break;
                    }
                case EDirection.Right:
                    {
                        dir = UnityEngine.Quaternion.Euler(0, 90, 0);
                        break;
                    }
                case EDirection.Down:
                    {
                        dir = UnityEngine.Quaternion.Euler(0, 180, 0);
                        break;
                    }
                case EDirection.Left:
                    {
                        dir = UnityEngine.Quaternion.Euler(0, -90, 0);
                        break;
                    }
                case EDirection.TopRight:
                    {
                        dir = UnityEngine.Quaternion.Euler(0, 45, 0);
                        break;
                    }
                case EDirection.TopLeft:
                    {
                        dir = UnityEngine.Quaternion.Euler(0, -45, 0);
                        break;
                    }
                case EDirection.DownRight:
                    {
                        dir = UnityEngine.Quaternion.Euler(0, 135, 0);
                        break;
                    }
                case EDirection.DownLeft:
                    {
                        dir = UnityEngine.Quaternion.Euler(0, -135, 0);
                        break;
                    }
                default:
                    {
                        throw new NotImplementedException("No direction found for {0}".ReplaceTag(_direction));
                    }
            }
            return dir;
        }

        /// <summary>
        /// Returns a new direction that faces left, orthogonal to the previous direction.\n
        /// e.g.: \n
        /// Top -> Left\n
        /// Right -> Top\n
        /// Down -> Right\n
        /// Left -> Down\n
        /// </summary>
        /// <param name="_direction"></param>
        /// <returns></returns>
        public static EDirection GetLeftVerticalDir(this EDirection _direction)
        {
            // Diagonals also turn a quarter to the left, so TopRight becomes TopLeft and DownLeft
            // becomes DownRight. Four calls in a row return the starting direction.
            switch (_direction)
            {
                case EDirection.Top:
                    return EDirection.Left;
                case EDirection.Right:
                    return EDirection.Top;
                case EDirection.Down:
                    return EDirection.Right;
                case EDirection.Left:
                    return EDirection.Down;
                case EDirection.TopRight:
                    return EDirection.TopLeft;
                case EDirection.TopLeft:
                    return EDirection.DownLeft;
                case EDirection.DownRight:
                    return EDirection.TopRight;
                case EDirection.DownLeft:
                    return EDirection.DownRight;
                default:
                    {
                        throw new NotImplementedException("No direction found for {0}".ReplaceTag(_direction));
                    }
            }
        }

        
        public static CFactionAssetDatabase GetAssetDataBase(this EFaction _faction)
        {
            // Looks the database up through the global assets provider singleton on every call;
            // nothing is cached here.
            return global::Game.CGlobalAssetsProvider.Instance.GetFactionDatabase(_faction);
        }
    }

    public static partial class EnumExtensions
    {
        /// <summary>
        /// Yields every defined value of the enum's type whose bits are all set in input, in the
        /// order Enum.GetValues returns them; ELockMode GUI | GRID yields GUI, then GRID. A defined
        /// value of 0 is always yielded, because HasFlag with 0 is true.
        /// </summary>
        public static IEnumerable<Enum> GetFlags(this Enum input)
        {
            foreach (Enum value in Enum.GetValues(input.GetType()))
                if (input.HasFlag(value))
                    yield return value;
        }
    }

}
