/*
 * Compares a block interface in the project with its library counterpart to decide whether a type
 * library element has diverged, and records each changed root with any differing structural
 * constants. DetermineChangedDependencies walks the parts of both roots by index and recurses into
 * nested interface roots through their linked blocks, storing each result in m_VisitedRoots.
 * HasSubPartChanges and HasRootPartChanges compare internal-ID counters and offset CRCs.
 * GetMessageParams then turns m_ChangedRoots into message text. The file also holds
 * TypeLibElementDependency, a facade that forwards XRef enumeration, and instruction helpers that
 * route through the PLC library.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta.Extensions;
using Siemens.Automation.ObjectFrame.Meta.OFType;
using Siemens.Automation.Signing;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.GlobalSupport.SignatureInformation.Internal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Model.Structures.Internal;
using Siemens.Welrator.Lang.Model.Update;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Symbols.Internal.Tree;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.Types.Internal.Targets;
using Siemens.Welrator.PlatformSupport.Types.Internal;
using Siemens.Welrator.PlatformSupport.Types.Internal.Targets;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Document.Internal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
	public static partial class InterfaceModelHelper
	{
		public sealed partial class TypeLibraryReleaseCheck
		{
			/// <summary>
			/// Logs under the fixed "FeedbackBlocklogic" category in the feedback service's default
			/// context, nested below parentMessageCell when one is given.
			/// </summary>
			IMessageCell LogFeedbackMessage(string messageId, DisplayStrategy displayStrategy, MessageCellParameters messageCellParameters, IMessageCell parentMessageCell = null)
			{
				return m_FeedbackService.DefaultContext.Log("FeedbackBlocklogic", messageId, displayStrategy, messageCellParameters, parentCell: parentMessageCell);
			}

			/// <summary>
			/// Returns true when targetRoot or any nested interface root under it differs from the
			/// library side. Parts are matched by position, so both part lists must come from roots
			/// of the same type. The result for targetRoot is stored in m_VisitedRoots, and a
			/// changed root is also added to m_ChangedRoots.
			/// </summary>
			bool DetermineChangedDependencies(ICoreObject targetRoot, ICoreObject libRoot)
			{
				// should be called only on parts with the identical type
				var hasChangedTypeLibElements = false;
				// Tracks differences in ordinary parts, while hasChangedTypeLibElements tracks
				// nested interface roots.
				var hasChangedTypeElements = false;
				using (var targetParts = InterfaceModelHelper.GetParts(targetRoot))
				using (var libParts = InterfaceModelHelper.GetParts(libRoot))
				{
					// Only the target's part count is iterated, so library parts beyond that count
					// are not examined here.
					for (var i = 0; i < targetParts.Count; ++i)
					{
						var targetPart = targetParts[i];
						// An empty target slot with a part in the same library slot counts as a
						// change: a nested root there flags a type-lib change, any other part an
						// ordinary change.
						if (targetPart == null)
						{
							if ((i < libParts.Count) && (libParts[i] != null))
							{
								if (libParts[i].IsExactTypeOf(InterfaceVersionRootData.TypeId))
									hasChangedTypeLibElements = true;
								else
									hasChangedTypeElements = true;
							}
							continue;
						}

						if (targetPart.IsExactTypeOf(InterfaceVersionRootData.TypeId))
						{
							// A root evaluated earlier reuses its stored result, so shared roots
							// are walked once and cycles stop.
							if (m_VisitedRoots.ContainsKey(targetPart))
								hasChangedTypeLibElements |= m_VisitedRoots[targetPart];
							else if (targetPart.GetTarget() == null) // Skip INVALID as well, break notify cycle
							{
								// Stored as false so this root without a target is not looked at
								// again.
								m_VisitedRoots.Add(targetPart, false);
								continue;
							}
							else
							{
								// The nested root is resolved through the block that uses it to
								// that block's library root; a missing link or library root throws
								// NotSupportedException.
								var localBlock = targetPart.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
								if (localBlock == null)
								{
									throw new NotSupportedException("missing link to block on local root " + targetPart.GetName());
								}
								var libBlock = InterfaceModelHelper.GetLibraryRootPart(localBlock);
								if (libBlock == null)
								{
									throw new NotSupportedException("missing lib root on block " + localBlock.GetName());
								}
								// Equal StructureModified values on both roots count as unchanged,
								// so the nested root is stored as false and not descended.
								if (InterfaceModelHelper.GetRootData(targetPart).StructureModified == InterfaceModelHelper.GetRootData(libBlock).StructureModified)
								{
									m_VisitedRoots.Add(targetPart, false);
									continue;
								}
								// The recursive call stores the nested root in m_VisitedRoots
								// itself; its result is OR-ed into this root's result.
								hasChangedTypeLibElements |= DetermineChangedDependencies(targetPart, libBlock);
							}
						}
						else if (!hasChangedTypeElements)
						{
							// Reached only while no ordinary change is known, so once one part
							// differs later ordinary parts are skipped, though nested roots are
							// still walked. An absent or null library slot counts as a change.
							if ((i >= libParts.Count) || (libParts[i] == null))
							{
								hasChangedTypeElements = true;
								continue;
							}
							hasChangedTypeElements = HasSubPartChanges(targetPart, libParts[i]);
						}
					}
				}
				// Stored before returning, so later encounters of this root in the same check
				// reuse the result.
				m_VisitedRoots.Add(targetRoot, hasChangedTypeLibElements);
				if (hasChangedTypeLibElements)
				{
					// Nested changes are recorded without constants and return before the root's
					// own counter and CRC are compared.
					m_ChangedRoots.Add(targetRoot, null);
					return true;
				}
				if (hasChangedTypeElements)
				{
					// An ordinary part change sets HasChangedInternals, which makes
					// GetMessageParams list block names instead of constant values.
					m_ChangedRoots.Add(targetRoot, null);
					hasChangedTypeLibElements = true;
					HasChangedInternals = true;
				}
				else
				{
					IDictionary<string, KeyValuePair<string, string>> changedConstants;
					// Only when no part differs are the root's own counter and CRC compared; any
					// constants found are kept with the root for the message.
					if (HasRootPartChanges(targetRoot, libRoot, out changedConstants))
					{
						m_ChangedRoots.Add(targetRoot, changedConstants);
						hasChangedTypeLibElements = true;
					}
				}
				return hasChangedTypeLibElements;
			}

			/// <summary>
			/// Only container parts are compared, by HighestAssignedInternalId; any other kind
			/// reports no change. Example: a container at 12 against a library value of 11 returns
			/// true.
			/// </summary>
			bool HasSubPartChanges(ICoreObject part, ICoreObject otherPart)
			{
				var partData = InterfaceModelHelper.GetPartData(part);
				var otherData = InterfaceModelHelper.GetPartData(otherPart);
				// internal IDs changed (IDs of local elements) -> UpdateID has changed as well
				if ((partData.Kind == InterfacePartKind.Container)
					&& (partData.Counter.HighestAssignedInternalId != otherData.Counter.HighestAssignedInternalId))
					return true;
				return false;
			}

			/// <summary>
			/// The internal-ID counter is checked before OffsetCRC. changedConstants stays null
			/// unless a CRC difference can be explained by structural constants.
			/// </summary>
			bool HasRootPartChanges(ICoreObject targetRoot, ICoreObject libRoot, out IDictionary<string, KeyValuePair<string, string>> changedConstants)
			{
				changedConstants = null;
				var targetData = InterfaceModelHelper.GetPartData(targetRoot);
				var otherData = InterfaceModelHelper.GetPartData(libRoot);
				if (targetData.Counter.HighestAssignedInternalId != otherData.Counter.HighestAssignedInternalId) // IDs of local elements
				{
					// A differing ID counter means local elements changed, so the whole check is
					// treated as an internal change.
					HasChangedInternals = true;
					return true;
				}

				if (targetData.OffsetInfo.OffsetCRC != otherData.OffsetInfo.OffsetCRC)
				{
					// skip detailed analysis during upgrade dialog or when caused by internal data
					if (!HasChangedInternals)
					{
						// The constant comparison runs on the interface of the block that uses
						// targetRoot, so that link must exist.
						var blockTypeInfo = InterfaceModelHelper.GetBlockInterfaceInternal(targetRoot.GetLinkedObject(InterfaceVersionRootData.UsedByBlock));
						changedConstants = blockTypeInfo.DetermineChangedStructuralConstants(libRoot);
						if (changedConstants.Count == 0)   // Structures had no constants but a changed OffsetCRC --> could be a temporary, internally generated block --> such types should not be used as reference types...
						{
							changedConstants = null;
							HasChangedInternals = true;      // treat like an internal change
						}
					}
					// A CRC difference always reports a change, whether or not constants were
					// determined.
					return true;
				}

				return false;
			}

			/// <summary>
			/// True only when a copy-version element exists and its library state is Released; a
			/// null instance throws ArgumentNullException.
			/// </summary>
			bool IsReleasedTypeLibElement(ICoreObject typeLibInstance)
			{
				if (typeLibInstance == null)
				{
					throw new ArgumentNullException("typeLibInstance");
				}

				var libCopyElement = InterfaceModelHelper.GetCopyVersionElement(typeLibInstance, true, false);
				if (libCopyElement == null)
					return false;
				var copyVersionAttributes = libCopyElement.GetAttributeSet<ICoreLibObjectAttributes>();
				return copyVersionAttributes.State == CoreLibObjectState.Released;
			}

			string GetMessageParams()
			{
				// Stays empty when no root was recorded.
				string msgParams = string.Empty;
				if (HasChangedInternals)
				{
					string delimiter = string.Empty;

					// multiple instances report duplicate changed objects
					// -> duplicate objects are filtered out

					foreach (var changedRootObject in m_ChangedRoots.Distinct())
					{
						// In this mode every recorded root is listed by block name, joined with ",
						// ", ignoring constants. Example: roots of blocks A and B give "A, B".
						var changedBlock = changedRootObject.Key;
						msgParams += delimiter;
						msgParams += InterfaceModelHelper.GetRootData(changedBlock).BlockName;
						delimiter = ", ";

					}
				}
				else
				{
					foreach (var changedRootObject in m_ChangedRoots.Distinct())   // duplicate objects are filtered out
					{
						var changedBlock = changedRootObject.Key;
						var changedConstants = changedRootObject.Value;
						// Roots recorded with null constants add nothing here. Each constant
						// becomes its own line, e.g. "\r\nBlk - Constant: N - local: 5 | library:
						// 8".
						if (changedConstants != null)
						{
							var blockName = InterfaceModelHelper.GetRootData(changedBlock).BlockName;
							foreach (var constant in changedConstants)
							{
								var name = constant.Key;
								var values = constant.Value;
								msgParams += "\r\n" + blockName + " - Constant: " + name + " - local: " + values.Key + " | library: " + values.Value;
							}
						}
					}
				}
				return msgParams;
			}
		}
	}

	/// <summary>
	/// Describes one dependency on a type library element, identified by RefId. It is built from a
	/// type operand, from a block-interface RefId with its block, from a named value ident on a
	/// document, or from a library root whose block is resolved later.
	/// </summary>
	[DebuggerDisplay("{Name}")]
	public sealed class TypeLibElementDependency
	{
		/// <summary>
		/// The RefId constructors reject values below BaseOfBlockInterfaceDependencyRefId, and
		/// IsInterfaceDependency treats values at or above it as interface dependencies.
		/// </summary>
		public const int BaseOfBlockInterfaceDependencyRefId = 2000000000;
		public const int BaseOfBlockInterfaceReferenceRefId = 2010000000;

		readonly ITypeOperand m_Operand;
		readonly ICoreObject m_RootAtRefId;
		readonly ICoreObject m_Target;
		readonly ICoreObject m_CopyVersionElement;
		/// <summary>
		/// Not readonly because GetBlock caches the block it resolves.
		/// </summary>
		ICoreObject m_Block;
		readonly bool m_IsBlockInterfaceDependencyOnDocument;
		public bool IsBlockInterfaceDependencyOnDocument
		{
			get
			{
				return m_IsBlockInterfaceDependencyOnDocument;
			}
		}

		public static TypeLibElementDependency Create(ITypeOperand operand)
		{
			return new TypeLibElementDependency(operand);
		}

		/// <summary>
		/// Replaced only by the document-ident constructor; otherwise Name comes from the block.
		/// </summary>
		readonly string m_Name = " <unknown> ";
		TypeLibElementDependency(ITypeOperand operand)
		{
			if (operand == null)
			{
				throw new ArgumentNullException("operand");
			}

			m_Operand = operand;

			// The operand's RefId is taken as is, without the range check the RefId constructors
			// apply.
			RefId = operand.RefId;
			m_Block = operand.GetBlock();
		}

		public TypeLibElementDependency(int refId, ICoreObject block)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			if (refId < BaseOfBlockInterfaceDependencyRefId)
			{
				throw new ArgumentOutOfRangeException("refId", "refId is not from BlockInterface");
			}

			RefId = refId;
			m_Block = block;
		}

		/// <summary>
		/// Marks a document dependency, so Name returns the ident's name and IsInterfaceDependency
		/// is true whatever the RefId.
		/// </summary>
		public TypeLibElementDependency(INamedValueTypeIdent namedValueIdent, ICoreObject documentObject)
		{
			if (namedValueIdent == null)
				throw new ArgumentNullException(nameof(namedValueIdent));
			if (documentObject == null)
				throw new ArgumentNullException(nameof(documentObject));

			RefId = namedValueIdent.RefId;
			m_Block = documentObject;
			m_IsBlockInterfaceDependencyOnDocument = true;
			m_Name = namedValueIdent.Name;
		}

		/// <summary>
		/// The block is not resolved here; GetBlock later resolves it from the root, target and
		/// copy-version element, and neither of the last two is checked for null.
		/// </summary>
		internal TypeLibElementDependency(int refId, ICoreObject rootAtRefId, ICoreObject target, ICoreObject copyVersionElement)
		{
			if (rootAtRefId == null)
			{
				throw new ArgumentNullException("rootAtRefId");
			}
			if (refId < BaseOfBlockInterfaceDependencyRefId)
			{
				throw new ArgumentOutOfRangeException("refId", "refId is not from BlockInterface");
			}

			RefId = refId;
			m_RootAtRefId = rootAtRefId;
			m_Target = target;
			m_CopyVersionElement = copyVersionElement;
		}

		public int RefId
		{
			get;
		}

		public string Name
		{
			get
			{
				return GetName();
			}
		}

		string GetName()
		{
			if (IsBlockInterfaceDependencyOnDocument)
				return m_Name;
			return GetBlock()?.GetName() ?? " <unknown> ";
		}

		public ICoreObject GetBlock()
		{
			// Resolves once and caches. If the lookup returns null, m_Block stays null and the
			// lookup runs again on the next call; without m_RootAtRefId the result is null.
			return m_Block ?? (m_Block = m_RootAtRefId == null ? null : InterfaceModelHelper.GetLibElementFromRoot(m_RootAtRefId, m_Target, true, m_CopyVersionElement, false));
		}

		/// <summary>
		/// Only the operand constructor sets m_Operand, so other instances return a single dummy
		/// declaration location.
		/// </summary>
		public IEnumerable<CrossRefLocation> XRefLocations => ((IIdentXRefInfo)m_Operand)?.Locations ?? s_BlockInterfaceDummyLocation;

		/// <summary>
		/// True only for operands that are data type blocks.
		/// </summary>
		public bool CheckXRefLocations => m_Operand is IDataTypeBlock;

		public bool IsInterfaceDependency => RefId >= BaseOfBlockInterfaceDependencyRefId || IsBlockInterfaceDependencyOnDocument;

		static readonly List<CrossRefLocation> s_BlockInterfaceDummyLocation = new List<CrossRefLocation> { new CrossRefLocation(CrossRefAccessKind.DeclarationLocalData, 0, " <dummy>", 0, 0, 0, false) };
	}

	/// <summary>
	/// Singleton that forwards to the static InterfaceModelHelper, giving callers an interface to
	/// use in its place.
	/// </summary>
	public class InterfaceModelHelperFacade : IInterfaceModelHelperFacade
	{
		public static readonly IInterfaceModelHelperFacade Instance = new InterfaceModelHelperFacade();

		public IEnumerable<InterfaceModelHelper.XRefUsage> EnumerateBlocksWhereInterfaceIsUsedForXRef(ICoreObject block)
		{
			return InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsedForXRef(block);
		}
	}

	public static class PLCLibraryHandling
	{
		[Obsolete("Please use new library access directly. Last usages on TO-side :-(")]
		public static ICoreObject CopyInstructionToProject(ICoreObject target, ICoreObject instructionProxy, VELVOTROLibraryService libService = null, string typeOfCompiler = null)
		{
			// A null proxy yields null, and anything that is not exactly an instruction proxy is
			// returned unchanged.
			if (instructionProxy == null)
				return null;

			// Libraries have to be handled by libService
			if (!instructionProxy.IsExactTypeOf(IECPLInstructionProxyData.TypeId))
				return instructionProxy;

			// use new library internally
			var plcLibrary = IecplUtilities.GetTargetInfo(target).PlcLibrary;
			var lookup = new LookupByLibObject(instructionProxy);
			// Copies through the target's PLC library with the Private option; the result is null
			// if any step along the chain is null.
			return plcLibrary.CopyToPlc(lookup, LookupOption.Private)?.ConcretePart?.CoreObject;
		}

		[Obsolete("Please use new library access directly. Last usages on TO-side :-(")]
		public static ICoreObject GetPart(ICoreObject target, ICoreObject instructionOrProxy, VELVOTROLibraryService libService, string typeOfCompiler = "Siemens.Simatic.IECPL")
		{
			// A null instruction returns null before target and libService are validated, so those
			// may be null in that case.
			if (instructionOrProxy == null)
				return null;

			if (target == null)
				throw new ArgumentNullException(nameof(target));

			if (libService == null)
				throw new ArgumentNullException(nameof(libService));

			if (!instructionOrProxy.IsExactTypeOf(IECPLInstructionData.TypeId) && !instructionOrProxy.IsExactTypeOf(IECPLInstructionProxyData.TypeId))
				return instructionOrProxy;

			// use new library internally
			var plcLibrary = IecplUtilities.GetTargetInfo(target).PlcLibrary;
			var lookup = new LookupByLibObject(instructionOrProxy);
			// Unlike CopyInstructionToProject, this calls LookupInLibrary rather than CopyToPlc,
			// and accepts both instructions and instruction proxies.
			return plcLibrary.LookupInLibrary(lookup, LookupOption.Private)?.ConcretePart?.CoreObject;
		}
	}
}
