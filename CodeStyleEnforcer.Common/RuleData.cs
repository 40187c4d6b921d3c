/*
 * Serializable rule settings: RuleData holds the code type a rule targets, written as a CodeType
 * XML attribute, and ImplementationRuleData adds the allowed interface implementation style.
 */
using System.Xml;
using System.Xml.Serialization;

namespace Jalmera.Galritix.CodeStyleEnforcer.Common
{
    public class RuleData
    {
        private CodeTypes m_CodeType;

        public RuleData()
        {
        }

        public RuleData(CodeTypes codeType)
        {
            m_CodeType = codeType;
        }

        [XmlAttribute("CodeType")]
        public CodeTypes CodeType
        {
            get
            {
                return m_CodeType;
            }
            set
            {
                m_CodeType = value;
            }
        }
    }

    public class ImplementationRuleData : RuleData
    {
        private InterfaceImplementation m_InterfaceImplementaion;

        public ImplementationRuleData()
        {
            // Under the default Any, ImplementationRule reports nothing until a style is
            // configured.
            m_InterfaceImplementaion = InterfaceImplementation.Any;
        }

        /// <summary>
        /// The XML element name differs from the property name.
        /// </summary>
        [XmlElement("AllowedInterfaceImplementation")]
        public InterfaceImplementation InterfaceImplementation
        {
            get
            {
                return m_InterfaceImplementaion;
            }
            set
            {
                m_InterfaceImplementaion = value;
            }
        }
    }
}
