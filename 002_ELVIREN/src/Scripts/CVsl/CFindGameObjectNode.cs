/*
 * A VSL node that on each Update looks up a GameObject by name and outputs it along with a found
 * flag. Without a parent input it searches the scene with GameObject.Find. With a parent it walks
 * a slash-separated path one name at a time through CUnityUtils.FindGameObject.
 */
namespace Dralavia.VSL
{
	using UnityEngine;


	/// <summary>
	/// Finds a GameObject by name, optionally below a parent, and passes it to the output contact GameObject.
	/// </summary>
	[VSLNode("Find GameObject", "Quest/")]
	public class CFindGameObjectNode : CVSLNode
	{
		#pragma warning disable 649
		[NodeInputContactField("Parent")]
		private CGameObjectContact m_InputRootGameObject;

		[NodeInputContactField("Name")]
		private CStringContact m_InputGameObjectName;

		[NodeOutputContactField("Found")]
		private CBoolContact m_OutputFound;

		[NodeOutputContactField("GameObject")]
		private CGameObjectContact m_OutputGameObject;
		#pragma warning restore 649


		/// <summary>
		/// Update this instance.
		/// </summary>
		public override void Update()
		{
			base.Update();
			
			// Logs when a parent link exists but gives null. The search then falls back to a
			// scene-wide find.
			if (m_InputRootGameObject.Connections.Count > 0 && m_InputRootGameObject.Value == null)
			{
				CDralaviaDebug.LogError("Quest: " + this.GetType().Name + " " + ID + ": A Parent GameObject was connected, but it was null!");
			}

			GameObject gameObject = null;

			string gameObjectName = m_InputGameObjectName.Value;
			GameObject rootGameObject = m_InputRootGameObject.Value;

			if (rootGameObject == null)
			{
				gameObject = GameObject.Find(gameObjectName);
			}
			else
			{
				gameObject = FindGameObjectByPath(rootGameObject, gameObjectName);				
			}

			if (gameObject == null)
			{
				CDralaviaDebug.LogError("Quest: " + this.GetType().Name + " " + ID + ": A GameObject with that name was not found: " + gameObjectName);
			}

			// Set outputs.
			m_OutputGameObject.Value = gameObject;
			// The outputs are written every Update, even when nothing is found, so later nodes see
			// null and false.
			m_OutputFound.Value = gameObject != null;
		}
		
		private GameObject FindGameObjectByPath(GameObject _parent, string _path)
		{
			GameObject parent = _parent;		
			
			// Empty or whitespace-only segments are skipped. So "A//B " is looked up as A, then B
			// below A.
			string[] objTokens = _path.Split('/');
			foreach (string token in objTokens)
			{
				string trimmed = token.Trim();
				if (string.IsNullOrEmpty(trimmed) == false)
				{
					parent = CUnityUtils.FindGameObject(parent, trimmed);
					if (parent == null)
					{
						// A missing segment stops the walk and returns null.
						break;
					}
				}
			}
			
			return parent;
		}		
	}
}
