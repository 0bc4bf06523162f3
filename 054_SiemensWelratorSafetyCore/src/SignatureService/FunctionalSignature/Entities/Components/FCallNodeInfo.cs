using System;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using IInstanceDBCallIdentDataAccess = global::Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.IInstanceDBCallIdentDataAccess;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
	/// <summary>
	/// Describes a call node: callee, enable input, instance data block and outputs that may still
	/// be routed.
	/// </summary>
	internal class FCallNodeInfo : FNodeInfo
	{
		private readonly IIdentDataAccess m_InstanceDataBlockIdentDataAccess;

		/// <summary>
		/// Without a DB ident access, CallHasInstanceDataBlock is always false.
		/// </summary>
		public FCallNodeInfo(
			IFNode sourceElement,
			IIdentDataAccess fCIdentDataAccess,
			IDataTypeMapper dataTypeMapper) : base(
												sourceElement,
												fCIdentDataAccess,
												dataTypeMapper)
		{
		}

		public FCallNodeInfo(
			IFNode sourceElement,
			IIdentDataAccess fBIdentDataAccess,
			IDataTypeMapper dataTypeMapper,
			IIdentDataAccess dbIdentDataAccess) : base(
												sourceElement,
												fBIdentDataAccess,
												dataTypeMapper)
		{
			this.m_InstanceDataBlockIdentDataAccess = dbIdentDataAccess;
		}

		public override bool IsCall
		{
			get { return m_SourceElement.IsCall; }
		}

		public override bool IsUserCall
		{
			get { return m_SourceElement.IsUserCall; }
		}

		public override bool IsLibraryCall
		{
			get { return m_SourceElement.IsLibraryCall; }
		}

		public override string CalleeName
		{
			get
			{
				if (IsCall)
				{
					// Non-call nodes give an empty callee name.
					return IdentNameFormatter.GetCleanName(m_SourceElement.Ident.VariableName);
				}
				return string.Empty;
			}
		}

		public override IOfflineBlockBase CalledBlock
		{
			get
			{
				// IdentDataAccess must implement ICallIdentDataAccess, otherwise the cast throws.
				// A called block that is not an IFBlock gives null.
				return ((ICallIdentDataAccess)this.IdentDataAccess).CalledBlock as IFBlock;
			}
		}

		public override bool CallHasEn
		{
			get
			{
				return m_SourceElement.IsCall && m_SourceElement.Connections.HasEnableInput;
			}
		}

		public override bool CallHasInstanceDataBlock
		{
			get
			{
				return IsCall && m_InstanceDataBlockIdentDataAccess != null;
			}
		}

		public override bool CallHasMultiInstance
		{
			get
			{
				// The cast runs only after CallHasInstanceDataBlock is true, so a null DB access
				// is never cast.
				return CallHasInstanceDataBlock && ((IInstanceDBCallIdentDataAccess)this.m_InstanceDataBlockIdentDataAccess).IsMultiInstAccess;
			}
		}

		public override IIdentDataAccess InstanceDataBlockIdentDataAccess
		{
			// Returns null for non-call nodes even when a DB access was given.
			get { return CallHasInstanceDataBlock ? m_InstanceDataBlockIdentDataAccess : null;}
		}

        /// <summary>
        /// Only library calls count. The test compares connected outputs with every child of the
        /// OUT section: three OUT entries with two connected gives true, and with three connected
        /// gives false.
        /// </summary>
        public override bool HasPotentialRoutableOutput
        {
            get
            {
				// Problem routable outputs: if the call is connected with less outputs than FB-interface has routable ones, there might be outputs left, which
				// could be routed, such as an output with initial value. Solution: take already routed outputs into account, by counting existing connections.
				// For instance: 'FLY_MONITOR_F' has 3 routable outputs, but just two of them can be routed at a time.
				return this.IsLibraryCall && m_SourceElement.Connections.Outputs.Count() < m_SourceElement.Connections.CompileInterface.GetSection(Section.Output).Children.Count();
            }
        }
    }
}
