/*
 * Holds the current and initial value of a typed VSL variable and writes both out. The current
 * value goes to the savegame store under the key "v", and the initial value goes to the graph XML
 * as an invariant-culture string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Dralavia.Xml;

namespace Dralavia.VSL
{
    /// <summary>
    /// A named variable of type T in a VSL graph; Get-Set nodes read and write its Value.
    /// </summary>
    public abstract class CGenericVariableNode<T> : CVariableNode
    {
        protected T m_Value;
        protected T m_InitialValue;

        public T Value
        {
            get { return m_Value; }
            set
            {
                // The container is marked dirty only for variables that go to the savegame, and
                // only when the value really changes according to the default equality comparer of
                // T.
                if (SerializeToSaveGame && !EqualityComparer<T>.Default.Equals(m_Value, value))
                {
                    ParentContainer.SetDirty();
                }
                m_Value = value;
            }
        }

        public override Type VariableType
        {
            get { return typeof(T); }
        }

        public override bool HasSavegameSerialization
        {
            get { return SerializeToSaveGame; }
        }

        public override void SerializeToSavegame(IVSLSerializable serialized)
        {
            base.SerializeToSavegame(serialized);

            object value = m_Value;
            // bool, int and float use their typed setters; any other T is passed through "as
            // string", which gives null for a value that is not a string.
            if (value is bool) serialized.Set("v", (bool)value);
            else if (value is int) serialized.Set("v", (int)value);
            else if (value is float) serialized.Set("v", (float)value);
            else serialized.Set("v", value as string);
        }

        public override void Serialize(XmlNode myNode, Dictionary<CNodeContact, XmlElement> serializedContacts)
        {
            base.Serialize(myNode, serializedContacts);

            XmlHelper.AddAttribute(myNode, "initialValue", Convert.ToString(m_InitialValue, CultureInfo.InvariantCulture));
        }
    }
}
