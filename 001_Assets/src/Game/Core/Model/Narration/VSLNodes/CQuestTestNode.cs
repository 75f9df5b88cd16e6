using Dralavia.VSL;
using UnityEngine;

/**
 * This is a minimal sample for your own node implementations.
 */
[VSLNode("Test Node","Test/")]
public class CQuestTestNode : CVSLNode {
    public override void Update()
    {
        base.Update();
        // Logged as an error so each trigger stands out in the log.
        CDralaviaDebug.LogError("Triggered Test Node "+ID);
    }
}
