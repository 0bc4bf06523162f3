/*
 * Mutable selector description behind ISelector: a type, a name, a value, a build-in type and an
 * optional nested sub-selector, all with plain get/set properties. Sub-selectors let selectors
 * form a chain; nothing here checks that the chain ends or that the fields agree with each other.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using SelectorTypeEnum = Siemens.Welrator.Safety.Interface.KnowHow.SelectorTypeEnum;
    using SelectorNameEnum = Siemens.Welrator.Safety.Interface.KnowHow.SelectorNameEnum;
    using SelectorBuildInTypeEnum = Siemens.Welrator.Safety.Interface.KnowHow.SelectorBuildInTypeEnum;

    public class Selector : ISelector {
        /// <summary>
        /// Defaults are an empty value, type Name, name Undefined and NotABuildInType, so a new
        /// selector reads as an unspecified name selector until a caller sets its fields.
        /// </summary>
        private string m_SelectorValue = string.Empty;
        private SelectorTypeEnum m_SelectorType = SelectorTypeEnum.Name;
        private SelectorNameEnum m_SelectorName = SelectorNameEnum.Undefined;
        private SelectorBuildInTypeEnum m_BuildInType = SelectorBuildInTypeEnum.NotABuildInType;
        /// <summary>
        /// Null means no nested selector, so code walking the chain stops at null.
        /// </summary>
        private ISelector m_SubSelector = null;

        public SelectorTypeEnum SelectorType {
            get {
                return m_SelectorType;
            }
            set {
                m_SelectorType = value;
            }
        }

        public SelectorNameEnum SelectorName {
            get {
                return m_SelectorName;
            }
            set {
                m_SelectorName = value;
            }
        }
        
        public string SelectorValue {
            get {
                return m_SelectorValue;
            }
            set {
                m_SelectorValue = value;
            }
        }

        public SelectorBuildInTypeEnum SelectorBuildInType {
            get {
                return m_BuildInType;
            }
            set {
                m_BuildInType = value;
            }
        }

        public ISelector SubSelector {
            get {
                return m_SubSelector;
            }
            set {
                m_SubSelector = value;
            }
        }
    }
}

#pragma warning restore 1591
