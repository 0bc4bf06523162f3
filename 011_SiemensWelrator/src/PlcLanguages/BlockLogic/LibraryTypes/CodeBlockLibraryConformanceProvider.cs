/*
 * Works out which library-conformance flags apply to a code block and stores them in the block's
 * loadable binary. UpdateLibraryConformance registers with the block's ident manager, runs a
 * series of checks, ORs a flag into the result for each finding and writes the result through the
 * LibraryConformance setter. The getter reads the stored flags and adds an ErroneousSupervision
 * flag that it computes on every read. The boolean properties each test one flag, and the Set
 * methods read the flags, add one and write them back. The supervision manager is loaded on first
 * use and cached.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SyntaxCheck;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
	public sealed class CodeBlockLibraryConformanceProvider : LibraryConformanceProviderBase, ILibraryConformanceProvider
	{
		/// <summary>
		/// Name of the F-system property that CheckIsFailSafeClassified reads from the block.
		/// </summary>
		internal const string s_FailSafePropertyName = "CanBecomeLibraryType";
		/// <summary>
		/// Cache for SupervisionManager; if TryLoadDlc returns null it stays null, so the load is
		/// tried again on each access.
		/// </summary>
		private ISupervisionManager m_SupervisionManager;
		public CodeBlockLibraryConformanceProvider(ICodeBlock iecplObject, ILibraryTypeHelperFacade libraryTypeHelperFacade = null) : base(iecplObject, libraryTypeHelperFacade)
		{
		}
		public bool IsFailSafeClassified
		{
			get
			{
				// Is also true when the getter returns None, which it does when the object type is
				// not enabled or there is no loadable binary.
				return !LibraryConformance.HasFlag(LibraryConformanceState.FailSafeNotClassified);
			}
		}
		public bool HasSingleInstanceCall
		{
			get
			{
				return LibraryConformance.HasFlag(LibraryConformanceState.SingleInstanceCall);
			}
		}
		public bool HasAccessToGlobalDB
		{
			get
			{
				return LibraryConformance.HasFlag(LibraryConformanceState.AccessToGlobalDB);
			}
		}
		public bool HasAccessToGlobalTag
		{
			get
			{
				return LibraryConformance.HasFlag(LibraryConformanceState.AccessToGlobalTag);
			}
		}
		public bool IsCalleeRenumberingPossible
		{
			get
			{
				// Reads as true while the flag is absent; SetCalleeRenumberingNotPossible is what
				// sets this flag.
				return !LibraryConformance.HasFlag(LibraryConformanceState.CalleeRenumberingPossible);
			}
		}
		public bool HasRegisterOrMemoryIndirectAccess
		{
			get
			{
				return LibraryConformance.HasFlag(LibraryConformanceState.RegisterOrMemoryIndirectAccess);
			}
		}
		public bool IsProdiagFB
		{
			get
			{
				return LibraryTypeHelperFacade.IsProdiagCodeBlock(IECPLObject.CoreObject);
			}
		}
		public bool HasErroneousSupervision
		{
			get
			{
				// Runs the supervision syntax checks on every read rather than using the stored
				// flags.
				return CheckHasErroneousSupervision();
			}
		}
		private ISupervisionManager SupervisionManager
		{
			get
			{
				return m_SupervisionManager ?? (m_SupervisionManager = IECPLObject.DlcLocater().TryLoadDlc<ISupervisionManager>("Siemens.Welrator.Lang.ProDiagSv.DOL.Services.SupervisionManager"));
			}
		}
		public override LibraryConformanceState LibraryConformance
		{
			get
			{
				// Stays None when the object type is not enabled or the block has no loadable
				// binary.
				LibraryConformanceState libraryConformanceState = LibraryConformanceState.None;
				if (CheckHasEnabledObjectType())
				{
					IBaseLoadableBinary baseLoadableBinary = IECPLObject.LoadableBinary;
					if (baseLoadableBinary != null)
					{
						libraryConformanceState = baseLoadableBinary.LibraryConformance;
						// This flag is not read from the binary but added on each read; because
						// the Set methods write back what this getter returns, it then becomes
						// stored as well.
						if (CheckHasErroneousSupervision())
						{
							libraryConformanceState |= LibraryConformanceState.ErroneousSupervision;
						}
					}
				}
				return libraryConformanceState;
			}
			set
			{
				// Writes are dropped without notice under the same conditions that make the getter
				// return None.
				if (CheckHasEnabledObjectType())
				{
					IBaseLoadableBinary baseLoadableBinary = IECPLObject.LoadableBinary;
					if (baseLoadableBinary != null)
					{
						baseLoadableBinary.LibraryConformance = value;
					}
				}
			}
		}
		public override void UpdateLibraryConformance(bool refreshWithUpToDate = false)
		{
			if (CheckHasEnabledObjectType())
			{
				LibraryConformanceState libraryConformanceState = LibraryConformanceState.None;
				IIdentManager identManager = (IIdentManager)IECPLObject.IdentManager;
				// Disposing the registration ends it, including on the early return below, and
				// every check that takes identManager runs inside this scope.
				using (identManager.Register(IdentManagerRegisterMode.External))
				{
					if (!CheckIsUpToDate())
					{
						// On a refresh of a block that is not up to date, the stored state is
						// cleared to None and the remaining checks are skipped.
						if (refreshWithUpToDate)
						{
							LibraryConformance = LibraryConformanceState.None;
							return;
						}
						libraryConformanceState |= LibraryConformanceState.NotUpToDate;
					}
					if (!CheckIsSupported())
					{
						libraryConformanceState |= LibraryConformanceState.NotSupported;
					}
					if (CheckIsLibraryElement())
					{
						libraryConformanceState |= LibraryConformanceState.LibraryElement;
					}
					if (!CheckIsFailSafeClassified())
					{
						libraryConformanceState |= LibraryConformanceState.FailSafeNotClassified;
					}
					if (CheckHasSingleInstanceCall(identManager))
					{
						libraryConformanceState |= LibraryConformanceState.SingleInstanceCall;
					}
					if (CheckHasAccessToGlobalDB(identManager))
					{
						libraryConformanceState |= LibraryConformanceState.AccessToGlobalDB;
					}
					if (CheckHasAccessToGlobalTag(identManager))
					{
						libraryConformanceState |= LibraryConformanceState.AccessToGlobalTag;
					}
					if (CheckVersionHasDifferentNamespaceThanTheType())
					{
						libraryConformanceState |= LibraryConformanceState.VersionHasDifferentNamespaceThanTheType;
					}
					// Only the first branch that matches applies, so the two external-dependency
					// checks run only when there is no direct global-constant access; direct
					// access found in the interface yields both HasAccessToGlobalConstant and the
					// other-namespaces flag.
					bool hasAccessToGlobalConstantInInterface;
					if (CheckHasAccessToGlobalConstant(out hasAccessToGlobalConstantInInterface))
					{
						libraryConformanceState |= LibraryConformanceState.HasAccessToGlobalConstant;
						if (hasAccessToGlobalConstantInInterface)
						{
							libraryConformanceState |= LibraryConformanceState.HasIndirectAccessToGlobalConstantInInterfaceOfDependenciesToElementsFromOtherNamespaces;
						}
					}
					else if (CheckHasAccessToGlobalConstantInInterfaceOfExternalInterfaceDependency())
					{
						libraryConformanceState |= LibraryConformanceState.HasIndirectAccessToGlobalConstantInInterfaceOfDependenciesToElementsFromOtherNamespaces;
					}
					else if (CheckHasIndirectAccessToGlobalConstantInInterfaceOfExternalCallDependency())
					{
						libraryConformanceState |= LibraryConformanceState.HasIndirectAccessToGlobalConstantInInterfaceOfDependenciesToTheInstanceDataBlockFromOtherNamespaces;
					}
				}
				// An empty result is stored as Conformant, so within this method None is written
				// only on the refresh path above.
				if (libraryConformanceState == LibraryConformanceState.None)
				{
					libraryConformanceState = LibraryConformanceState.Conformant;
				}
				LibraryConformance = libraryConformanceState;
			}
		}
		public void SetCalleeRenumberingNotPossible()
		{
			if (CheckHasEnabledObjectType())
			{
				// The value read here may carry the computed ErroneousSupervision flag, which is
				// then written back along with the new one.
				LibraryConformanceState libraryConformanceState = LibraryConformance;
				libraryConformanceState |= LibraryConformanceState.CalleeRenumberingPossible;
				LibraryConformance = libraryConformanceState;
			}
		}
		public void SetAccessToGlobalTag()
		{
			if (CheckHasEnabledObjectType())
			{
				LibraryConformanceState libraryConformanceState = LibraryConformance;
				libraryConformanceState |= LibraryConformanceState.AccessToGlobalTag;
				LibraryConformance = libraryConformanceState;
			}
		}
		public void SetAccessToGlobalDB()
		{
			if (CheckHasEnabledObjectType())
			{
				LibraryConformanceState libraryConformanceState = LibraryConformance;
				libraryConformanceState |= LibraryConformanceState.AccessToGlobalDB;
				LibraryConformance = libraryConformanceState;
			}
		}
		public void SetRegisterOrMemoryIndirectAccess()
		{
			if (CheckHasEnabledObjectType())
			{
				LibraryConformanceState libraryConformanceState = LibraryConformance;
				libraryConformanceState |= LibraryConformanceState.RegisterOrMemoryIndirectAccess;
				LibraryConformance = libraryConformanceState;
			}
		}
		private bool CheckIsFailSafeClassified()
		{
			return InternalUtilities.GetFSystemProperty((IBlock)IECPLObject, s_FailSafePropertyName, true);
		}
		/// <summary>
		/// Returns true as soon as any IAufDBBlock ident has a location that is not hidden; idents
		/// whose locations are all hidden do not count.
		/// </summary>
		private static bool CheckHasSingleInstanceCall(IIdentManager identManager)
		{
			foreach (IAufDBBlock aufDBBlock in identManager.EnumerateIdents<IAufDBBlock>())
			{
				foreach (CrossRefLocation crossRefLocation in aufDBBlock.Locations)
				{
					if (!crossRefLocation.Hidden)
					{
						return true;
					}
				}
			}
			return false;
		}
		private static bool CheckHasAccessToGlobalDB(IIdentManager identManager)
		{
			// Any IDepDBBlock or IGlobalAccess ident is enough for true; only then are the
			// IAufDBBlock idents examined.
			IEnumerable<IIdent> enumerable = identManager.EnumerateIdents<IDepDBBlock>();
			if (enumerable.Any<IIdent>())
			{
				return true;
			}
			IEnumerable<IIdent> enumerable2 = identManager.EnumerateIdents<IGlobalAccess>();
			if (enumerable2.Any<IIdent>())
			{
				return true;
			}
			// With at least one IAufDBBlock ident, the result is the opposite of
			// CheckHasSingleInstanceCall; with none, it is false. An ident with no locations
			// counts as all hidden.
			bool anyInstanceDB = false;
			bool allLocationsHidden = true;
			IEnumerable<IIdent> enumerable3 = identManager.EnumerateIdents<IAufDBBlock>();
			foreach (IIdent ident in enumerable3)
			{
				anyInstanceDB = true;
				using (IEnumerator<CrossRefLocation> enumerator2 = ident.Locations.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						if (!enumerator2.Current.Hidden)
						{
							allLocationsHidden = false;
							break;
						}
					}
				}
				// Example: two IAufDBBlock idents, the first with only hidden locations and the
				// second with one visible location, end the loop here and give false.
				if (!allLocationsHidden)
				{
					break;
				}
			}
			return anyInstanceDB && allLocationsHidden;
		}
		private static bool CheckHasAccessToGlobalTag(IIdentManager identManager)
		{
			bool hasGlobalTagAccess = false;
			IdentManagerExternalReferences externalReferenceTypes = identManager.GetExternalReferenceTypes();
			// Any one of these five reference kinds in the returned set is enough for true.
			if ((externalReferenceTypes & (IdentManagerExternalReferences.Inputs | IdentManagerExternalReferences.Outputs | IdentManagerExternalReferences.InOuts | IdentManagerExternalReferences.BitMerkers | IdentManagerExternalReferences.WordMerkers)) != IdentManagerExternalReferences.None)
			{
				hasGlobalTagAccess = true;
			}
			return hasGlobalTagAccess;
		}
		private bool CheckHasErroneousSupervision()
		{
			// The check applies only to Plus PLCs and is skipped when the supervision manager
			// cannot be loaded.
			if (IECPLObject.PLC.IsPlusPLC && SupervisionManager != null)
			{
				IEnumerable<IBlockTypeSupervision> blockTypeSupervisionsForBlock = SupervisionManager.GetBlockTypeSupervisionsForBlock(IECPLObject.CoreObject);
				using (IEnumerator<IBlockTypeSupervision> enumerator = blockTypeSupervisionsForBlock.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						IBlockTypeSupervision blockTypeSupervision = enumerator.Current;
						IEnumerable<ISupervisionErrorInfo> enumerable = blockTypeSupervision.SupervisionSyntaxCheckMediator.CheckSupervision(blockTypeSupervision);
						foreach (ISupervisionErrorInfo supervisionErrorInfo in enumerable)
						{
							// Stops at the first error state other than Ok, so the remaining
							// supervisions are not checked.
							if (supervisionErrorInfo.ErrorState != ErrorState.Ok)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}
	}
}
