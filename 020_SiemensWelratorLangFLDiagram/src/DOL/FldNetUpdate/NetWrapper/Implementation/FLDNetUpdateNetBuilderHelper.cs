/*
 * Creates new parts and references in an IFLDNet on behalf of the net-update code. References and
 * call parts are made by the net's own builder. Wrapper arguments are cast back to FLD interfaces
 * on the way in, and results are cast to update interfaces on the way out. Instruction parts are
 * assembled here in three steps. The gate creates the part with the given UID or the net's next
 * one. The part is then moved to the requested index. Finally, part attributes are created if the
 * gate did not supply any.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Implementation
{
    /// <summary>
    /// Netzwerk-Builder-Helper.
    /// </summary>
    internal class FLDNetUpdateNetBuilderHelper : IFLDNetUpdateNetBuilderHelper
    {
        #region private members

        /// <summary>
        /// Set once in the constructor and never null afterwards.
        /// </summary>
        private IFLDNet m_Net;

        #endregion

        #region constructor

        public FLDNetUpdateNetBuilderHelper (IFLDNet net)  
        {
            if (net == null)
            {
                throw new System.ArgumentNullException("net");
            }
            m_Net = net;
        }

        #endregion

        #region private properties

        private IFLDNet Net
        {
            get
            {
                return m_Net;
            }
        }

        #endregion

        #region IFLDNetUpdateNetBuilderHelper Members

        public IFLDNetUpdateReference CreateReference(int? uId, ElementAddMode addMode, int addIndex)
        {
            return (IFLDNetUpdateReference)Net.NetBuilder.CreateReference(uId, addMode, addIndex);
        }

        public IFLDNetUpdateCallPart CreatePartForCallPart(int? uId, GateTypeInternal gateType, IBlockInterfaceInfo blockInterface, IFLDNetUpdateReference instance, IFLDNetUpdateReference callee, ElementAddMode addMode, int addIndex)
        {
            // instance and callee must also implement IFLDReference. A null argument is passed
            // through, since casting null does not throw.
            return (IFLDNetUpdateCallPart)Net.NetBuilder.CreatePartForCallPart(uId, gateType, blockInterface, (IFLDReference)instance, (IFLDReference)callee, addMode, addIndex);
        }

        public IFLDNetUpdateInstructionPart CreatePartForInstructionPart(int? uId, int addIndex, IFLDGate gate)
        {
            // When uId is null, a fresh UID is taken from NextUID, the same source the net wrapper
            // uses as its IUIdProvider.
            IFLDInstructionPart part = (IFLDInstructionPart)gate.CreatePart(Net, uId ?? Net.NextUID());
            Net.Parts.MoveElementToIndex(addIndex, part); // Move part to index
            if (part.PartAttributes == null)
            { // Create part attributes if needed
                // The attributes are built from the part's own UId, so they match whether that UID
                // was passed in or newly generated.
                part.PartAttributes = gate.NewPartAttributes(Net, part.UId);
            }
            return (IFLDNetUpdateInstructionPart)part;
        }

        #endregion
    }
}
