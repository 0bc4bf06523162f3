/*
 * Wraps a call node for signature calculation, answering call queries from the source node, the
 * call's ident data access and, when given, an instance data block's ident data access. Which
 * constructor is used decides whether the instance-related properties can report an instance data
 * block.
 */
using System.Linq;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Section = global::Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section;
using IInstanceDBCallIdentDataAccess = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.IInstanceDBCallIdentDataAccess;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class FCallNodeInfo : FNodeInfo
    {
        /// <summary>
        /// Contains the ident data access of an instance data block in case of instance data block calls.
        /// </summary>
        private readonly IIdentDataAccess m_InstanceDataBlockIdentDataAccess;

        /// <summary>
        /// Leaves the instance data block access null, so CallHasInstanceDataBlock is false and
        /// InstanceDataBlockIdentDataAccess returns null.
        /// </summary>
        public FCallNodeInfo(IFNode sourceElement, IIdentDataAccess fCIdentDataAccess, IDataTypeMapper dataTypeMapper)
          : base(sourceElement, fCIdentDataAccess, dataTypeMapper)
        {
        }

        public FCallNodeInfo(IFNode sourceElement, IIdentDataAccess fBIdentDataAccess, IDataTypeMapper dataTypeMapper, IIdentDataAccess dbIdentDataAccess)
          : base(sourceElement, fBIdentDataAccess, dataTypeMapper)
        {
            m_InstanceDataBlockIdentDataAccess = dbIdentDataAccess;
        }

        public override bool IsCall => m_SourceElement.IsCall;
        public override bool IsUserCall => m_SourceElement.IsUserCall;
        public override bool IsLibraryCall => m_SourceElement.IsLibraryCall;
        /// <summary>
        /// Yields null when the called block is not an IFBlock.
        /// </summary>
        public override IFBlock CalledBlock => ((ICallIdentDataAccess)IdentDataAccess).CalledBlock as IFBlock;
        public override bool CallHasEn => m_SourceElement.IsCall && m_SourceElement.Connections.HasEnableInput;
        /// <summary>
        /// True only for a call built with the four-argument constructor and a non-null
        /// dbIdentDataAccess.
        /// </summary>
        public override bool CallHasInstanceDataBlock => IsCall && m_InstanceDataBlockIdentDataAccess != null;
        public override bool CallHasMultiInstance => IsCall && ((IInstanceDBCallIdentDataAccess)m_InstanceDataBlockIdentDataAccess).IsMultiInstAccess;
        public override IIdentDataAccess InstanceDataBlockIdentDataAccess => CallHasInstanceDataBlock ? m_InstanceDataBlockIdentDataAccess : null;

        /// <summary>
        /// Compares connected outputs with the Output section of the compile interface, e.g. three
        /// declared outputs with two connected gives true for a library call.
        /// </summary>
        public override bool HasPotentialRoutableOutput => IsLibraryCall && m_SourceElement.Connections.Outputs.Count() < m_SourceElement.Connections.CompileInterface.GetSection(Section.Output).Children.Count();
    }
}
