/*
 * Mutable holder of a related gate's type and name behind IRelatedGate; neither setter checks its
 * value.
 */
namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using RelatedGateTypeEnum = Siemens.Welrator.Safety.Interface.KnowHow.RelatedGateTypeEnum;

    public class RelatedGate : IRelatedGate
    {
        /// <summary>
        /// Defaults are Input and an empty name, so a new instance returns no null name unless a
        /// caller assigns null.
        /// </summary>
        private RelatedGateTypeEnum m_Type = RelatedGateTypeEnum.Input;

        private string m_GateName = string.Empty;

        public RelatedGateTypeEnum RelatedGateType {
            get {
                return m_Type;
            }
            set {
                m_Type = value;
            }
        }

        public string RelatedGateName {
            get {
                return m_GateName;
            }
            set {
                m_GateName = value;
            }
        }
    }
}

#pragma warning restore 1591
