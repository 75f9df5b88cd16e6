/*
 * Shows a floating damage or heal readout. Set colours and signs the health change, and shows the
 * armor group with its number only when some damage was blocked.
 */
using UnityEngine;
using Game;
public class CDamageIndicator : MonoBehaviour
{
    public TextMesh m_damageVal;

    public GameObject m_armorGroup;

    public TextMesh m_blockedVal;

    public GameObject m_healParticle;

    public void Set(int _actualHealthDiff, int _blockedDamage)
    {
        bool isHeal = _actualHealthDiff > 0;
        m_damageVal.color = isHeal ? Color.green : Color.red;
        // The sign comes from isHeal and the number from Mathf.Abs, so a change of 0 takes the red
        // "-" branch.
        m_damageVal.text = "{0}{1}".ReplaceTags(isHeal ? "+" : "-", Mathf.Abs(_actualHealthDiff));
        m_armorGroup.SetActive(_blockedDamage > 0);
        if (_blockedDamage > 0)
        {
            m_blockedVal.text = _blockedDamage.ToString();
        }
    }
}
