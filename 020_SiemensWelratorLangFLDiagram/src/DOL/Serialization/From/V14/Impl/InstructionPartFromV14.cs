/*
 * Buffers instruction-part data that arrives through the V14 exchange interface and later replays
 * it onto a current-version instruction part. Each Add call only records its value in an
 * InstructionPartDataV14 container and returns true. The general part attributes live in the
 * inherited PartData. UpdateAndFlushData, reached through the interface, first runs both
 * consistency checks. It then forwards the inherited attributes through the base class's protected
 * helpers, and finally the instance reference and the instruction-specific fields, combining every
 * call's success into one result.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Dependency;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Impl
{
    internal class InstructionPartFromV14 : PartFromV14, IExchangeInstructionPartV14, IUpdateAndFlushDataFromV14
    {
        /// <summary>
        /// This is the same object the base class keeps as an IExchangePartCurrent, held here with
        /// the instruction-part type for the instruction-specific calls.
        /// </summary>
        private readonly IExchangeInstructionPartCurrent m_ExchangeInstructionPart;
        private readonly InstructionPartDataV14 m_InstructionPartData = new InstructionPartDataV14();

        public InstructionPartFromV14(IExchangeInstructionPartCurrent exchangeInstructionPart, IDependencyFromV14 dependency)
            : base(exchangeInstructionPart, dependency)
        {
            if (exchangeInstructionPart == null)
            {
                throw new ArgumentNullException("exchangeInstructionPart");
            }

            m_ExchangeInstructionPart = exchangeInstructionPart;
        }

        #region IExchangeInstructionPartV14 Members

        /// <summary>
        /// Creates the reference on the current instruction part at once and wraps it; the
        /// wrapper's buffered data is forwarded only during this part's flush. A second call
        /// creates another current reference, and only the last wrapper is kept for flushing.
        /// </summary>
        public IExchangeReferenceV14 AddInstanceReference()
        {
            var result = new ReferenceFromV14(m_ExchangeInstructionPart.AddInstanceReference(), Dependency);
            m_InstructionPartData.InstanceReference = result;
            return result;
        }

        /// <summary>
        /// Only records the id; nothing reaches the current part until UpdateAndFlushData, and a
        /// later call overwrites the value.
        /// </summary>
        public bool AddInstructionIdentRefId(Int32 refId)
        {
            var result = true;

            m_InstructionPartData.InstructionIdentRefId = refId;

            return result;
        }

        public bool AddEn(Boolean isEnPinDisplayed)
        {
            var result = true;

            m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;

            return result;
        }

        public Boolean AddEno(Boolean isEnoPinDisplayed)
        {
            var result = true;

            m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;

            return result;
        }

        public Boolean AddName(String displayString)
        {
            var result = true;

            m_InstructionPartData.Name = displayString;

            return result;
        }

        #endregion

        #region IUpdateAndFlushDataFromV14 Members

        /// <summary>
        /// The order is consistency checks, then the inherited ENO flag, layer, comment, equation,
        /// connections, template variables, UId and view info, then the instance reference and
        /// instruction fields. Because &amp;= on bool evaluates both sides, every step still runs
        /// after one returns false; for example true, false, true yields false.
        /// </summary>
        Boolean IUpdateAndFlushDataFromV14.UpdateAndFlushData()
        {
            var result = true;

            m_InstructionPartData.CheckConsistency();
            PartData.CheckConsistency(false);

            result &= UpdateAndFlushDisabledENOFlag();
            result &= UpdateAndFlushLayer();
            // Comment id and string are forwarded only when set; an empty comment string counts as
            // unset.
            if (PartData.CommentId.HasValue) result &= m_ExchangeInstructionPart.AddCommentId(PartData.CommentId.Value);
            if (!String.IsNullOrEmpty(PartData.CommentString)) result &= m_ExchangeInstructionPart.AddCommentString(PartData.CommentString);
            if (PartData.Equation != null) result &= m_ExchangeInstructionPart.AddEquation(PartData.Equation.Valid, PartData.Equation.Equation);
            result &= UpdateAndFlushConnections();
            result &= UpdateAndFlushTemplateVariables();
            if (PartData.UId.HasValue) result &= m_ExchangeInstructionPart.AddUId(PartData.UId.Value);
            if (PartData.ViewInfo != null)
            {
                var viewInfo = PartData.ViewInfo;
                result &= m_ExchangeInstructionPart.AddViewInfo(viewInfo.Start, viewInfo.Heigth, viewInfo.Width, viewInfo.XPos, viewInfo.YPos);
            }

            // The instance reference is flushed through its own wrapper, which forwards its
            // buffered values to the reference created in AddInstanceReference.
            if (m_InstructionPartData.InstanceReference != null) result &= ((IUpdateAndFlushDataFromV14)m_InstructionPartData.InstanceReference).UpdateAndFlushData();
            if (m_InstructionPartData.InstructionIdentRefId.HasValue) result &= m_ExchangeInstructionPart.AddInstructionIdentRefId(m_InstructionPartData.InstructionIdentRefId.Value);
            if (m_InstructionPartData.IsEnPinDisplayed.HasValue) result &= m_ExchangeInstructionPart.AddEn(m_InstructionPartData.IsEnPinDisplayed.Value);
            if (m_InstructionPartData.IsEnoPinDisplayed.HasValue) result &= m_ExchangeInstructionPart.AddEno(m_InstructionPartData.IsEnoPinDisplayed.Value);
            // An empty name is treated like no name and is not forwarded.
            if (!String.IsNullOrEmpty(m_InstructionPartData.Name)) result &= m_ExchangeInstructionPart.AddName(m_InstructionPartData.Name);

            return result;
        }

        #endregion
    }
}
