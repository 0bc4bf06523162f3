/*
 * Net decorator for the reverse direction: after the base update, plain parts whose gate is
 * GetBlockName are replaced by instruction parts. Each replacement takes over the old part data
 * with the gate cleared and uses the gate text as the instruction name. It shows the EN and ENO
 * pins and refers to an instruction ident found or created for the part's UId in the compile unit.
 * Wire connections to the old part pin are renamed to the instruction pin, while call parts,
 * instruction parts and other gates are kept, and list order is preserved.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.GetBlockName.PartToLREF.V12.Impl
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.Decorator.Base.V12.Impl;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.ExchangeInterface.V12;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class NetGetBlockNamePartToLREFV12 : NetBaseV12
    {
        private IIdentManager m_IdentManager;

        private int m_CompileUnitRefId;

        public NetGetBlockNamePartToLREFV12(Func<IExchangeNetV12> createExchangeToDecorateForFLD, FactoryV12 factory, IIdentManager identManager, int compileUnitRefId, IErrorFeedback errorFeedback) : base(createExchangeToDecorateForFLD, errorFeedback, factory)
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
        /// Follows the same rebuild pattern as the inverse conversion: snapshot the parts, clear
        /// them and refill the same list in order inside an ident manager Register scope.
        /// </summary>
        private bool UpdateGetBlockNameParts()
        {
            bool result = true;
            IList<PartBaseV12> oldParts = Parts.ToList<PartBaseV12>();
            Parts.Clear();
            IList<PartBaseV12> tempParts = Parts;
            using (IdentManager.Register(IdentManagerRegisterMode.AlwaysCreateNewBackup))
            {
                foreach (PartBaseV12 part in oldParts)
                {
                    if (IsGetBlockNamePart(part))
                    {
                        InstructionPartGetBlockNamePartToLREFV12 partToAdd =
                            new InstructionPartGetBlockNamePartToLREFV12(
                                this,
                                () => { return NetExchangeToDecorate.AddInstructionPart(); }
                                );
                        var instruction = FindOrCreateGetBlockNameInstruction(part);
                        // If no instruction ident is returned, the ref id is set to 0.
                        partToAdd.InternalInstructionData.InstructionIdentRefId = instruction?.RefId ?? 0;
                        partToAdd.InternalInstructionData.IsEnoPinDisplayed = true;
                        partToAdd.InternalInstructionData.IsEnPinDisplayed = true;

                        // The name is read from the old part's gate before that gate is cleared
                        // below.
                        partToAdd.InternalInstructionData.Name = ((PartGetBlockNamePartToLREFV12)part).InternalPartData.Gate;
                        partToAdd.InternalPartData = ((PartGetBlockNamePartToLREFV12)part).InternalPartData;
                        // The data object is shared, so clearing the gate here also clears it on
                        // the old part, which is left out of the list.
                        partToAdd.InternalPartData.Gate = null;
                        tempParts.Add(partToAdd);
                        // Connections are matched by the old part's UId, and a part without one is
                        // matched as 0.
                        UpdateGetBlockNamePinNames(part);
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
        /// Renames, ignoring case, each connection in every wire that targets this part's UId (0
        /// when unset) at the part pin, giving it the instruction pin name.
        /// </summary>
        private void UpdateGetBlockNamePinNames(
            PartBaseV12 part
            )
        {
            foreach (WireBaseV12 wire in Wires)
            {
                foreach (var con in wire.Connections)
                {
                    if (con is DataContainer.V12.Connection.ConnectionToPartDataV12 conPart)
                    {
                        if (conPart.PartUId != null &&
                            conPart.PartUId.Value == (part.UId ?? 0) &&
                            string.Equals(conPart.ConnectionName, Constants.PartPinName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            conPart.ConnectionName = Constants.InstructionPinName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to Common with the part's UId, or 0 when it is unset, and the compile unit ref
        /// id given at construction.
        /// </summary>
        private IdentManager.DOLExternal.Ident.IIdent? FindOrCreateGetBlockNameInstruction(
            PartBaseV12 part)
        {
            return Common.FindOrCreateGetBlockNameInstruction(part.UId ?? 0, IdentManager, m_CompileUnitRefId);
        }

        /// <summary>
        /// Call and instruction parts are excluded first. Any other part is cast to
        /// PartGetBlockNamePartToLREFV12, so the net's factory must create that type, and its gate
        /// is compared with GetBlockName ignoring case.
        /// </summary>
        private static bool IsGetBlockNamePart(
            PartBaseV12 part
            )
        {
            if (part is CallPartBaseV12)
            {
                return false;
            }
            if (part is InstructionPartBaseV12)
            {
                return false;
            }
            return string.Equals(((PartGetBlockNamePartToLREFV12)part).InternalPartData.Gate, Constants.GetBlockName, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The conversion runs only when base.UpdateData returns true.
        /// </summary>
        protected override bool UpdateData()
        {
            return
                true &&
                base.UpdateData() &&
                UpdateGetBlockNameParts()
                ;
        }
    }
}
