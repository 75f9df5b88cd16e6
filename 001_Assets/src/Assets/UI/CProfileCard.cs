/*
 * Fills a creature profile card for the player's current faction. Health, move range and damage
 * come from the static creature config. The special and passive slots unlock by the player's level
 * for that creature: special from level 2, passive from level 3. The stars show one per level
 * reached.
 */
using Game;
using Game.Arena;
using Game.Data;
using UnityEngine;
using UnityEngine.UI;

public class CProfileCard : MonoBehaviour
{
    public CThemedImage m_image;
    public GameObject m_specialLocked;
    public GameObject m_specialUnlocked;
    public TextAssignerDRALAVIA m_specialTxt;
    public GameObject m_passiveLocked;
    public GameObject m_passiveUnlocked;
    public TextAssignerDRALAVIA m_passiveTxt;
    public TextAssignerDRALAVIA m_hpVal;
    public TextAssignerDRALAVIA m_moveVal;
    public TextAssignerDRALAVIA m_attackVal;
    public GameObject m_armorCheck;
    public Image[] m_stars;

    public void InitializeFromCreature(CTypes.EUnitType _type)
    {
        CTypes.EFaction faction = CZaltetixPlayerDataManager.Instance.PlayerFaction;
        m_image.Faction = faction;

        CCreatureData creature = CStaticDataManager.Instance.GetCreatureConfig(_type, faction);
        m_hpVal.Text = creature.m_health.ToString();
        m_moveVal.Text = creature.m_moveRange.ToString();
        m_attackVal.Text = creature.m_damage.ToString();
        // Armor is shown only as a check mark, not a number, and any positive value turns it on.
        m_armorCheck.SetActive(creature.m_armor > 0);

        CPassiveData passive = CStaticDataManager.Instance.GetPassiveConfig(creature.m_passiveType);
        CSpecialAttackData special = CStaticDataManager.Instance.GetSpecialAttackData(_type, faction);

        int level = CZaltetixPlayerDataManager.Instance.GetCreatureLevel(_type);
        // At level 1 both slots stay locked, level 2 unlocks the special only, and level 3 or
        // above unlocks both.
        bool specialUnlocked = level >= 2;
        bool passiveUnlocked = level >= 3;

        m_specialUnlocked.SetActive(specialUnlocked);
        m_passiveUnlocked.SetActive(passiveUnlocked);
        m_specialLocked.SetActive(!specialUnlocked);
        m_passiveLocked.SetActive(!passiveUnlocked);

        // activeSelf reads back the flag set just above, so a description id is assigned only to a
        // slot that is shown.
        if (m_specialUnlocked.activeSelf)
        {
            m_specialTxt.LocaId = special.m_descLocaId;
        }

        if (m_passiveUnlocked.activeSelf)
        {
            // Index 0 is used at exactly level 3 and index 1 at every higher level, so above level
            // 3 the config needs at least two description ids.
            m_passiveTxt.LocaId = passive.m_descLocaIds[level == 3 ? 0 : 1];
        }

        for (int i = 0; i < m_stars.Length; i++)
        {
            // Star i shows when i + 1 <= level; for example, level 2 on a five-star card shows
            // stars 0 and 1 only.
            m_stars[i].gameObject.SetActive(i + 1 <= level);
        }
    }
}
