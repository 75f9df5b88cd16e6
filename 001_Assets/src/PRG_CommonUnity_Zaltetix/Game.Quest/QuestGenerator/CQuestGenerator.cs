/*
 * An empty MonoBehaviour component declaring no fields or methods.
 */
using UnityEngine;

namespace Game
{
    public class CQuestGenerator : MonoBehaviour
    {
    }
}
