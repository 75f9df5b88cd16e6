/*
 * Marks its object to survive scene loads by calling DontDestroyOnLoad on itself in Awake.
 */
using UnityEngine;
using System.Reflection;

[Obfuscation(Exclude = true)]
[AddComponentMenu("DRALAVIACore/CDontDestroyOnLoad")]
[Obfuscation(Exclude = true)]
public class CDontDestroyOnLoad : MonoBehaviour
{
	public void Awake()
	{
		DontDestroyOnLoad(this);
	}
}
