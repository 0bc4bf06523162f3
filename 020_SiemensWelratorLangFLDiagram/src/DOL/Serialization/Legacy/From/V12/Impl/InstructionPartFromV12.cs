using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Dependency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.V14;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.From.V12.Impl
{
    /// <summary>
    /// Represents a function block diagram  instruction part in version V12.
    /// </summary>
    internal class InstructionPartFromV12 : PartFromV12, IExchangeInstructionPartV12, IUpdateAndFlushData
    {
        #region Private fields

        /// <summary>
        /// The current-version target, kept separately from the base class's reference so the
        /// instruction-specific Add calls can be made without a cast.
        /// </summary>
        private IExchangeInstructionPartV14 m_ExchangeInstructionPart;
        /// <summary>
        /// Instruction-only values collected before flushing; the shared part values live in
        /// PartData of the base class.
        /// </summary>
        private InstructionPartDataV12 m_InstructionPartData = new InstructionPartDataV12();

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="exchangeInstructionPart">A reference to an exchange object for the current version.</param>
        /// <param name="dependency">A reference to the dependency providing methods for referencing structures.</param>
        public InstructionPartFromV12(IExchangeInstructionPartV14 exchangeInstructionPart, IDependencyV12 dependency)
            : base(exchangeInstructionPart, dependency)
        {
            // The base constructor has already run with this argument, so this check only guards
            // the typed field assigned below.
            if (exchangeInstructionPart == null)
            {
                throw new ArgumentNullException("exchangeInstructionPart");
            }
            m_ExchangeInstructionPart = exchangeInstructionPart;
        }

        /// <summary>
        /// Adds the instance of a reference.
        /// </summary>
        /// <returns>Either an IExchangeReference object, or null in case of an exception.</returns>
        public IExchangeReferenceV12 AddInstanceReference()
        {
            // The current-version reference is created on the target immediately, but its values
            // reach it only when this wrapper is flushed at the end of UpdateAndFlushData.
            ReferenceFromV12 exchangeReference = new ReferenceFromV12(m_ExchangeInstructionPart.AddInstanceReference(), Dependency);
            // Only one instance reference is kept; a second call replaces the wrapper, and the
            // earlier target reference is then never flushed.
            m_InstructionPartData.InstanceReference = exchangeReference;
            return exchangeReference;
        }

        /// <summary>
        /// Adds the instance ident reference bit access instance Id.
        /// </summary>
        /// <param name="refId">The reference ident identifier that points
        /// to a particular ident in the interface.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddInstructionIdentRefId(int refId)
        {
            bool result = true;

            // Values are only stored here and written at flush time, so this always returns true;
            // a later call overwrites the earlier id.
            m_InstructionPartData.InstructionIdentRefId = refId;

            return result;
        }

        /// <summary>
        /// Adds whether the en pin is displayed.
        /// </summary>
        /// <param name="isEnPinDisplayed">True or false.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddEn(bool isEnPinDisplayed)
        {
            bool result = true;
            m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;
            
            return result;
        }

        /// <summary>
        /// Adds whether the eno pin is displayed.
        /// </summary>
        /// <param name="isEnoPinDisplayed">True or false.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddEno(bool isEnoPinDisplayed)
        {
            bool result = true;
            m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;
            
            return result;
        }

        /// <summary>
        /// Adds the name of the instruction part.
        /// </summary>
        /// <param name="displayString">The new label to display.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool AddName(string displayString)
        {
            bool result = true;

            // A null or empty name is stored but skipped at flush time.
            m_InstructionPartData.Name = displayString;

            return result;
        }

        #region IUpdateandFlushData implementations

        /// <summary>
        /// Updates and flushes the stored data to the target interface.
        /// </summary>
        /// <returns>True, on success, false otherwise.</returns>
        bool IUpdateAndFlushData.UpdateAndFlushData()
        {
            bool result = true;

            // Both containers are checked before anything is written, so a check that throws
            // leaves the target untouched by this part.
            m_InstructionPartData.CheckConsistency();
            // Passes false where the plain part passes true, so the shared part data is checked
            // with the instruction-specific rule set of PartDataV12.
            PartData.CheckConsistency(false);

            // Each step is combined with &=, so one failed write makes the result false while the
            // remaining values are still written.
            result &= UpdateAndFlushDisabledENOFlag();
            result &= UpdateAndFlushLayer();

            if (PartData.CommentId.HasValue)
            {
                result &= m_ExchangeInstructionPart.AddCommentId(PartData.CommentId.Value);
            }
            if (!string.IsNullOrEmpty(PartData.CommentString))
            {
                result &= m_ExchangeInstructionPart.AddCommentString(PartData.CommentString);
            }
            if (PartData.Equation != null)
            {
                result &= m_ExchangeInstructionPart.AddEquation(PartData.Equation.Valid, PartData.Equation.Equation);
            }
            // Connections are flushed through the base-class helper, which casts the target to
            // call-part interfaces for parameter connections.
            result &= UpdateAndFlushConnections();
            result &= UpdateAndFlushTemplateVariables();
            if (PartData.UId.HasValue)
            {
                result &= m_ExchangeInstructionPart.AddUId(PartData.UId.Value);
            }
            if (PartData.ViewInfo != null)
            {
                ViewInfoDataV12 viewInfoData = PartData.ViewInfo;
                result &= m_ExchangeInstructionPart.AddViewInfo(viewInfoData.Start, viewInfoData.Heigth, viewInfoData.Width, viewInfoData.XPos, viewInfoData.YPos);
            }
            if (m_InstructionPartData.InstanceReference != null)
            {
                // The instance reference is flushed here, not by the net, because it is owned by
                // this part and is not in the net's reference list.
                result &= ((IUpdateAndFlushData)m_InstructionPartData.InstanceReference).UpdateAndFlushData();
            }
            if (m_InstructionPartData.InstructionIdentRefId.HasValue)
            {
                result &= m_ExchangeInstructionPart.AddInstructionIdentRefId(m_InstructionPartData.InstructionIdentRefId.Value);
            }
            if (m_InstructionPartData.IsEnPinDisplayed.HasValue)
            {
                result &= m_ExchangeInstructionPart.AddEn(m_InstructionPartData.IsEnPinDisplayed.Value);
            }
            if (m_InstructionPartData.IsEnoPinDisplayed.HasValue)
            {
                result &= m_ExchangeInstructionPart.AddEno(m_InstructionPartData.IsEnoPinDisplayed.Value);
            }
            // Unlike the plain part, no gate is written for an instruction part even if one was
            // stored.
            if (!string.IsNullOrEmpty(m_InstructionPartData.Name))
            {
                result &= m_ExchangeInstructionPart.AddName(m_InstructionPartData.Name);
            }

            return result;
        }

        #endregion
    }
}
