/*
 * Gathers the properties of an instruction part and writes them to a version 14 instruction-part
 * exchange object. The Add methods here and in the base class only record values and return true.
 * UpdateAndFlushData first writes the common part values, connections, template variables, unique
 * id and view info. It then writes the instance reference, the instruction ref id, the EN and ENO
 * display flags and the name. The instance reference is created on the V14 side as soon as
 * AddInstanceReference is called, but its contents are written only by this flush.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.To.V14.Impl
{
    using Dependency;
    using ExchangeInterface.V14;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using System;

    /// <summary>
    /// Re-listing IUpdateAndFlushDataToV14 with an explicit implementation means interface calls,
    /// such as the one in NetToV14, reach this flush rather than the base one.
    /// </summary>
    internal class InstructionPartToV14 : PartToV14, IExchangeInstructionPartCurrent, IExchangePartCurrent, IUpdateAndFlushDataToV14
    {
        private IExchangeInstructionPartV14 m_ExchangeInstructionPart;
        /// <summary>
        /// Instruction-specific values; the nullable ones stay null, and are skipped by the flush,
        /// until their setter runs.
        /// </summary>
        private InstructionPartDataCurrent m_InstructionPartData = new InstructionPartDataCurrent();

        public InstructionPartToV14(IExchangeInstructionPartV14 exchangeInstructionPart, IDependencyToV14 dependency) :
            base(exchangeInstructionPart, dependency)
        {
            if (exchangeInstructionPart == null)
            {
                throw new ArgumentNullException("exchangeInstructionPart");
            }

            this.m_ExchangeInstructionPart = exchangeInstructionPart;
        }

        /// <summary>
        /// The result is the AND of every write, and all writes run even after one fails. No gate
        /// value is written here, unlike the base flush, and the part consistency check gets false.
        /// </summary>
        bool IUpdateAndFlushDataToV14.UpdateAndFlushData()
        {
            bool isSuccessfull = true;

            this.PartData.CheckConsistency(false);
            this.m_InstructionPartData.CheckConsistency();

            if (this.PartData.CommentId != null)
            {
                isSuccessfull &= this.m_ExchangeInstructionPart.AddCommentId(this.PartData.CommentId.Value);
            }

            if (string.IsNullOrEmpty(this.PartData.CommentString) == false)
            {
                isSuccessfull &= this.m_ExchangeInstructionPart.AddCommentString(this.PartData.CommentString);
            }

            if (this.PartData.Layer != null)
            {
                isSuccessfull &= this.m_ExchangeInstructionPart.AddLayer(this.PartData.Layer.Value);
            }

            if (this.PartData.DisableENO != null)
            {
                isSuccessfull &= this.m_ExchangeInstructionPart.AddDisableENO(this.PartData.DisableENO.Value);
            }

            if (this.PartData.Equation != null)
            {
                isSuccessfull &= this.m_ExchangeInstructionPart.AddEquation(this.PartData.Equation.Valid, this.PartData.Equation.Equation);
            }

            // Connections and template variables come from the shared base helpers, in the same
            // position as in the other part flushes.
            isSuccessfull &= this.UpdateAndFlushConnections();

            isSuccessfull &= this.UpdateAndFlushTemplateVariables();

            if (this.PartData.UId != null)
            {
                isSuccessfull &= this.m_ExchangeInstructionPart.AddUId(this.PartData.UId.Value);
            }

            if(this.PartData.ViewInfo != null)
            {
                ViewInfoDataCurrent viewInfoData = this.PartData.ViewInfo;
                isSuccessfull &= this.m_ExchangeInstructionPart.AddViewInfo(
                                                                      viewInfoData.Start,
                                                                      viewInfoData.Heigth,
                                                                      viewInfoData.Width,
                                                                      viewInfoData.XPos,
                                                                      viewInfoData.YPos);
            }

            // Flushes the nested reference's own data; this is skipped when AddInstanceReference
            // was never called.
            if (this.m_InstructionPartData.InstanceReference != null)
            {
                isSuccessfull &= ((IUpdateAndFlushDataToV14)this.m_InstructionPartData.InstanceReference).UpdateAndFlushData();
            }

            if (this.m_InstructionPartData.InstructionIdentRefId != null)
            {
                isSuccessfull &= this.m_ExchangeInstructionPart.AddInstructionIdentRefId(this.m_InstructionPartData.InstructionIdentRefId.Value);
            }

            // A null flag means unset and writes nothing, while an explicit false is still passed
            // to AddEn.
            if(this.m_InstructionPartData.IsEnPinDisplayed != null)
            {
                isSuccessfull &= this.m_ExchangeInstructionPart.AddEn(this.m_InstructionPartData.IsEnPinDisplayed.Value);
            }

            if (this.m_InstructionPartData.IsEnoPinDisplayed != null)
            {
                isSuccessfull &= this.m_ExchangeInstructionPart.AddEno(this.m_InstructionPartData.IsEnoPinDisplayed.Value);
            }

            // An empty name is treated like null and not written.
            if(string.IsNullOrEmpty(this.m_InstructionPartData.Name) == false)
            {
                isSuccessfull &= this.m_ExchangeInstructionPart.AddName(this.m_InstructionPartData.Name);
            }

            return isSuccessfull; 
        }

        /// <summary>
        /// Creates the V14 instance reference immediately and keeps the wrapper for the flush. A
        /// repeated call creates another V14 reference and replaces the stored wrapper, so only the
        /// latest wrapper is flushed.
        /// </summary>
        public IExchangeReferenceCurrent AddInstanceReference()
        {
            this.m_InstructionPartData.InstanceReference = new ReferenceToV14(this.m_ExchangeInstructionPart.AddInstanceReference(), this.Dependency);
            return this.m_InstructionPartData.InstanceReference;
        }

        public bool AddInstructionIdentRefId(int refId)
        {
            bool isSuccessfull = true;

            this.m_InstructionPartData.InstructionIdentRefId = refId;

            return isSuccessfull;
        }

        /// <summary>
        /// Stores the flag only; the value reaches the V14 part through AddEn at flush time.
        /// </summary>
        public bool AddEn(bool isEnPinDisplayed)
        {
            bool isSuccessfull = true;

            this.m_InstructionPartData.IsEnPinDisplayed = isEnPinDisplayed;

            return isSuccessfull;
        }

        public bool AddEno(bool isEnoPinDisplayed)
        {
            bool isSuccessfull = true;

            this.m_InstructionPartData.IsEnoPinDisplayed = isEnoPinDisplayed;

            return isSuccessfull;
        }

        public bool AddName(string displayString)
        {
            bool isSuccessfull = true;

            this.m_InstructionPartData.Name = displayString;

            return isSuccessfull;
        }
    }
}
