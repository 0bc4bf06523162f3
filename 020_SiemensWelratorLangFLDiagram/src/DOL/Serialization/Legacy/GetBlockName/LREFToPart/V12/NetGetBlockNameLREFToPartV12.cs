/*
 * Net decorator that turns GetBlockName instruction parts back into plain parts when its data is
 * updated. After the base update, the part list is rebuilt in order. An instruction part whose
 * instruction ident has the GetBlockName library id is replaced by a plain part that takes over
 * its part data, with the gate set to GetBlockName. Wire connections to that part's instruction
 * pin are renamed to the part pin, and all other parts are kept unchanged.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName.LREFToPart.V12
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class NetGetBlockNameLREFToPartV12 : NetBaseV12
    {
        private IIdentManager m_IdentManager;

        private int m_CompileUnitRefId;

        public NetGetBlockNameLREFToPartV12(Func<IExchangeNetV12> createExchangeToDecorateForFLD, FactoryV12 factory, IIdentManager identManager, int compileUnitRefId, IErrorFeedback errorFeedback) : base(createExchangeToDecorateForFLD, errorFeedback, factory)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            m_IdentManager = identManager;
            m_CompileUnitRefId = compileUnitRefId;
        }

        public IIdentManager IdentManager
        {
            get { return m_IdentManager; }
        }

        /// <summary>
        /// Copies the parts, clears the live list and refills it in the original order, so each
        /// converted part takes the place of the one it replaces. Ident lookups run inside a
        /// Register scope with AlwaysCreateNewBackup, which is disposed when the loop ends.
        /// </summary>
        private bool UpdateGetBlockNameLREF()
        {
            bool result = true;
            IList<PartBaseV12> oldParts = Parts.ToList<PartBaseV12>();
            Parts.Clear();
            // tempParts is the same list object as Parts, not a copy, so adding to it refills the
            // net.
            IList<PartBaseV12> tempParts = Parts;
            using (IdentManager.Register(IdentManagerRegisterMode.AlwaysCreateNewBackup))
            {
                foreach (PartBaseV12 part in oldParts)
                {
                    if (part is InstructionPartBaseV12)
                    {
                        // Casts every instruction part to the PartToLREF instruction type, which
                        // relies on the net's factory creating parts of that type.
                        var ipbase = (PartToLREF.V12.Impl.InstructionPartGetBlockNamePartToLREFV12)part;
                        // An unset instruction ident ref id is looked up as 0; a null result or a
                        // different library id keeps the part unchanged.
                        IInstruction? instructionIdent = (IInstruction?)IdentManager.Get(ipbase.InternalInstructionData.InstructionIdentRefId ?? 0);
                        if (instructionIdent != null && instructionIdent.LibraryObjectId == Constants.GetBlockNameTypeGuid)
                        {
                            PartToLREF.V12.Impl.PartGetBlockNamePartToLREFV12 partToAdd =
                                new PartToLREF.V12.Impl.PartGetBlockNamePartToLREFV12(
                                    this,
                                    () => { return NetExchangeToDecorate.AddPart(); }
                                    );
                            // The new part shares the old part's data object, so the buffered part
                            // data carries over and only the gate is replaced.
                            partToAdd.InternalPartData = ipbase.InternalPartData;
                            partToAdd.InternalPartData.Gate = Constants.GetBlockName;
                            tempParts.Add(partToAdd);
                            // Scans every connection of every wire for part connections whose UId
                            // matches this part (a part without a UId matches 0) and whose name
                            // equals the instruction pin, ignoring case.
                            foreach (WireBaseV12 wire in Wires)
                            {
                                foreach (var con in wire.Connections)
                                {
                                    if (con is DataContainer.V12.Connection.ConnectionToPartDataV12 conPart)
                                    {
                                        if (conPart.PartUId != null &&
                                            conPart.PartUId.Value == (part.UId ?? 0) &&
                                            string.Equals(conPart.ConnectionName, Constants.InstructionPinName, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            conPart.ConnectionName = Constants.PartPinName;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            tempParts.Add(part);
                        }
                    }
                    else
                    {
                        tempParts.Add(part);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the base update first; &amp;&amp; skips the conversion when it returns false.
        /// </summary>
        protected override bool UpdateData()
        {
            return
                true &&
                base.UpdateData() &&
                UpdateGetBlockNameLREF()
                ;
        }
    }
}
