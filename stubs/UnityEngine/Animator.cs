// Stand-in for UnityEngine.Animator (Unity engine): keeps parameters and the current state (no controller data is shipped,
// so the parameters are the ones set so far and a state lasts one second); animates nothing. Without a controller, a trigger
// or bool set starts a transition into a state that stands for whatever state it leads to: any name matches it.
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<int, AnimatorControllerParameter> m_Params = new Dictionary<int, AnimatorControllerParameter>();
		int m_StateHash;
		float m_StateStart, m_StateOffset;
		bool m_AnyState;
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorControllerParameter[] parameters => m_Params.Values.ToArray();

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}
		AnimatorControllerParameter Param(int id, string name, AnimatorControllerParameterType type)
		{
			if (!m_Params.TryGetValue(id, out AnimatorControllerParameter p))
				m_Params[id] = p = new AnimatorControllerParameter { name = name ?? id.ToString(), type = type };
			return p;
		}
		AnimatorControllerParameter Find(int id) => m_Params.TryGetValue(id, out AnimatorControllerParameter p) ? p : null;
		public void SetTrigger(string name) { Param(StringToHash(name), name, AnimatorControllerParameterType.Trigger).defaultBool = true; Transit(); }
		public void ResetTrigger(string name) { Param(StringToHash(name), name, AnimatorControllerParameterType.Trigger).defaultBool = false; }
		public void SetBool(string name, bool v) { Param(StringToHash(name), name, AnimatorControllerParameterType.Bool).defaultBool = v; Transit(); }
		void Transit()
		{
			if (runtimeAnimatorController != null) return;
			m_AnyState = true;
			m_StateStart = Time.time;
			m_StateOffset = 0f;
		}
		public bool GetBool(string name) => Find(StringToHash(name))?.defaultBool ?? false;
		public void SetFloat(int id, float v, float dampTime, float deltaTime)
		{
			AnimatorControllerParameter p = Param(id, null, AnimatorControllerParameterType.Float);
			p.defaultFloat = dampTime > 0f ? p.defaultFloat + (v - p.defaultFloat) * (1f - Mathf.Exp(-deltaTime / dampTime)) : v;
		}
		public void SetInteger(string name, int v) { Param(StringToHash(name), name, AnimatorControllerParameterType.Int).defaultInt = v; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			m_StateHash = stateNameHash;
			m_AnyState = false;
			m_StateStart = Time.time;
			m_StateOffset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}
		/// <summary>
		/// The layer index is ignored and every layer reports the one state kept here, while Unity
		/// keeps a state per layer; normalized time grows by speed per second from the Play offset,
		/// so speed 2 gives 1.0 after half a second.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
			=> new AnimatorStateInfo(m_StateHash, m_StateOffset + (Time.time - m_StateStart) * speed, 1f, speed, m_AnyState);
	}
}
