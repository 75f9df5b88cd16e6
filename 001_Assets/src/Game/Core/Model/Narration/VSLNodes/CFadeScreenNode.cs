using Dralavia.VSL;
using UnityEngine;
using Dralavia.Utils;

/**
 * Node with fade in/out and duration inputs that triggers a VSL output when the fading is completed.
 */
[VSLNode("Fade Screen","Quest/")]
public class CFadeScreenNode: CVSLNode {
	
	[NodeInputContactField("FadeIn")]
	private CBoolContact m_InputFadeIn;
	[NodeInputContactField("Duration")]
	private CFloatContact m_InputDuration;
	
	[NodeOutputContactField("On Fade Done")]
	private CExecContact m_OnFadeDone;

	public override void OnCreation ()
	{
		base.OnCreation ();
		
		// Used as the duration when no other value is supplied.
		m_InputDuration.DefaultValue = 1.0f;
	}

	public override void Update()
	{
		base.Update();

        CDralaviaDebug.Log("CFadeScreenNode: " + ID + " In/Out: " + m_InputFadeIn.Value + " Fade Start.");
	}
	
	/// <summary>
	/// Fires On Fade Done. The start and done log lines share the node ID, so they can be paired.
	/// </summary>
	private void OnFadeDone(){
        CDralaviaDebug.Log("CFadeScreenNode: " + ID + " In/Out: " + m_InputFadeIn.Value + " Fade Done!");

		m_OnFadeDone.Execute();
	}
}
