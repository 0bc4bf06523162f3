/*
 * Wraps a V12 instruction part the way the base decorator does, and also exposes the inherited
 * PartData and InstructionData as public read-write properties. Code that holds this decorator can
 * then inspect or swap the underlying data containers. FactoryGetBlockNamePartToLREFV12 creates it
 * for every instruction part of a net.
 */
using System;

using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName.PartToLREF.V12.Impl
{
    /// <summary>
    /// The instructionpart to handle.
    /// </summary>
    internal class InstructionPartGetBlockNamePartToLREFV12 : InstructionPartBaseV12
    {
        /// <summary>
        /// Handle instructionpart data from FLD.
        /// </summary>
        /// <param name="netBase">Base net</param>
        /// <param name="createPartExchangeToDecorate">Delegate instructionpart to decorate</param>
        public InstructionPartGetBlockNamePartToLREFV12(NetBaseV12 netBase, Func<IExchangeInstructionPartV12> createPartExchangeToDecorate)
            : base(netBase, createPartExchangeToDecorate)
        {
        }

        /// <summary>
        /// Reads and writes go straight through to PartData, and assigning replaces the container
        /// the base holds, without validation.
        /// </summary>
        public Legacy.DataContainer.V12.PartDataV12 InternalPartData
        {
            get
            {
                return PartData;
            }
            set
            {
                PartData = value;
            }
        }

        /// <summary>
        /// Same pass-through for InstructionData; a set replaces the base's instruction data
        /// object.
        /// </summary>
        public Legacy.DataContainer.V12.InstructionPartDataV12 InternalInstructionData
        {
            get
            {
                return InstructionData;
            }
            set
            {
                InstructionData = value;
            }
        }
    }
}
