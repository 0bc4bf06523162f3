/*
 * Represents one row of a call-structure grid: a block, an instance DB or an unresolved reference
 * reached from a parent row. It supplies the grid with the row's name, address, tooltips, icon
 * states, string columns and child collection. Address, Name, Duplicate and LocalDataRequirement
 * are worked out on first read and kept in fields, and reading Name or Address can also reassign
 * XRefBlockType from the ident's block class. GetAttributeState picks a numeric icon id from the
 * DirtyFlag bits, TobeCompiled, BlockUsed, the hierarchy level and XRefBlockType, and GetAttribute
 * turns icon names like these into images through the factory. GetChildren builds a CallCollection
 * for the next level, while HasChildren scans the block's callees, interface usages and idents to
 * decide whether the row can expand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.CrossReference.Interfaces;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using IDomainGridObjectCollection = Siemens.Automation.DomainServices.IDomainGridObjectCollection;
using Siemens.Automation.DomainServices;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
	/// <summary>
	/// The debugger shows the DebuggerDisplay member's text for this item without surrounding
	/// quotes (nq).
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay,nq}")]
	class CallTreeItem : PSGridObjectBase
	{
		/// <summary>
		/// The filter given to the constructor; its CheckConsistency and CombineMultipleCalls flags
		/// gate the consistency checks in GetAttributeState and the call-count and details handling
		/// in GetStringAttribute.
		/// </summary>
		internal ICallStructureFilter CallFilter
		{
			get { return m_CallFilter; }
			set { m_CallFilter = value; }
		}

		/********************************************************************
		* Private Variables
		********************************************************************/
		private PSConstants.XRefCallBlockType									m_XRefBlockType;
		private ICallStructureFilter											m_CallFilter;
		/// <summary>
		/// Backing field for InstanceDbIdent; the getter hides it once the referenced block reports
		/// IsDeleted.
		/// </summary>
		private IDBBlock														m_InstanceDbIdent;
		/// <summary>
		/// Set once Duplicate has run its lookup, so later reads return m_DuplicateState without
		/// searching the program again. It is set only when a factory and target program exist and
		/// the block type allows a lookup, so in the other cases the check is tried again on every
		/// read.
		/// </summary>
		private bool															m_ObjectIsCached = false;
		/// <summary>
		/// Result of the duplicate-address lookup; it stays false for rows that are never checked.
		/// </summary>
		private bool															m_DuplicateState = false;

		/********************************************************************
		* InstanceDB/Ident
		********************************************************************/
		internal IDBBlock InstanceDbIdent
		{
			get
			{
				// Deleted instance DBs read as null, so callers only need a null check.
				if (m_InstanceDbIdent == null || m_InstanceDbIdent.IsDeleted) return null;
				return m_InstanceDbIdent;
			}
			set { m_InstanceDbIdent = value; }
		}

		internal override bool Duplicate
		{
			get
			{
				// True when the row's address matches more than one block in the target program.
				// SFB, SFC and IndirectDBAccess rows are never checked and always report false.
				if (!m_ObjectIsCached)	//Just evaluate if not already found
				{
					if (CallFactory != null && CallFactory.FrameInformation.TargetProgram != null &&
						XRefBlockType != PSConstants.XRefCallBlockType.SFB && XRefBlockType != PSConstants.XRefCallBlockType.SFC && XRefBlockType != PSConstants.XRefCallBlockType.IndirectDBAccess)
					{
						// The flag is set before the TRef test, so a target that is a TRef leaves
						// the result false and is not looked at again.
						m_ObjectIsCached = true;
						ICoreObject[] targets = { CallFactory.FrameInformation.TargetProgram };
						if (targets[0] != null && !targets[0].IsTRef)
						{
							if (XRefBlockType == PSConstants.XRefCallBlockType.InstanceDB)
							{
								// Instance DB addresses come from CreateAddress as "caller,
								// callee", for example "FB10, DB3". Splitting on ',' gives "FB10"
								// and " DB3", with the leading space kept, and the row counts as a
								// duplicate if either half matches more than one block.
								string[] split = Address.Split(',');
								if (split.Length == 2)
								{
									m_DuplicateState = IsDuplicate(targets, split[0]);
									m_DuplicateState |= IsDuplicate(targets, split[1]);
								}
								else
								{
									// Any other comma count, none or more than one, checks the
									// whole address as a single string.
									m_DuplicateState = IsDuplicate(targets, Address);
								}
							}
							else
							{
								m_DuplicateState = IsDuplicate(targets, Address);
							}
						}
					}
				}
				return m_DuplicateState;
			}
		}

		internal override string Details
		{
			// Holds the location text written by SetDetailString or assigned through the setter.
			get { return m_Details; }
			set { m_Details = value; }
		}

		internal override int LocalDataRequirement
		{
			get
			{
				// Computed only while the stored value is zero or negative and a loadable binary
				// exists. A block that really has zero local data therefore reads its binary again
				// on every access.
				if (m_LocalDataRequirement <= 0 && CoreIecplObject != null)
				{
					ICodeBlock codeBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(CoreIecplObject) as ICodeBlock;
					if (codeBlock != null && ((IIECPLObject)codeBlock).LoadableBinary != null)
					{
						// When IsPlusPLC is set, the binary carries both a classic and a Nena area
						// and the two are added, for example 20 classic plus 12 Nena gives 32.
						// Otherwise only the classic length is used.
						if (codeBlock.PLC.IsPlusPLC)
						{
							IPlusLoadableCodeBlockBinary binaryWithNenaArea = (IPlusLoadableCodeBlockBinary)((IIECPLObject)codeBlock).LoadableBinary;
							m_LocalDataRequirement = binaryWithNenaArea.LocalClassicDataLength;
							m_LocalDataRequirement += binaryWithNenaArea.LocalNenaDataLength;
						}
						else
						{
							m_LocalDataRequirement = ((IClassicLoadableBinary)((IIECPLObject)codeBlock).LoadableBinary).LocalClassicDataLength;
						}
					}
				}
				return m_LocalDataRequirement;
			}
			set { m_LocalDataRequirement = value; }
		}

		internal CallFactory CallFactory
		{
			// Explicit cast of the base Factory, so it throws InvalidCastException if the factory
			// is not a CallFactory.
			get { return (CallFactory)Factory; }
		}

		internal PSConstants.XRefCallBlockType XRefBlockType
		{
			get { return m_XRefBlockType; }
			set { m_XRefBlockType = value; }
		}


		/********************************************************************
		* Constructor
		********************************************************************/
		internal CallTreeItem(IDomainGridObjectFactory callFactory, IWorkingContext workingContext, ICallStructureFilter filter)
			: base(callFactory, workingContext)
		{
			// These argument checks run after the base constructor has already been handed the
			// same arguments.
			if (callFactory == null)
				throw new ArgumentNullException("callFactory");
			if (workingContext == null)
				throw new ArgumentNullException("workingContext");
			if (filter == null)
				throw new ArgumentNullException("filter");

			CallFilter = filter;
			WorkingContext = workingContext;
			Factory = callFactory;
			// Clears the duplicate cache so the first read of Duplicate performs the lookup.
			m_ObjectIsCached = false;
		}

		/********************************************************************
		* GetTooltip
		********************************************************************/
		public override string GetTooltip(string attributeId)
		{
			// For the tree column the checks run in priority order and the first match wins:
			// interface change, timestamp bits, compile needed, unused top-level row, TRef,
			// duplicate. Each text is prefixed with Address.
			if (attributeId == "CallStructureTree")
			{
				// This is an exact equality test, not a bit test, so a DirtyFlag that combines
				// RELINTERFACE_STATE with other bits skips this tooltip.
				if (DirtyFlag == IdentStates.RELINTERFACE_STATE)
				{
					return Address + " " + CallFactory.ResourceManager.GetString("ToolTip.InterfaceChange");
				}
				else if ((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT) == IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT ||
					(DirtyFlag & IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) == IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE ||
					(DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED) == IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED)
				{
					return Address + " " + CallFactory.ResourceManager.GetString("ToolTip.TimestampConflict");
				}
				else if (TobeCompiled)
				{
					return Address + " " + CallFactory.ResourceManager.GetString("ToolTip.Compile");
				}
				else if (!BlockUsed && this.HierarchyLevel == 0)
				{
					// Unused top-level rows get a "DB not used" text for data blocks and a "not
					// called" text for every other kind.
					if (CoreIecplObject != null && CoreIecplObject.IsTypeOf(DataBlockData.FullName))
					{
						return Address + " " + CallFactory.ResourceManager.GetString("ToolTip.DBNotUsed");
					}
					return Address + " " + CallFactory.ResourceManager.GetString("ToolTip.NotCalled");
				}
				else if (CoreIecplObject != null && CoreIecplObject.IsTRef)
				{
					return Address + " " + CallFactory.ResourceManager.GetString("ToolTip.NotExist");
				}
				else if (Duplicate)
				{
					return Address + " " + CallFactory.ResourceManager.GetString("ToolTip.Duplicates");
				}
			}
			else if (attributeId == "Address" && Duplicate)
			{
				// For duplicate rows the address column shows the row's name as its tooltip, which
				// tells apart entries that share one address.
				return Name;
			}
			else if (attributeId == "IconColumn")
			{
				// Only CALL operations with RecFlag set get a tooltip; a plain non-recursive CALL
				// falls through to the empty string.
				if (OperationId == (long)PSConstants.CallIconId.CALL && RecFlag)
				{
					return CallFactory.ResourceManager.GetString("ToolTip.RecCall");
				}
				else if (OperationId == (long)PSConstants.CallIconId.UC)
				{
					if (RecFlag)
					{
						return CallFactory.ResourceManager.GetString("ToolTip.RecUCCall");
					}
					return CallFactory.ResourceManager.GetString("ToolTip.UCCall");
				}
				else if (OperationId == (long)PSConstants.CallIconId.CC)
				{
					if (RecFlag)
					{
						return CallFactory.ResourceManager.GetString("ToolTip.RecCCCall");
					}
					return CallFactory.ResourceManager.GetString("ToolTip.CCCall");
				}
			}
			// Every case not matched above, including other attribute ids, yields an empty string
			// rather than null.
			return String.Empty;
		}

		public override long GetAttributeState(string attributeId)
		{
			// With no attribute id, factory or target program, or with a program being deleted,
			// every attribute reports state 0.
			if (attributeId == null || CallFactory == null || CallFactory.FrameInformation == null || CallFactory.FrameInformation.TargetProgram == null ||
				CallFactory.FrameInformation.TargetProgram.IsDeleting || CallFactory.FrameInformation.TargetProgram.IsDeleted)
			{
				return 0L;
			}

			// Recursive calls map each operation to its recursive icon; any operation not listed
			// falls back to CallRec.
			if (attributeId.Equals("IconColumn") && this.RecFlag)
			{
				switch ((PSConstants.CallIconId)OperationId)
				{
					case PSConstants.CallIconId.CALL:
						return Convert.ToInt64(PSConstants.CallIconId.CallRec);
					case PSConstants.CallIconId.UC:
						return Convert.ToInt64(PSConstants.CallIconId.UcRec);
					case PSConstants.CallIconId.CC:
						return Convert.ToInt64(PSConstants.CallIconId.CcRec);
					default:
						return Convert.ToInt64(PSConstants.CallIconId.CallRec);
				}
			}
			else if (attributeId.Equals("IconColumn") && OperationId == Convert.ToInt64(PSConstants.CallIconId.UC))
				return Convert.ToInt64(PSConstants.CallIconId.UC);
			else if (attributeId.Equals("IconColumn") && OperationId == Convert.ToInt64(PSConstants.CallIconId.CC))
				return Convert.ToInt64(PSConstants.CallIconId.CC);
			else if (attributeId.Equals("CallStructureTree"))
			{
				// With consistency checking on, and no compile state already set by an event,
				// TobeCompiled is evaluated again here. A changed callee interface in the parent's
				// check results replaces DirtyFlag entirely with RELINTERFACE_STATE, dropping any
				// other bits, so reading this state also changes it.
				if (CallFilter != null && CallFilter.CheckConsistency && CoreIecplObject != null && !CompileStateChangedByEvent)
				{
					TobeCompiled = CheckConsistency(CoreIecplObject);
					bool interfaceChanged = CheckInterfaceChangedOfCallee(Ident);
					if (interfaceChanged)
						DirtyFlag = IdentStates.RELINTERFACE_STATE;
				}

				// Top-level rows other than DBFromUDT take their icon from this block. When
				// compiling is needed the order is unused DB, timestamp conflict, used block and
				// finally unreferenced block. Otherwise a timestamp conflict comes first, split by
				// BlockUsed, then a used block, else BlockNotReferencedByOB.
				if (HierarchyLevel == 0 && CoreIecplObject != null && XRefBlockType != PSConstants.XRefCallBlockType.DBFromUDT)
				{
					if (TobeCompiled)
					{
						if (CoreIecplObject.IsTypeOf(DataBlockData.FullName) && !BlockUsed)
						{
							return Convert.ToInt64(PSConstants.CallIconId.CompileDBNotReferencedByOB);
						}
						else if ((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT) == IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT ||
							((DirtyFlag & IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) == IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) ||
							((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED) == IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED))
						{
							return Convert.ToInt64(PSConstants.CallIconId.FirstLevelTimestampConflict);
						}
						else if (BlockUsed)
						{
							return Convert.ToInt64(PSConstants.CallIconId.CompileFirstLevelBlock);
						}
						return Convert.ToInt64(PSConstants.CallIconId.CompileBlockNotReferencedByOB);
					}
					else
					{
						if ((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT) == IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT ||
							((DirtyFlag & IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) == IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) ||
							((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED) == IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED))
						{
							if (BlockUsed) return Convert.ToInt64(PSConstants.CallIconId.FirstLevelTimestampConflict);
							return Convert.ToInt64(PSConstants.CallIconId.BlockNotReferencedByOBTimeStampConflict);
						}
						else if (BlockUsed)
						{
							return Convert.ToInt64(PSConstants.CallIconId.FirstLevelOB);
						}
					}
					return Convert.ToInt64(PSConstants.CallIconId.BlockNotReferencedByOB);
				}
				else if (XRefBlockType == PSConstants.XRefCallBlockType.InstanceDB)
				{
					// compilStateDB is true when the instance DB itself needs compiling or its
					// interface timestamp disagrees with its FB or UDT. It is evaluated only when
					// consistency checking is on and otherwise stays false.
					bool compilStateDB = false;
					if (CallFilter != null && CallFilter.CheckConsistency)
					{
						compilStateDB = GetDbCompileState();
						if (compilStateDB == false)
							compilStateDB = CheckInterfaceTimestampOfDbFromFbOrUdt(InstanceDB);
					}

					// Precedence runs from timestamp bits, to interface conflict or missing
					// interface, to the TobeCompiled and compilStateDB table. For example,
					// TobeCompiled true with compilStateDB false gives CompileFBNotDB, and both
					// false give FBIDB.
					if (((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT) == IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT) ||
						((DirtyFlag & IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) == IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) ||
						((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED) == IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED))
					{
						return Convert.ToInt64(PSConstants.CallIconId.TimestampConflictInstanceDB);
					}
					else if (((DirtyFlag & IdentStates.RELINTERFACE_STATE) == IdentStates.RELINTERFACE_STATE) ||
						((DirtyFlag & IdentStates.INTERFACE_MISSING) == IdentStates.INTERFACE_MISSING))
					{
						if (TobeCompiled) return Convert.ToInt64(PSConstants.CallIconId.InstanceDBConflictAndCompile);
						return Convert.ToInt64(PSConstants.CallIconId.InstanceDBConflict);
					}
					else if ((TobeCompiled) && (compilStateDB))
					{
						return Convert.ToInt64(PSConstants.CallIconId.CompileFBDB);
					}
					else if ((TobeCompiled) && (!compilStateDB))
					{
						return Convert.ToInt64(PSConstants.CallIconId.CompileFBNotDB);
					}
					else if ((!TobeCompiled) && (compilStateDB))
					{
						return Convert.ToInt64(PSConstants.CallIconId.InstanceDBConflict);
					}
					return Convert.ToInt64(PSConstants.CallIconId.FBIDB);
				}
				else if (XRefBlockType == PSConstants.XRefCallBlockType.MultiInstanceDB)
				{
					// Same order as for instance DBs, except that an interface change combined
					// with compiling is tested before the plain conflict. A missing interface with
					// compiling therefore shows MultiInstanceDBConflict, not the compile variant.
					if ((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT) == IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT ||
						((DirtyFlag & IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) == IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) ||
						((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED) == IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED))
					{
						return Convert.ToInt64(PSConstants.CallIconId.TimestampConflictMultiInstanceDB);
					}
					else if (((DirtyFlag & IdentStates.RELINTERFACE_STATE) == IdentStates.RELINTERFACE_STATE) && (TobeCompiled))
					{
						return Convert.ToInt64(PSConstants.CallIconId.MultiInstanceDBConflictAndCompile);
					}
					else if (((DirtyFlag & IdentStates.RELINTERFACE_STATE) == IdentStates.RELINTERFACE_STATE) ||
						((DirtyFlag & IdentStates.INTERFACE_MISSING) == IdentStates.INTERFACE_MISSING))
					{
						return Convert.ToInt64(PSConstants.CallIconId.MultiInstanceDBConflict);
					}
					else if (TobeCompiled)
					{
						return Convert.ToInt64(PSConstants.CallIconId.CompileMultiInstanceDB);
					}
					return Convert.ToInt64(PSConstants.CallIconId.MultiInstanceDB);
				}
				else if (XRefBlockType == PSConstants.XRefCallBlockType.DBFromUDT)
				{
					// Top-level DBFromUDT rows were excluded from the branch above, so level 0 is
					// handled here. Any inconsistency or any dirty bit turns the icon into a
					// compile-DB icon, using the top-level variant at level 0.
					bool compilStateDB = false;
					if (CallFilter != null && CallFilter.CheckConsistency)
					{
						compilStateDB = CheckConsistency(CoreIecplObject);
						if (compilStateDB == false) compilStateDB = CheckInterfaceTimestampOfDbFromFbOrUdt(CoreIecplObject);
					}

					if (compilStateDB ||
						((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT) == IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT) ||
						((DirtyFlag & IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) == IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) ||
						((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED) == IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED) ||
						((DirtyFlag & IdentStates.RELINTERFACE_STATE) == IdentStates.RELINTERFACE_STATE) ||
						((DirtyFlag & IdentStates.INTERFACE_MISSING) == IdentStates.INTERFACE_MISSING))
					{
						if (this.HierarchyLevel == 0)
							return Convert.ToInt64(PSConstants.CallIconId.CompileDBNotReferencedByOB);
						return Convert.ToInt64(PSConstants.CallIconId.CompileDB);
					}
					else if (this.HierarchyLevel == 0)
					{
						return Convert.ToInt64(PSConstants.CallIconId.BlockNotReferencedByOB);
					}
					return Convert.ToInt64(PSConstants.CallIconId.DB);
				}
				else if (XRefBlockType == PSConstants.XRefCallBlockType.Interface)
				{
					return Convert.ToInt64(PSConstants.CallIconId.Interface);
				}
				else if (XRefBlockType == PSConstants.XRefCallBlockType.TRef)
				{
					return Convert.ToInt64(PSConstants.CallIconId.Tref);
				}
				else if (XRefBlockType == PSConstants.XRefCallBlockType.LibraryInstanceDB)
				{
					// CoreIecplObject is replaced with the instance DB on every evaluation, so
					// later reads of Address, children and icons for this row work on that DB.
					this.CoreIecplObject = this.InstanceDB;
					if (this.TobeCompiled)
						return Convert.ToInt64(PSConstants.CallIconId.CompileDB);
					return Convert.ToInt64(PSConstants.CallIconId.DB);
				}
				else if (((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT) == IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT) ||
					((DirtyFlag & IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) == IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) ||
					((DirtyFlag & IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED) == IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED))
				{
					return Convert.ToInt64(PSConstants.CallIconId.TimestampConflict);
				}
				else if (((DirtyFlag & IdentStates.RELINTERFACE_STATE) == IdentStates.RELINTERFACE_STATE) ||
					((DirtyFlag & IdentStates.INTERFACE_MISSING) == IdentStates.INTERFACE_MISSING))
				{
					if (TobeCompiled)
					{
						// A missing interface together with compiling shows the plain compile icon
						// rather than conflict-and-compile.
						if ((DirtyFlag & IdentStates.INTERFACE_MISSING) == IdentStates.INTERFACE_MISSING)
						{
							return Convert.ToInt64(PSConstants.CallIconId.CompileBlock);
						}
						return Convert.ToInt64(PSConstants.CallIconId.ConflictAndCompile);
					}
					return Convert.ToInt64(PSConstants.CallIconId.InterfaceConflict);
				}
				else if (CoreIecplObject != null && CoreIecplObject.IsTRef)
				{
					return Convert.ToInt64(PSConstants.CallIconId.Tref);
				}
				else if (TobeCompiled)
				{
					if (CoreIecplObject != null && CoreIecplObject.IsTypeOf(DataBlockData.FullName))
						return Convert.ToInt64(PSConstants.CallIconId.CompileDB);
					return Convert.ToInt64(PSConstants.CallIconId.CompileBlock);
				}
				else
				{
					// Plain icons for resolved, clean rows; types not listed, such as OB, SFB and
					// SFC, get the generic Block icon.
					switch (XRefBlockType)
					{
						case PSConstants.XRefCallBlockType.FC:
							return Convert.ToInt64(PSConstants.CallIconId.FC);
						case PSConstants.XRefCallBlockType.FB:
							return Convert.ToInt64(PSConstants.CallIconId.FB);
						case PSConstants.XRefCallBlockType.DB:
							return Convert.ToInt64(PSConstants.CallIconId.DB);
						case PSConstants.XRefCallBlockType.IndirectDBAccess:
							return Convert.ToInt64(PSConstants.CallIconId.IndirectDBAccess);
						default:
							return Convert.ToInt64(PSConstants.CallIconId.Block);
					}
				}
			}
			else if (attributeId.Equals("Details") && this.HierarchyLevel > 0 && CallFilter != null && CallFilter.CombineMultipleCalls && XRefLocations.Count > 1)
			{
				// Child rows that combine several calls into one row return the raw state 2 for
				// the details column instead of an icon id.
				return 2;
			}
			else if (attributeId.Equals("Details") && this.XRefLocations.Count == 1 && this.XRefLocations[0].XRefHidden)
			{
				// A row with a single hidden location returns DisableGoTo for its details column.
				return Convert.ToInt64(PSConstants.CallIconId.DisableGoTo);
			}
			else if (attributeId.Equals("Address") && this.Duplicate)
			{
				return Convert.ToInt64(PSConstants.CallIconId.Duplicate);
			}
			else if (HierarchyLevel == 0)
			{
				return 1;
			}
			return 0;
		}


		/*****************************************************************************
		 * Check Interface Changed States
		 * ***************************************************************************/
		protected bool CheckInterfaceChangedOfCallee(IIdent ident)
		{
			// Reports whether the caller's check results mark this callee's interface timestamp as
			// changed or conflicting. It returns false when there is no ident or parent, when the
			// parent is deleted or a TRef, or when the parent has no check results.
			if (ident == null || Parent == null || Parent.CoreIecplObject.IsDeleted || Parent.CoreIecplObject.IsTRef || Parent.IdentCheckResults == null || Parent.IdentCheckResults.Count <= 0)
				return false;

			IIECPLObject callerBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(Parent.CoreIecplObject) as IIECPLObject;
			if (callerBlock == null)
				throw new CrossRefException("could not load block BL - TRef?", "callerBlock");

			// The ident manager registration in Maintain mode is held for the queries below and
			// released when the using block ends.
			using (callerBlock.IdentManager.Register(IdentManagerRegisterMode.Maintain))
			{
				IList<Type> blockTypeItf = new List<Type> { typeof(IBlockInterfaceInfo) };
				IEnumerable<IIdent> identArray = CallFactory.FrameInformation.IdentQueryService.TryGetAllRelatedIdentsFromBlock(blockTypeItf, callerBlock.IdentManager);
				// The callee is matched through its RefId against each interface ident's
				// TypeOperandRefId.
				int iTargetId = ident.RefId;
				//Get IBlockInterfaceInfo Ident for checkresult with the same RefId
				IIdent checkIdent = null;
				// The query asks only for IBlockInterfaceInfo idents, and the loop's element type
				// relies on that; the first match is kept.
				foreach (IBlockInterfaceInfo actIItfInfo in identArray)
				{
					if (actIItfInfo.TypeOperandRefId == iTargetId)	//if caller and callee are the same, find checkresult of ident
					{
						checkIdent = actIItfInfo;
						break;
					}
				}

				if (checkIdent == null) return false;

				//Get IdentCheckResult for IBlockInterfaceInfo
				foreach (IdentCheckResult itemCheckResult in Parent.IdentCheckResults)
				{
					if (itemCheckResult.RefId == checkIdent.RefId)
					{
						// Any one of the three timestamp bits makes the result true; for example,
						// an IdentState with only REL_INSTANCE_DB_TIMESTAMP_STATE set returns
						// true.
						bool bResult = (((itemCheckResult.IdentState & IdentStates.TIMESTAMP_OF_INTERFACE_CHANGED) > 0) || 
							((itemCheckResult.IdentState & IdentStates.REL_INSTANCE_DB_TIMESTAMP_STATE) > 0) || 
							((itemCheckResult.IdentState & IdentStates.TIMESTAMP_OF_INTERFACE_CONFLICT) > 0));
						return bResult;
					}
				}
			}
			return false;
		}

		/********************************************************************************
		* GetAttribute
		********************************************************************************/
		public override object GetAttribute(string attributeId)
		{
			// Same guard as GetAttributeState; the case labels below match CallIconId names such
			// as CompileFBDB, and each one picks an image for the row.
			if (attributeId == null || CallFactory == null || CallFactory.FrameInformation == null || CallFactory.FrameInformation.TargetProgram == null ||
				CallFactory.FrameInformation.TargetProgram.IsDeleting || CallFactory.FrameInformation.TargetProgram.IsDeleted)
			{
				return null;
			}

			switch (attributeId)
			{
				case "CompileFirstLevelBlock":
					{
						return CallFactory.GetIcon("CompileBlock", CoreIecplObject);
					}
				case "InstanceDBConflictAndCompile":
					{
						// The conflict-and-compile image is shown only when DirtyFlag equals
						// RELINTERFACE_STATE exactly; any other flag value shows the compile
						// image.
						if (DirtyFlag != IdentStates.RELINTERFACE_STATE)
						{
							return CallFactory.GetIcon(PSConstants.CallIconId.CompileBlock.ToString(), CoreIecplObject);
						}
						return CallFactory.GetIcon("ConflictAndCompile", CoreIecplObject);
					}
				case "CompileInstanceDB":
				case "CompileFirstLevelDB":
				case "CompileDB":
					{
						// All three compile-DB labels prefer the instance DB object and fall back
						// to the row's own object.
						if (InstanceDB != null)
						{
							return CallFactory.GetIcon("CompileDB", InstanceDB);
						}
						return CallFactory.GetIcon("CompileDB", CoreIecplObject);
					}
				case "InstanceDB":
					{
						if (InstanceDB != null)
						{
							return CallFactory.GetIcon("DB", InstanceDB);
						}
						// Without an instance DB the image is derived from the ident.
						return CallFactory.GetIconFromIdent(attributeId, this.Ident);
					}
				case "CompileFBDB":
					{
						return CallFactory.GetIcon("CompileBlock", CoreIecplObject);
					}
				case "MultiInstanceDB":
					{
						return CallFactory.GetIcon("MultiInstanceDB", CoreIecplObject);
					}
				case "CompileMultiInstanceDB":
					{
						return CallFactory.GetIcon("CompileMultiInstanceDB", CoreIecplObject);
					}
				case "InterfaceBlock":
					{
						// Interface blocks show TRef first, then the compile image, and otherwise
						// an image named after the attribute.
						if (CoreIecplObject.IsTRef)
						{
							return CallFactory.GetIcon("TRef", CoreIecplObject);
						}
						else if (TobeCompiled)
						{
							return CallFactory.GetIcon("CompileBlock", CoreIecplObject);
						}
						return CallFactory.GetIcon(attributeId, CoreIecplObject);
					}
				case "TRef":
					{
						return CallFactory.GetIcon("TRef", CoreIecplObject);
					}	
				default:
					{
						// Unresolved rows with no core object get an image from the ident; all
						// other rows use the attribute id itself as the image name.
						if (CoreIecplObject == null)
						{
							return CallFactory.GetIconFromIdent(attributeId, Ident);
						}
						return CallFactory.GetIcon(attributeId, CoreIecplObject);
					}
			}
		}

		/********************************************************************
		* GetStringAttribute
		********************************************************************/
		public override string GetStringAttribute(string attributeId)
		{
			// Returns null while the target program is missing or being deleted, and also for rows
			// that have neither an object nor an ident.
			if (attributeId == null || CallFactory == null || CallFactory.FrameInformation == null || CallFactory.FrameInformation.TargetProgram == null ||
				CallFactory.FrameInformation.TargetProgram.IsDeleting || CallFactory.FrameInformation.TargetProgram.IsDeleted)
			{
				return null;
			}

			if (CoreIecplObject == null && Ident == null)
			{
				return null;
			}

			switch (attributeId)
			{
				case "CallStructureTree":
					{
						return Name;
					}
				case "Address":
					{
						return Address;
					}
				// For IDepDBBlock idents with call combining off, the count is always "1". Every
				// other case breaks out of the switch to the location count below; for example,
				// three XRef locations give "3".
				case "CallTimes":
					{
						if ((Ident != null) && (Ident is IDepDBBlock))
						{
							if (CallFilter != null && !CallFilter.CombineMultipleCalls)
							{
								return "1";
							}
						}
						break;
					}
				case "Details":
					{
						return Details;
					}
				case "LocalDataObject":
					{
						return LocalDataRequirement.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
				// A root row stores its own requirement as the path value. A child adds its own
				// value to the value its parent has already stored, so parents must be evaluated
				// first. Without a core object, the previously stored path value is returned
				// unchanged.
				case "LocalDataPath":
					{
						if (CoreIecplObject != null)
						{
							if (Parent == null)
							{
								LocalDataRequirementOfCallpath = LocalDataRequirement;
								return LocalDataRequirement.ToString(System.Globalization.CultureInfo.InvariantCulture);
							}
							CalcLocalDataInPath(Parent);
						}
						return LocalDataRequirementOfCallpath.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
				default:
					{
						// Unknown columns give null, whereas CallTimes always yields a string.
						return null;
					}
			}

			// Reached only from the CallTimes case; the location count is returned as text, or an
			// empty string when there are none.
			if (XRefLocations.Count > 0)
			{
				return this.XRefLocations.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			return String.Empty;
		}

		/********************************************************************
		* GetChildren
		********************************************************************/
		public override IDomainGridObjectCollection GetChildren(string policy,
			 IDomainGridObjectCollectionContext collContext)
		{
			// The requested policy is ignored: it is always set to "CallChildren". The collection
			// context is recorded before a CallCollection for this row's object is built. Rows
			// without a core object have no children and return null.
			if (CoreIecplObject != null)
			{
				GridCollection = collContext;
				this.Policy = "CallChildren";
				CallCollection callCollectionNode = new CallCollection(CallFactory, this, CoreIecplObject, Policy, WorkingContext, collContext, CallFilter);
				return callCollectionNode;
			}
			return null;
		}

		/********************************************************************
		 * Variables and Properties
		 ********************************************************************/
		string m_Address = String.Empty;
		internal override string Address
		{
			get
			{
				// An empty string means the address has not been built yet. Rows for which
				// CreateAddress yields an empty string therefore rebuild it on every read.
				if (String.IsNullOrEmpty(m_Address))
				{
					CreateAddress();
				}
				return m_Address;
			}
			set { m_Address = value; }
		}

		/// <summary>
		/// An empty string means not yet computed, the same rule as m_Address; branches that leave
		/// it empty are evaluated again on the next read.
		/// </summary>
		string m_Name = String.Empty;
		public override string Name
		{
			get
			{
				// The name is built in this order: multi-instance accesses, instruction proxies,
				// unresolved or indirect DB rows, resolved objects other than OpnDB, and finally
				// rows known only by an ident.
				if (String.IsNullOrEmpty(m_Name))
				{
					// This branch indexes XRefLocations[0], so it relies on the list having at
					// least one entry.
					if (this.Ident is IMultInstAccess && XRefLocations[0] != null)
						m_Name = XRefLocations[0].Name;
					else if (this.CoreIecplObject != null && this.Ident != null && this.CoreIecplObject.IsTypeOf(IECPLInstructionProxyData.FullName))
						m_Name = this.Ident.Name;
					else if (this.CoreIecplObject == null || XRefBlockType == PSConstants.XRefCallBlockType.IndirectDBAccess)
					{
						if (this.Ident is ITypeOperand)
						{
							ITypeOperand operand = this.Ident as ITypeOperand;
							// Unresolved type operands show their block type, their number and "
							// ???"; for example FC with Number 12 gives "FC12 ???", and Number -1
							// gives "FC ???".
							if (operand.Number == -1)
								m_Name = operand.BlockType.ToString() + " ???";
							else
								m_Name = operand.BlockType.ToString() + operand.Number.ToString() + " ???";
						}
						else if (this.Ident is IInterfaceAccess)
						{
							IOperand opr = this.Ident as IOperand;
							if (opr != null)
							{
								// Interface accesses whose type is a UDT or DB show the type name
								// with " ???". Other type classes leave the name empty, so it is
								// computed again on the next read.
								if (opr.Type.TypeClass == TypeClass.UDT)
									m_Name = opr.Type.Name + " ???";
								else if (opr.Type.TypeClass == TypeClass.DB)
									m_Name = opr.Type.Name + " ???";
							}
						}
					}
					else if (this.CoreIecplObject != null && this.XRefBlockType != PSConstants.XRefCallBlockType.OpnDB)
					{
						if (XRefBlockType == PSConstants.XRefCallBlockType.GlobalAccessDB)
							m_Name = this.CoreIecplObject.GetAttributeSet<ICoreAttributes>().Name;
						else
						{
							if (XRefBlockType == PSConstants.XRefCallBlockType.LibraryInstanceDB)
								m_Name = this.InstanceDB.GetAttributeSet<ICoreAttributes>().Name;
							else
								m_Name = this.CoreIecplObject.GetAttributeSet<ICoreAttributes>().Name;

							if (XRefBlockType == PSConstants.XRefCallBlockType.Interface)
							{
								if (XRefLocations?.Count == 1 && XRefLocations[0] != null)
								{
									// Interface rows with exactly one location append ", #" plus
									// the location name, or ", ?" when that location is hidden.
									m_Name += XRefLocations[0].XRefHidden ? ", ?" : ", #" + XRefLocations[0].Name;
								}
							}

							if (XRefBlockType == PSConstants.XRefCallBlockType.MultiInstanceDB)
							{
								if (XRefLocations?.Count == 1 && XRefLocations[0] != null)
								{
									// A multi-instance row with exactly one location takes that
									// location's name instead of the object name.
									m_Name = XRefLocations[0].Name;
								}
							}

							if (XRefBlockType == PSConstants.XRefCallBlockType.InstanceDB && InstanceDB != null)
							{
								// Instance DB rows show both names, for example "FB name, DB
								// name", mirroring the "caller, callee" address.
								m_Name = m_Name + ", " + this.InstanceDB.GetAttributeSet<ICoreAttributes>().Name;
							}
						}

						// When the object carries a data-block type string, it is appended in
						// parentheses, cut at the last '[' and trimmed. For example "MyType [12]"
						// becomes " (MyType)".
						IPropertyContainer container = CoreIecplObject.GetService<IPropertyContainer>();
						IPropertyAdapter adapter = container?["PlcLanguages.BlockLogic.DataBlock.DatablockTypestring"];
						string tempString = adapter?.PropertyValue?.ToString();
						// A missing container, adapter or value makes tempString null through the
						// null-conditional chain, and the suffix is skipped.
						if (tempString.IsNotNullOrEmpty())
						{
							string typeName = tempString;
							if (tempString.Contains('['))
							{
								int idx = tempString.LastIndexOf('[');
								typeName = tempString.Substring(0, idx).TrimEnd();
							}

							m_Name = m_Name + " (" + typeName + ")";
						}
					}
					else if (Ident != null)
					{
						if (this.Ident is IGlobalAccess)
						{
							ISimaticStorageExtended extended = this.Ident as ISimaticStorageExtended;
							// The DB number is AbsOffset divided by 8 with integer division; for
							// example AbsOffset 40 gives "DB5 ???".
							m_Name = "DB" + (extended.AbsOffset / 8).ToString() + " ???";
						}
						else
						{
							ITypeOperand typeOpr = this.Ident as ITypeOperand;
							if (typeOpr != null && Ident != null)
							{
								// The ident name is used, except that Number -1 gives the block
								// type with "?". Reading the name also sets XRefBlockType from the
								// block class, and classes not listed leave it unchanged.
								m_Name = this.Ident.Name;
								if (typeOpr.Number == -1)
									m_Name = typeOpr.BlockType.ToString() + "?";
								switch (typeOpr.BlockType)
								{
									case BlockClass.FC:
										{
											XRefBlockType = PSConstants.XRefCallBlockType.FC;
											break;
										}
									case BlockClass.FB:
										{
											XRefBlockType = PSConstants.XRefCallBlockType.FB;
											break;
										}
									case BlockClass.DB:
										{
											XRefBlockType = PSConstants.XRefCallBlockType.DB;
											break;
										}
									case BlockClass.OB:
										{
											XRefBlockType = PSConstants.XRefCallBlockType.OB;
											break;
										}
									case BlockClass.SFB:
										{
											XRefBlockType = PSConstants.XRefCallBlockType.SFB;
											break;
										}
									case BlockClass.SFC:
										{
											XRefBlockType = PSConstants.XRefCallBlockType.SFC;
											break;
										}
								}
							}
						}
					}

				}
				return m_Name;
			}
			set { m_Name = value; }
		}

		/********************************************************************
		 * HasChildren
		 ********************************************************************/
		public override bool HasChildren
		{
			// Recomputed on every read by scanning the block; the result is not cached.
			get { return CheckForVisibleChildren(); }
			set { m_HasChildren = value; }
		}

		/********************************************************************
		 * DependencySource
		 ********************************************************************/
		internal override ICoreObject DependencySource
		{
			// Roots have no parent and so no dependency source.
			get { return (Parent == null ? null : Parent.CoreIecplObject); }
		}


		/********************************************************************
		* MultiUserSafe SetDetailString
		********************************************************************/
		internal void SetDetailString(XRefLocationInfoContainer xreflocation)
		{
			// A null location leaves the details unchanged. The CC or UC suffix is added only when
			// CheckProtectionAndLocked reports false for the parent's object, so a parent row is
			// required.
			if (xreflocation == null)
				return;
			m_Details = xreflocation.Location;
			if (!CheckProtectionAndLocked(Parent.CoreIecplObject))
			{
				if (xreflocation.OperationId == (long)PSConstants.CallIconId.CC)
				{
					m_Details += " CC";
				}
				else if (xreflocation.OperationId == (long)PSConstants.CallIconId.UC)
				{
					m_Details += " UC";
				}
			}
		}

		/********************************************************************
		* recursive depth-first LocalData Requirement calculation
		********************************************************************/
		void CalcLocalDataInPath(PSGridObjectBase parent)
		{
			// Adds a single level on top of the value already stored on the parent; totals along
			// the path build up as each row is evaluated after its parent. For example, a parent
			// path of 40 and an own requirement of 16 give 56.
			if (parent != null)
			{
				int iParentDataRequirement = parent.LocalDataRequirementOfCallpath;
				LocalDataRequirementOfCallpath = LocalDataRequirement + iParentDataRequirement;
			}
		}

		/********************************************************************
		* Create Address
		********************************************************************/
		void CreateAddress()
		{
			// Deleted or missing objects give an empty address, which the Address getter retries
			// on each read.
			if (CoreIecplObject == null || CoreIecplObject.IsDeleted)
			{
				m_Address = String.Empty;
				return;
			}

			if (!CoreIecplObject.IsTRef)
			{
				// Instance DB rows format "caller, callee" from the row's object and the instance
				// DB, for example "FB10, DB3"; all other rows give just block type and number,
				// such as "FC7".
				if (XRefBlockType == PSConstants.XRefCallBlockType.InstanceDB && InstanceDB != null)
				{
					IIECPLObject callee = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(this.InstanceDB) as IIECPLObject;
					IIECPLObject caller = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(this.CoreIecplObject) as IIECPLObject;
					m_Address = String.Format("{0}{1}, {2}{3}", caller.Blocktype, caller.Number, callee.Blocktype, callee.Number);
				}
				else
				{
					IIECPLObject cont = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(this.CoreIecplObject) as IIECPLObject;
					m_Address = String.Format("{0}{1}", cont.Blocktype, cont.Number);
				}
			}
			else if (Ident != null)
			{
				// TRef rows have no loadable object, so the address comes from the ident.
				CreateAddressFromIdent();
			}
		}

		/********************************************************************
		 * Create Address From Ident
		 ********************************************************************/
		void CreateAddressFromIdent()
		{
			// Follows the ident branch of Name but without the " ???" suffix; global accesses give
			// "DB" plus AbsOffset divided by 8.
			if (this.Ident is IGlobalAccess)
			{
				ISimaticStorageExtended extended = this.Ident as ISimaticStorageExtended;
				m_Address = "DB" + (extended.AbsOffset / 8).ToString();
			}
			else
			{
				ITypeOperand typeOpr = this.Ident as ITypeOperand;
				if (typeOpr != null)
				{
					// Number -1 replaces the address with the block type and "?", for example
					// "FB?". XRefBlockType is also updated from the block class, while SDB and
					// classes not listed leave it as it was.
					m_Address = typeOpr.BlockType.ToString() + typeOpr.Number.ToString(System.Globalization.CultureInfo.InvariantCulture);
					if (typeOpr.Number == -1)
						m_Address = typeOpr.BlockType.ToString() + "?";
					switch (typeOpr.BlockType)
					{
						case BlockClass.FC:
							{
								XRefBlockType = PSConstants.XRefCallBlockType.FC;
								break;
							}
						case BlockClass.FB:
							{
								XRefBlockType = PSConstants.XRefCallBlockType.FB;
								break;
							}
						case BlockClass.DB:
							{
								XRefBlockType = PSConstants.XRefCallBlockType.DB;
								break;
							}
						case BlockClass.OB:
							{
								XRefBlockType = PSConstants.XRefCallBlockType.OB;
								break;
							}
						case BlockClass.SFB:
							{
								XRefBlockType = PSConstants.XRefCallBlockType.SFB;
								break;
							}
						case BlockClass.SFC:
							{
								XRefBlockType = PSConstants.XRefCallBlockType.SFC;
								break;
							}
						case BlockClass.SDB:
							{
								break;
							}
					}
				}
			}
		}

		/********************************************************************
		 * Check for Visibel Childrens
		 ********************************************************************/
		bool CheckForVisibleChildren()
		{
			// Indirect DB accesses, missing, TRef or deleted objects, and data-block-like,
			// instruction-proxy or multi-instance objects never show children.
			if (XRefBlockType == PSConstants.XRefCallBlockType.IndirectDBAccess ||
				CoreIecplObject == null || CoreIecplObject.IsTRef || CoreIecplObject.IsDeleted ||
				CoreIecplObject.IsTypeOf(DataBlockData.FullName) ||
				CoreIecplObject.IsTypeOf(AufDBBlockData.FullName) ||
				CoreIecplObject.IsTypeOf(GlobalAccData.FullName) ||
				CoreIecplObject.IsTypeOf(IECPLInstructionProxyData.FullName) ||
				CoreIecplObject.IsTypeOf(MultInstAccessData.FullName))
			{
				return false;
			}

			IIECPLObject blockIsBlock = IecplUtilitiesFacade.Instance.GetIECPLObject(CoreIecplObject);

			// Any cross-reference callee is enough to show an expander.
			IEnumerable<IIECPLObject> crossRefIEC = CrossRefCallees(blockIsBlock);
			if (crossRefIEC.Any())
			{
				return true;
			}

			//Blocks used in interface
			foreach (InterfaceModelHelper.XRefUsage usage in InterfaceModelHelper.EnumerateBlocksUsedInBlockInterfaceForXRef(CoreIecplObject))
			{
				// A block's interface can also reference other blocks; only an FB used there
				// counts as a child.
				IGeneralBlockSourceData generalBlock = usage.ReferencedBlock.TryGetAttributeSet<IGeneralBlockSourceData>();
				if (generalBlock != null && generalBlock.BlockType == BlockType.FB)
					return true;
			}

			// A block that cannot be loaded raises CrossRefException at this point, after the
			// callee and interface checks found nothing.
			if (blockIsBlock == null)
				throw new CrossRefException("could not load block BL - TRef?", "callerBlock");

			bool bFound = false;

			using (blockIsBlock.IdentManager.Register(IdentManagerRegisterMode.Maintain))
			{
				IList<Type> blockTypesAcc = new List<Type> { typeof(ITypeOperand), typeof(IGlobalAccess), typeof(IInstruction) };
				IEnumerable<IIdent> identArrayAccess = CallFactory.FrameInformation.IdentQueryService.TryGetAllRelatedIdentsFromBlock(blockTypesAcc, blockIsBlock.IdentManager);

				// The UDT scan runs only when the access query returns a value equal to
				// Enumerable.Empty<IIdent>(). In that scan any array bulk, array non-bulk or
				// struct usage sets bFound.
				if (identArrayAccess.Equals(Enumerable.Empty<IIdent>()))
				{
					IList<Type> blockTypesUDTAccess = new List<Type> { typeof(IInterfaceAccess) };
					IEnumerable<IIdent> identArrayUDTAccess = CallFactory.FrameInformation.IdentQueryService.TryGetAllRelatedIdentsFromBlock(blockTypesUDTAccess, blockIsBlock.IdentManager);

					foreach (IIdent ident in identArrayUDTAccess)
					{
						IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> allLocs = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdentXRefInfo)ident).Locations;
						if (allLocs != null)
						{
							foreach (CrossRefLocation loc in allLocs)
							{
								if (loc.AccessKind == CrossRefAccessKind.ArrayBulkUsage || loc.AccessKind == CrossRefAccessKind.ArrayNonBulkUsage || loc.AccessKind == CrossRefAccessKind.StructUsage)
								{
									bFound = true;
								}
							}
						}
					}
				}

				// Stops at the first ident that counts as a child. If bFound is already true from
				// the UDT scan, the loop ends after its first element.
				foreach (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent itemIdent in identArrayAccess)
				{
					// An instruction counts only if at least one of its locations is not hidden
					// and its linked library proxy derives to an FB or an FC.
					if (itemIdent is IInstruction)
					{
						IEnumerable<CrossRefLocation> allLocs = ((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdentXRefInfo)itemIdent).Locations;
						bool bOneNonHidden = false;
						if (allLocs != null)
						{
							foreach (CrossRefLocation loc in allLocs)
							{
								if (!loc.Hidden)
								{
									bOneNonHidden = true;
									break;
								}
							}
						}

						if (bOneNonHidden)
						{
							ICoreObject proxyObject = ((Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IInstructionInternal)itemIdent).GetLinkedLibraryProxy();
							if (proxyObject != null)
							{
								// The linked-objects collection is disposed by the using block
								// once the search ends.
								using (ICoreObjectCollection destLibODCol = proxyObject.GetLinkedObjects(IECPLInstructionProxyData.DerivesTo,
									GetLinkedObjectsFlags.ExcludeLinkedObjects))
								{
									if (destLibODCol != null && destLibODCol.Count > 0)
									{
										foreach (ICoreObject linkedObject in destLibODCol)
										{
											IGeneralBlockSourceData attr = linkedObject.GetAttributeSet<IGeneralBlockSourceData>();
											if (attr.BlockType == BlockType.FB || attr.BlockType == BlockType.FC)
											{
												bFound = true;
												break;
											}
										}
									}
								}
							}
						}
					}
					else if (itemIdent is ITypeOperand)
					{
						// Type operands count unless their block class is VAR; any other ident
						// type, such as a global access, counts at once.
						if (((ITypeOperand)itemIdent).BlockType != BlockClass.VAR)
							bFound = true;
					}
					else
						bFound = true;

					if (bFound)
					{
						break;
					}
				}
			}
			// False when no ident produced a hit and no UDT usage was found.
			return (bFound == true);
		}

		/// <summary>
		/// Searches only the first target. An empty address, no match or a single match all give
		/// false; two or more blocks at the same address give true.
		/// </summary>
		private bool IsDuplicate(ICoreObject[] targets, string address)
		{
			if (String.IsNullOrEmpty(address))
				return false;

			ICoreObject[] blocks = BlockLookupUtil.FindBlockByAddress(GetBlockService(), targets[0], address);
			if (blocks != null && blocks.Length > 1)
				return true;

			return false;
		}
	}
}
