/*
 * Maps the V11 instruction-part exchange interface onto a V12 instruction part. Scalar values from
 * the Add methods are buffered in an InstructionPartDataV11 and in the inherited part data, while
 * the instance reference is created on the V12 part at once and wrapped. UpdateAndFlushData later
 * writes the common part values, then the instance reference and the instruction values. The class
 * also resolves template names to template kinds by looking up the instruction's template
 * parameters through the ident manager.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V11;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11.Dependency;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Utilities.Helper;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V11
{
    internal class InstructionPartFromV11 : PartFromV11, IExchangeInstructionPartV11, IUpdateAndFlushData
    {
        #region members

        private IExchangeInstructionPartV12 m_ExchangeInstructionPart;
        /// <summary>
        /// Buffer for instruction values; the id and pin flags stay null until set, and null values
        /// are skipped on flush.
        /// </summary>
        private InstructionPartDataV11 m_InstructionPartData = new InstructionPartDataV11();

        #endregion

        #region construction

        public InstructionPartFromV11(IExchangeInstructionPartV12 exchangeInstructionPart, IDependency dependency)
            : base(exchangeInstructionPart, dependency)
        {
            if (exchangeInstructionPart == null) { throw new ArgumentNullException("exchangeInstructionPart"); }

            m_ExchangeInstructionPart = exchangeInstructionPart;
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Resolves a template name in three steps. An exact, case-sensitive match against a
        /// parameter of the instruction with the buffered ident ref id returns that parameter's
        /// type. Otherwise the name card in any casing gives Card, and any other name gives Type.
        /// Example: with no matching parameter, Card yields Card and N yields Type.
        /// </summary>
        protected override TemplateType GetTemplateTypeForNameV11(string templateName)
        {
            // Uses id 0 if AddInstructionIdentRefId has not been called yet, so the result depends
            // on the id being set before names are resolved; the cast throws if the ident found is
            // not an IInstruction.
            var instr = (IInstruction)Dependency.IdentManager.Get(m_InstructionPartData.InstructionIdentRefId.GetValueOrDefault());
            if (instr != null)
            {
                foreach (TemplateParameter parameter in instr.TemplateParameterInfo)
                {
                    if (String.Compare(parameter.Name, templateName, StringComparison.InvariantCulture) == 0)
                    {
                        return parameter.Type;
                    }
                }
            }
            // Unlike the parameter match, this fallback ignores case.
            if (String.Compare(templateName, "card", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                return TemplateType.Card;
            }
            return TemplateType.Type;
        }

        #endregion

        #region IExchangeInstructionPart Members

        /// <summary>
        /// Creates the V12 instance reference immediately and keeps the wrapper, so the flush can
        /// push what the caller fills in.
        /// </summary>
        public IExchangeReferenceV11 AddInstanceReference()
        {
            var reference = new ReferenceFromV11(m_ExchangeInstructionPart.AddInstanceReference(), Dependency);
            m_InstructionPartData.InstanceReference = reference;
            return reference;
        }

        public bool AddInstructionIdentRefId(int refId)
        {
            bool success = true;
            m_InstructionPartData.InstructionIdentRefId = refId;
            return success;
        }

        /// <summary>
        /// Stored as a nullable value, so false is still written on flush; the pin flag stays
        /// unwritten only if AddEn is never called.
        /// </summary>
        public bool AddEn(bool isEnPinDisplayed)
        {
            bool success = true;
            m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;
            return success;
        }

        public bool AddEno(bool isEnoPinDisplayed)
        {
            bool success = true;
            m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;
            return success;
        }

        public bool AddName(string displayString)
        {
            bool success = true;
            m_InstructionPartData.Name = displayString;
            return success;
        }

        #endregion

        #region IUpdateAndFlushData Members

        /// <summary>
        /// Must follow all Add calls. Every write is combined with a non-short-circuit AND, so
        /// later writes still run after a failure and the result is false if any write returned
        /// false.
        /// </summary>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool success = true;
            // Both buffers are checked before anything is written.
            m_InstructionPartData.CheckConsistency();

            // IExchangePart
            PartData.CheckConsistency(false);
            success &= UpdateAndFlushDisabledENOFlag();
            // Each optional common value is skipped when null; the comment string is also skipped
            // when empty.
            if (PartData.CommentId != null)
            {
                success &= m_ExchangeInstructionPart.AddCommentId((int)PartData.CommentId);
            }
            if (!String.IsNullOrEmpty(PartData.CommentString))
            {
                success &= m_ExchangeInstructionPart.AddCommentString(PartData.CommentString);
            }
            if (PartData.Equation != null)
            {
                success &= m_ExchangeInstructionPart.AddEquation(PartData.Equation.Valid, PartData.Equation.Equation);
            }
            success &= UpdateAndFlushConnections();
            if (PartData.TemplateOperation != null)
            {
                foreach (var op in PartData.TemplateOperation)
                {
                    success &= m_ExchangeInstructionPart.AddTemplateOperation(op.PinName, op.Name);
                }
            }
            success &= UpdateAndFlushTemplateCardAndType();
            if (PartData.UId != null)
            {
                success &= m_ExchangeInstructionPart.AddUId((int)PartData.UId);
            }
            if (PartData.Layer != null)
            {
                success &= m_ExchangeInstructionPart.AddLayer((Siemens.Welrator.PlcLanguages.FLGraphicEditor.ElementLayer)PartData.Layer);
            }
            if (PartData.ViewInfo != null)
            {
                ViewInfoDataV11 viewData = PartData.ViewInfo;
                success &= m_ExchangeInstructionPart.AddViewInfo(viewData.Start, viewData.Heigth, viewData.Width, viewData.XPos, viewData.YPos);
            }
            // IExchangeInstructionPart
            if (m_InstructionPartData.InstanceReference != null)
            {
                // The wrapped reference pushes its own buffered data; the cast requires it to
                // implement IUpdateAndFlushData.
                success &= ((IUpdateAndFlushData)m_InstructionPartData.InstanceReference).UpdateAndFlushData();
            }
            if (m_InstructionPartData.InstructionIdentRefId != null)
            {
                success &= m_ExchangeInstructionPart.AddInstructionIdentRefId((int)m_InstructionPartData.InstructionIdentRefId);
            }
            if (m_InstructionPartData.IsEnPinDisplayed != null)
            {
                success &= m_ExchangeInstructionPart.AddEn((bool)m_InstructionPartData.IsEnPinDisplayed);
            }
            if (m_InstructionPartData.IsEnoPinDisplayed != null)
            {
                success &= m_ExchangeInstructionPart.AddEno((bool)m_InstructionPartData.IsEnoPinDisplayed);
            }
            // A null or empty name is not written.
            if (!String.IsNullOrEmpty(m_InstructionPartData.Name))
            {
                success &= m_ExchangeInstructionPart.AddName(m_InstructionPartData.Name);
            }
            return success;
        }

        #endregion
    }
}
