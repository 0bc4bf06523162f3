/*
 * Models a diagram net element that ties an identifier to a wire, where the identifier may be an
 * operand or a label. One shared set of fields is exposed through several interface views, and
 * explicit implementations cast Wire or Layer to each view's own type. Client data and the builder
 * helper are created on first access and then reused. The connected part is found from the wire's
 * connections, and cross-reference locations come from a creator built from the net's compile
 * unit.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClientData;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CREFAndLREFUpdate;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.NetWrapper.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Graph;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefLocationExpected;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using System;
using System.Collections.Generic;
using System.Text;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    internal class Reference : NetElement, IFLDWireConnection, IReference,
        IHasKey<int>, INetDebugInformationProvider,
        VELVOTROMigrationLabel, VELVOTROMigrationReference, VELVOTROMigrationWireConnection,
        ILabelForGraph, IReferenceForGraph, IWireConnectionForGraph,
        IFLDNetUpdateReference, IFLDNetUpdateWireConnection,
        IFLDLabel, IFLDBaseReference, IFLDNetElement, IFLDReference
    {
        /// <summary>
        /// Holds either an operand or a label. Operand returns it only when it implements IOperand,
        /// and ToString checks it for ILabel.
        /// </summary>
        private IIdent m_Ident;
        private String m_DisplayName;
        private ConversionType m_ConversionType;
        /// <summary>
        /// Starts as NotAssigned until a caller assigns a state.
        /// </summary>
        private OperandState m_OperandState = OperandState.NotAssigned;
        private bool m_bVisited = false;
        private IFLDWire m_Wire;
        /// <summary>
        /// Nullable scratch location, reachable only through the IReference view.
        /// </summary>
        private CrossRefLocation? m_TempXRefLocation = null;
        private bool m_KeepAlive = false;
        private DebugRequestFlags m_DebugRequestFlags;
        /// <summary>
        /// The list is created once and returned as is, so callers add debug responses directly
        /// into this instance.
        /// </summary>
        private readonly ICollection<IDebugResponse> m_DebugResponse = new List<IDebugResponse>();
        private IFLDReferenceClientData m_ClientData = null;
        private ReferenceBuilderHelper m_ReferenceBuilder = null;

        public IIdent Ident
        {
            get { return m_Ident; }
            set { m_Ident = value; }
        }

        public IOperand Operand
        {
            get { return m_Ident as IOperand; }
        }
        public ConversionType ConversionType
        {
            get { return m_ConversionType; }
            set { this.m_ConversionType = value; }
        }

        CrossRefLocation? IReference.TempXRefLocation
        {
            get { return this.m_TempXRefLocation; }
            set { this.m_TempXRefLocation = value; }
        }

        public bool Visited
        {
            get { return m_bVisited; }
            set { m_bVisited = value; }
        }

        public OperandState State
        {
            get { return m_OperandState; }
            set { m_OperandState = value; }
        }

        public string DisplayName
        { 
            get { return m_DisplayName; }
            set { m_DisplayName = value; }
        }

        public IFLDWire Wire
        {
            get { return m_Wire; }
            set { this.m_Wire = value; }
        }

        public IFLDReferenceClientData ClientData
        {
            get
            {
                // Created on first access and cached, so every later call returns the same object
                // bound to this reference.
                if (m_ClientData == null)
                {
                    m_ClientData = new ReferenceClientData(this);
                }
                return m_ClientData;
            }
        }
        public IFLDReferenceBuilderHelper ReferenceBuilder
        {
            get
            {
                // Same lazy pattern as ClientData: one helper per reference, created on first use.
                if (m_ReferenceBuilder == null)
                {
                    m_ReferenceBuilder = new ReferenceBuilderHelper(this);
                }
                return m_ReferenceBuilder;
            }
        }
        public IFLDPartConnection AsPartConnection
        {
            get { return this as IFLDPartConnection; }
        }
        VELVOTROMigrationPartConnection VELVOTROMigrationWireConnection.AsPartConnection
        {
            get { return this as VELVOTROMigrationPartConnection; }
        }
        public IFLDReference AsReference
        {
            get { return this; }
        }
        VELVOTROMigrationReference VELVOTROMigrationWireConnection.AsReference
        {
            get { return this; }
        }

        public ICompilerIdent CompilerIdent
        {
            get;
            set;
        }

        /// <summary>
        /// The key becomes UId. Through IReference that UId cannot be changed afterwards, because
        /// the setter throws.
        /// </summary>
        public Reference(int key)
        {
            this.UId = key;
        }

        CrossRefLocation? IFLDReference.TryGetExpectedXRefLocation()
        {
            // A new creator is built on every call, so the result reflects the net's current
            // compile unit.
            return this.GetNewXRefCreator().TryGetNewLocation((IFLDReference)this);
        }

        CrossRefLocation? IFLDLabel.TryGetExpectedXRefLocation()
        {
            return this.GetNewXRefCreator().TryGetNewLocation((IFLDLabel)this);
        }


        public override string ToString()
        {
            // Example: UId 5 with display name "A" and no operand or label gives "UId = 5,
            // DisplayName = A, {type name}".
            StringBuilder ret = new StringBuilder("");
            ret.Append("UId = " + UId.ToString());
            if (DisplayName != null)
            {
                ret.Append(", DisplayName = " + DisplayName);
            }
            if (Operand != null)
            {
                ret.Append(", Operand = " + Operand.Display() + ", OperandRefId = " + Operand.RefId.ToString());
            }
            if (Ident is ILabel)
            {
                ret.Append(", Label = " + Ident.Name + ", IdentRefId = " + Ident.RefId.ToString());
            }
            ret.Append(", ");
            ret.Append("{" + this.GetType().ToString() + "}");

            return ret.ToString();
        }


        public IFLDPartConnection GetPartConnection()
        {
            // Without a wire or a connection list there is nothing to search, so null is returned.
            if (this.Wire == null || this.Wire.Connections == null)
            {
                return null;
            }
            // Any count other than two fails. If the first connection is a reference, a
            // WireException naming its display name is thrown; otherwise null is returned.
            if (this.Wire.AccessHelper.ConnectionCount != 2)
            {
                IFLDReference reference = this.Wire.Connections[0].AsReference;
                if (reference != null)
                {
                    throw new WireException("Operand '" + reference.DisplayName + "' is not valid for this instruction."); 
                }
                return null;
            }
            // With exactly two connections the part side is taken: the first if it is a part
            // connection, else the second cast, which is null if it is not one.
            if (this.Wire.Connections[0] is IFLDPartConnection)
            {
                return this.Wire.Connections[0] as IFLDPartConnection;
            }
            return this.Wire.Connections[1] as IFLDPartConnection;
        }

        public IFLDPinInstance GetPartPin()
        {
            IFLDPartConnection pcCon = GetPartConnection();
            IFLDPinInstance pin = null;
            // Null when GetPartConnection found no part connection.
            if (pcCon != null) { pin = pcCon.Pin; } return pin;
        }

        public IFLDPart GetPart()
        {
            IFLDPartConnection pcCon = GetPartConnection();
            IFLDPart part = null;
            if (pcCon != null) { part = pcCon.Part; } return part;
        }

        private FLDXRefLocationCreator GetNewXRefCreator()
        {
            // Reads Net.Dependency.CompileUnit, so Net and its dependency must be set before any
            // location lookup.
            return new FLDXRefLocationCreator( Net.Dependency.CompileUnit.RefID, Net, Net.Dependency.CompileUnit );
        }

        IIdent IReference.Operand
        {
            get { return m_Ident; }
            set { m_Ident = value; }
        }
        int IReference.UId
        {
            get { return UId; }
            // UId is read-only through this view; assigning it throws NotSupportedException.
            set { throw new NotSupportedException(); }
        }
        bool IReference.KeepAlive
        {
            get { return m_KeepAlive; }
            set { m_KeepAlive = value; }
        }
        DebugRequestFlags IReference.DebugRequest
        {
            get { return m_DebugRequestFlags; }
            set { m_DebugRequestFlags = value; }
        }
        ICollection<IDebugResponse> IReference.DebugResponse
        {
            get { return m_DebugResponse; }
        }
         

        IIdent VELVOTROMigrationLabel.Label
        {
            get { return Ident; }
            set { Ident = value; }
        }
        VELVOTROMigrationWire VELVOTROMigrationWireConnection.Wire
        {
            get { return (VELVOTROMigrationWire)Wire; }
        }
        bool VELVOTROMigrationWireConnection.Negated
        {
            // A reference is never negated, and setting Negated throws.
            get { return false; }
            set { throw new NotSupportedException(); }
        }
        VELVOTROMigrationLayer VELVOTROMigrationReference.Layer
        {
            get { return (VELVOTROMigrationLayer)Layer; }
        }


        CrossRefLocation VELVOTROMigrationReference.GetExpectedXRefLocation()
        {
            CrossRefLocation? location = ((IFLDReference)this).TryGetExpectedXRefLocation();
            // When no location can be computed, falls back to one built from this UId and the
            // compile unit's RefID as NetId.
            return location ?? new CrossRefLocation{ UId = UId, NetId = Net.Dependency.CompileUnit.RefID };
        }
        CrossRefLocation VELVOTROMigrationLabel.GetExpectedXRefLocation()
        {
            CrossRefLocation? location = ((IFLDLabel)this).TryGetExpectedXRefLocation();
            return location ?? new CrossRefLocation { UId = UId, NetId = Net.Dependency.CompileUnit.RefID };

        }


        IWireForGraph IWireConnectionForGraph.Wire
        {
            get { return (IWireForGraph) Wire; }
        }

        bool IReferenceForGraph.IsLayerCode
        {
            get
            {
                // A reference with no layer counts as layer code.
                if (Layer == null)
                {
                    return true;
                }
                return Layer.IsLayerCode;
            }
        }


        IFLDNetUpdateWire IFLDNetUpdateWireConnection.Wire
        {
            get { return (IFLDNetUpdateWire)Wire; }
            // The setter casts to IFLDWire, so the value must implement it or an
            // InvalidCastException is thrown.
            set { Wire = (IFLDWire)value; }
        }

        IFLDNetUpdateReferenceBuilderHelper IFLDNetUpdateReference.ReferenceBuilder
        {
            get { return (IFLDNetUpdateReferenceBuilderHelper)ReferenceBuilder; }
        }

        IFLDNetUpdateReference IFLDNetUpdateReference.CopyReferenceToNewReferenceWithIdent(int? newReferenceUId)
        {
            // The copying is done by UpdateElementHelper, and its result is cast back to the
            // net-update view.
            return (IFLDNetUpdateReference)UpdateElementHelper.CopyReferenceToNewReferenceWithIdent(this, newReferenceUId);
        }

        CrossRefLocation? IFLDNetUpdateReference.TryGetNewLocation()
        {
            // Same lookup as the IFLDReference version, but the creator is built from the
            // CompileUnit property.
            FLDXRefLocationCreator locCreator = new FLDXRefLocationCreator( CompileUnit.RefID, Net, CompileUnit );
            return locCreator.TryGetNewLocation((IFLDReference)this);
        }
    }
}
