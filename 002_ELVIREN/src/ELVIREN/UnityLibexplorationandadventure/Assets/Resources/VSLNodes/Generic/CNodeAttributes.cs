/*
 * Attributes that declare nodes and their contacts for the graph. Class-level contact attributes
 * give each input or output a name and a contact type. The field-level variants attach a contact
 * name and direction to a field. VSLNodeAttribute gives a node its display name, editor menu path
 * and flags. The input and output subclasses only fix the direction, so a declaration reads as a
 * name plus a type.
 */
using UnityEngine;
using System;
using System.Reflection;

namespace Dralavia.VSL
{
    /// <summary>
    /// AllowMultiple lets one class carry many contact declarations, and Inherited lets subclasses
    /// keep them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class NodeContactAttribute : Attribute
    {
        /// <summary>
        /// No constructor sets this field. It stays null unless assigned after the attribute is
        /// created.
        /// </summary>
        private FieldInfo m_FieldInfo;
        public FieldInfo FieldInfo
        {
            get
            {
                return m_FieldInfo;
            }
            set
            {
                m_FieldInfo = value;
            }
        }
        private CNodeContact.ContactTypeEnum m_ContactType;
        /// <summary>
        /// This property holds the contact direction, input or output, despite its name.
        /// </summary>
        public CNodeContact.ContactTypeEnum NodeType
        {
            get
            {
                return m_ContactType;
            }
            set
            {
                m_ContactType = value;
            }
        }
        private string m_ContactName;
        public string ContactName
        {
            get
            {
                return m_ContactName;
            }
            set
            {
                m_ContactName = value;
            }
        }
        private Type m_Type;
        public Type Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }

        public NodeContactAttribute(string name, CNodeContact.ContactTypeEnum contactType, Type type)
        {
            m_ContactName = name;
            m_ContactType = contactType;
            m_Type = type;
        }

    }

    /// <summary>
    /// Limited to one per field. A null contact type is passed, so Type stays null unless it is set
    /// later.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class NodeContactFieldAttribute : NodeContactAttribute
    {
        public NodeContactFieldAttribute(string name, CNodeContact.ContactTypeEnum contactType)
            : base(name, contactType, null)
        { }
    }

    public class NodeInputContactFieldAttribute : NodeContactFieldAttribute
    {
        public NodeInputContactFieldAttribute(string name) : base(name, CNodeContact.ContactTypeEnum.Input) { }
    }
    public class NodeOutputContactFieldAttribute : NodeContactFieldAttribute
    {
        public NodeOutputContactFieldAttribute(string name) : base(name, CNodeContact.ContactTypeEnum.Output) { }
    }

    /// <summary>
    /// Inherited is false, so a subclass of a node class does not pick up that class's node
    /// declaration through inherited attribute lookup.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class VSLNodeAttribute : NodeFactoryAttribute
    {
        private string m_NodeName;
        public string NodeName
        {
            get
            {
                return m_NodeName;
            }
            set
            {
                m_NodeName = value;
            }
        }
        private string m_EditorPath;
        public string EditorPath
        {
            get
            {
                return m_EditorPath;
            }
            set
            {
                m_EditorPath = value;
            }
        }
        private bool m_IsTriggerNode;
        public bool IsTriggerNode
        {
            get
            {
                return m_IsTriggerNode;
            }
            set
            {
                m_IsTriggerNode = value;
            }
        }
        /// <summary>
        /// Defaults to true. Both function marker nodes set it to false.
        /// </summary>
        private bool m_CreateOutputExecutionNode = true;
        public bool CreateOutputExecutionNode
        {
            get
            {
                return m_CreateOutputExecutionNode;
            }
            set
            {
                m_CreateOutputExecutionNode = value;
            }
        }
        /// <summary>
        /// Category is an alias for EditorPath, and both properties read and write the same field.
        /// </summary>
        public string Category { get { return m_EditorPath; } set { m_EditorPath = value; } }
        public string Description { get; set; }
        /// <summary>
        /// The name goes both to the base factory attribute and to NodeName.
        /// </summary>
        public VSLNodeAttribute(string name, string editorPath)
            : base(name)
        {
            m_NodeName = name;
            m_EditorPath = editorPath;
        }
        /// <summary>
        /// A node declared with this constructor gets an empty editor path.
        /// </summary>
        public VSLNodeAttribute(string name) : this(name, string.Empty) { }

    }

    public class NodeInputContactAttribute : NodeContactAttribute
    {
        public NodeInputContactAttribute(string name, Type type) : base(name, CNodeContact.ContactTypeEnum.Input, type) { }
    }
    public class NodeOutputContactAttribute : NodeContactAttribute
    {
        public NodeOutputContactAttribute(string name, Type type) : base(name, CNodeContact.ContactTypeEnum.Output, type) { }
        /// <summary>
        /// Chains to the two-argument constructor and then sets the description.
        /// </summary>
        public NodeOutputContactAttribute(string name, string description, Type type) : this(name, type) { Description = description; }
        public string Description { get; set; }
    }
}
