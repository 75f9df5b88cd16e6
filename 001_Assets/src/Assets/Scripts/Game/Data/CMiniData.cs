/*
 * Reads one mini modifier from an XML element. The modifier and target enum names are required,
 * and modification is optional and keeps its default when absent. value and descLocaId come
 * through GetInt with 0 as fallback.
 */
using System;
using Game.Arena;
using Dralavia.Xml;

namespace Game.Data
{
    public class CMiniData
    {
        public EMiniModifierType m_modifierType;
        public EMiniTargetType m_targetType;
        public EModificationFlags m_modification;
        public int m_value;
        public int m_descLocaId;

        public CMiniData(XmlElement _xml)
        {
            // Enum.Parse is case-sensitive and throws when the text names no member.
            m_modifierType = (EMiniModifierType) Enum.Parse(typeof(EMiniModifierType), _xml.GetAttribute("name"));
            m_targetType = (EMiniTargetType) Enum.Parse(typeof(EMiniTargetType), _xml.GetAttribute("target"));

            if (_xml.HasAttribute("modification"))
            {
                m_modification =
                    (EModificationFlags) Enum.Parse(typeof(EModificationFlags), _xml.GetAttribute("modification"));
            }

            m_value = _xml.GetInt("value", true, 0);
            m_descLocaId = _xml.GetInt("descLocaId", false, 0);
        }
    }
}
