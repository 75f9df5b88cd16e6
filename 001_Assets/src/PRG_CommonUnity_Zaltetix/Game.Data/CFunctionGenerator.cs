/*
 * An empty MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

namespace Game
{
    public class CFunctionGenerator : MonoBehaviour
    {
    }
}
