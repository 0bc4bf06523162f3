/*
 * Adapts an instruction part written through the V14 exchange interface onto a V12 instruction
 * part. It shares the base's buffered part data and its connection and template-variable flushing.
 * Its own buffer adds the instruction ident, EN/ENO display, name and instance reference. Only the
 * instance reference reaches the V12 side before UpdateAndFlushData, which writes the common
 * fields first and the instruction fields last. It also replaces the base's gate-based cardinality
 * lookup with one driven by the instruction's library parameters.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.To.V12.Impl
{
    /// <summary>
    /// Because IUpdateAndFlushData is listed again, the explicit flush below is the one reached
    /// through the interface. The base flush, including its gate write, is not run for this part.
    /// </summary>
    class InstructionPartToV12 : PartToV12, IExchangeInstructionPartV14, IUpdateAndFlushData
    {
        private IExchangeInstructionPartV12 m_ExchangeInstructionPart;
        private InstructionPartDataV14      m_InstructionPartData = new InstructionPartDataV14();

        public InstructionPartToV12(IExchangeInstructionPartV12 exchangeInstructionPart, IDependencyV12 dependency) :
            base(exchangeInstructionPart, dependency)
        {
            if (exchangeInstructionPart == null)
            {
                throw new ArgumentNullException(nameof(exchangeInstructionPart));
            }

            m_ExchangeInstructionPart = exchangeInstructionPart;
        }

        /// <summary>
        /// Fetches the instruction ident from the ident manager and takes the first library
        /// parameter with a non-blank TemplateReferenceCardinality as the cardinality name. That
        /// name is then looked up among the stored template cardinalities, but the returned name is
        /// always "Card", whatever name the lookup used. For example, a library parameter naming
        /// "N" plus a stored cardinality ("N", 4) gives cardValue 4, cardName "Card" and true.
        /// Without a stored "N", the value is 0 and the result false.
        /// </summary>
        protected override bool GetV11CardNameAndValue(out string cardName, out int cardValue)
        {
            bool result = true;

            cardName = "Card";
            cardValue = -1;

            // An unset ref id falls back to 0, which is passed to the ident manager like any other
            // id.
            int instructionIdentRefId = m_InstructionPartData.InstructionIdentRefId ?? 0;
            // The cast throws if the ident manager returns an object that is not an IInstruction;
            // a null result stays null and is handled below.
            IInstruction instructionIdent =
                (IInstruction)Dependency.IdentManager.Get(instructionIdentRefId);
            // When the ident is missing, the error is logged with the part UId and the ref id
            // used, and the outputs stay at "Card" and -1.
            if (instructionIdent == null)
            {
                result = false;
                Dependency.ErrorFeedback.LogPartError(ErrorKind.InstructionIdentRefIdNotFound,
                                                      ErrorFeedbackExtension.GetNewExtendedErrorInfo(
                                                          partUId: PartData.UId,
                                                          refId: instructionIdentRefId,
                                                          xMLAttribute:
                                                          nameof(m_InstructionPartData.InstructionIdentRefId)));
            }
            else
            {
                // "Card" is the default used for the lookup when no library parameter names a
                // cardinality; it is matched case-sensitively against the stored template
                // cardinalities.
                cardName = "Card";
                // Library parameters are scanned in order, and only the first non-blank
                // cardinality name counts.
                foreach (ILibraryParameterInfo libParamInfo in instructionIdent.LibraryParameterInfo)
                {
                    if (!string.IsNullOrWhiteSpace(libParamInfo.TemplateReferenceCardinality))
                    {
                        cardName = libParamInfo.TemplateReferenceCardinality;
                        break;
                    }
                }

                // A lookup miss sets cardValue to 0 and turns the overall result false.
                result &= GetTemplateCardinalityValue(cardName, out cardValue);
                cardName = "Card";
            }

            return result;
        }

        public IExchangeReferenceV14 AddInstanceReference()
        {
            // The V12 instance reference is created immediately. A second call replaces the stored
            // wrapper, so only the latest one gets its data flushed.
            m_InstructionPartData.InstanceReference = new ReferenceToV12(m_ExchangeInstructionPart.AddInstanceReference(), Dependency);

            return m_InstructionPartData.InstanceReference;
        }

        public bool AddInstructionIdentRefId(int refId)
        {
            bool result = true;

            m_InstructionPartData.InstructionIdentRefId = refId;

            return result;
        }

        public bool AddEn(bool isEnPinDisplayed)
        {
            bool result = true;

            m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;

            return result;
        }

        public bool AddEno(bool isEnoPinDisplayed)
        {
            bool result = true;

            m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;

            return result;
        }

        public bool AddName(string displayString)
        {
            bool result = true;

            m_InstructionPartData.Name = displayString;

            return result;
        }

        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool result = true;

            // The part buffer is checked with false, as for call parts, and the instruction buffer
            // is checked too, all before any write.
            PartData.CheckConsistency(false);
            m_InstructionPartData.CheckConsistency();

            if (PartData.CommentId != null)
            {
                result &= m_ExchangeInstructionPart.AddCommentId((int)PartData.CommentId);
            }

            if (!string.IsNullOrEmpty(PartData.CommentString))
            {
                result &= m_ExchangeInstructionPart.AddCommentString(PartData.CommentString);
            }

            if (PartData.Layer != null)
            {
                result &= m_ExchangeInstructionPart.AddLayer((Siemens.Welrator.PlcLanguages.FLGraphicEditor.ElementLayer)PartData.Layer);
            }

            if (PartData.DisableENO != null)
            {
                result &= m_ExchangeInstructionPart.AddDisableENO((bool)PartData.DisableENO);
            }

            if (PartData.Equation != null)
            {
                result &= m_ExchangeInstructionPart.AddEquation(PartData.Equation.Valid, PartData.Equation.Equation);
            }

            // Connections and template variables go out through the shared base helpers, so
            // routing of parameter connections and the template-variable order are the same as for
            // other parts.
            result &= UpdateAndFlushConnections();

            result &= UpdateAndFlushTemplateVariables();

            if (PartData.UId != null)
            {
                result &= m_ExchangeInstructionPart.AddUId((int)PartData.UId);
            }

            if (PartData.ViewInfo != null)
            {
                ViewInfoDataV14 viewInfoDataPart14 = PartData.ViewInfo;
                result &= m_ExchangeInstructionPart.AddViewInfo(viewInfoDataPart14.Start, viewInfoDataPart14.Heigth,
                                                                viewInfoDataPart14.Width, viewInfoDataPart14.XPos,
                                                                viewInfoDataPart14.YPos);
            }

            // The instance reference and the instruction fields come after the common fields and
            // view info. Unset nullable values and an empty or null name are skipped.
            if (m_InstructionPartData.InstanceReference != null)
            {
                result &= ((IUpdateAndFlushData)m_InstructionPartData.InstanceReference).UpdateAndFlushData();
            }

            if (m_InstructionPartData.InstructionIdentRefId != null)
            {
                result &= m_ExchangeInstructionPart.AddInstructionIdentRefId(
                    (int)m_InstructionPartData.InstructionIdentRefId);
            }

            if (m_InstructionPartData.IsEnPinDisplayed != null)
            {
                result &= m_ExchangeInstructionPart.AddEn((bool)m_InstructionPartData.IsEnPinDisplayed);
            }

            if (m_InstructionPartData.IsEnoPinDisplayed != null)
            {
                result &= m_ExchangeInstructionPart.AddEno((bool)m_InstructionPartData.IsEnoPinDisplayed);
            }

            if (!string.IsNullOrEmpty(m_InstructionPartData.Name))
            {
                result &= m_ExchangeInstructionPart.AddName(m_InstructionPartData.Name);
            }

            return result;
        }
    }
}
