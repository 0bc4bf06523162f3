using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.RepairCallBoxUsage;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlStrings;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V11
{
    /// <summary>
    /// XmlReader for a call part (CRef) of the V11 format: besides what all parts have, the call type,
    /// the RefId of the block interface info, the display name and two operands, the callee first and
    /// the instance second.
    /// </summary>
    internal class CallPartXmlReaderV11 : PartXmlReaderV11, IFlushDataV11
    {
        private readonly CallPartDataV11 m_CallPartData = new CallPartDataV11();
        private ReferenceXmlReaderV11 m_Callee;
        private ReferenceXmlReaderV11 m_Instance;

        public CallPartXmlReaderV11(IExchangeCallPartV11 callPartSerializer, IDependencyV11 dependency)
            : base(callPartSerializer, dependency)
        {
        }

        private IExchangeCallPartV11 CallPartSerializer => (IExchangeCallPartV11)PartSerializer;

        private bool ReadCallPartAttribute(string attributeName, string value)
        {
            switch (attributeName)
            {
                case XmlStringsV11.Attributes.CallType:
                    {
                        bool success = System.Enum.TryParse(value, out CallBoxUsage usage);
                        if (success)
                        {
                            m_CallPartData.CallBoxUsage = usage;
                        }
                        return success;
                    }
                case XmlStringsV11.Attributes.RefId:
                    {
                        bool success = int.TryParse(value, out int refId);
                        if (success)
                        {
                            m_CallPartData.BlockInterfaceInfoIdentRefId = refId;
                        }
                        return success;
                    }
                case XmlStringsV11.Attributes.DisplayName:
                    m_CallPartData.DisplayName = value;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The first ORef is the callee and the second the instance; a third is logged as an error.
        /// </summary>
        private bool ReadCallPartChild(string nodeName)
        {
            if (nodeName != XmlStringsV11.Nodes.ORef)
            {
                return false;
            }
            ReferenceXmlReaderV11 reader = null;
            if (m_Callee == null)
            {
                reader = m_Callee = new ReferenceXmlReaderV11(CallPartSerializer.AddCalleeReference(), Dependency);
            }
            else if (m_Instance == null)
            {
                reader = m_Instance = new ReferenceXmlReaderV11(CallPartSerializer.AddInstanceReference(), Dependency);
            }
            if (reader == null)
            {
                LogPartError(ErrorKind.UnhandledVariable, XmlStringsV11.Nodes.ORef, null);
                SkipElement();
                return false;
            }
            return reader.Read();
        }

        /// <summary>
        /// Reads a CRef element. An unexpected attribute or a failed operand fails the read.
        /// </summary>
        public override bool Read()
        {
            bool childrenOk = true;
            bool success = ReadElement(XmlStringsV11.Nodes.CRef, ReadCallPartAttribute, nodeName =>
            {
                if (nodeName != XmlStringsV11.Nodes.ORef)
                {
                    return false;
                }
                childrenOk &= ReadCallPartChild(nodeName);
                return true;
            });
            return success && childrenOk;
        }

        /// <summary>
        /// A call part has no gate. The operands are flushed before the call part data and the
        /// common part data.
        /// </summary>
        protected override bool Flush()
        {
            bool result = true;
            PartData.CheckConsistency(false);
            m_CallPartData.CheckConsistency();
            if (m_Callee != null)
            {
                result &= ((IFlushDataV11)m_Callee).Flush();
            }
            if (m_Instance != null)
            {
                result &= ((IFlushDataV11)m_Instance).Flush();
            }
            result &= m_CallPartData.CopyTo(CallPartSerializer);
            result &= PartData.CopyTo(PartSerializer);
            return result;
        }
    }
}
