/*
 * Turns each consistency finding of the interface check-and-repair code into a call to the
 * inherited Log method, passing a fixed message number, a message context and the finding's
 * details. The constructor picks a default context once from its repair flag and stores it in
 * m_Context: Repair when repairing, Check otherwise. Some methods always pass Check or Repair
 * regardless of that default. Others pass m_Context, and several take a per-call flag that falls
 * back to Check when it is false. Private helpers turn core objects into text and substitute a
 * placeholder for a null object.
 */
using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.Internal.Common;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
	internal sealed class Logger : ConsistencyLoggerBase, IPartConsistencyLogger, IConsistencyLogger
	{
		/// <summary>
		/// Default context for findings that follow the logger's mode. It is readonly, so one
		/// instance reports in the same mode for its whole lifetime, except where a method chooses
		/// the context itself.
		/// </summary>
		private readonly MessageContext m_Context;

		/// <summary>
		/// repair defaults to true, so a logger built without the flag reports every m_Context
		/// finding in the Repair context.
		/// </summary>
		internal Logger(IConsistencyMessageProvider messageProvider, ICheckConsistencyLogger logService, bool repair = true)
			: base(messageProvider, logService)
		{
			m_Context = ((!repair) ? MessageContext.Check : MessageContext.Repair);
		}

		/// <summary>
		/// Like several methods below, this one ignores m_Context and always reports in the Check
		/// context, even on a repairing logger.
		/// </summary>
		internal void BlockTypeNotSupported(BlockTypeFamily blockTypeFamily)
		{
			Log(2, MessageContext.Check, blockTypeFamily);
		}

		internal void LogCompile()
		{
			Log(3, MessageContext.Check);
		}

		/// <summary>
		/// The message number depends only on the flag: 11 when the source root lies inside a
		/// master copy and 10 otherwise, both in the Check context.
		/// </summary>
		internal void LogInstanceDBSourceRoot(bool insideMasterCopy)
		{
			if (insideMasterCopy)
			{
				Log(11, MessageContext.Check);
			}
			else
			{
				Log(10, MessageContext.Check);
			}
		}

		/// <summary>
		/// All three objects go through GetCoString, so a null actual or expected source shows up
		/// as "&lt;unknown&gt;" instead of being dereferenced.
		/// </summary>
		internal void LogInstanceDBSourceRootLinksToWrongBlock(ICoreObject sourceRoot, ICoreObject actualSource, ICoreObject expectedSource)
		{
			Log(12, MessageContext.Check, GetCoString(sourceRoot), GetCoString(actualSource), GetCoString(expectedSource));
		}

		internal void LogInstanceDBLinkedToFC(ICoreObject idb)
		{
			Log(13, m_Context, idb.GetName());
		}

		internal void LogSourceRootOfIDBNotLinkedToBlock(ICoreObject idb)
		{
			Log(14, m_Context, idb.GetName());
		}

		public void LogSourcePart()
		{
			Log(16, m_Context);
		}

		public void CodedFailsafeBlockInTypeLibrary(ICoreObject block)
		{
			Log(18, MessageContext.Check, block.GetName(), block.Id);
		}

		public void LogInitializedIdbBlock(string sourceBlockName)
		{
			Log(19, MessageContext.Repair, sourceBlockName);
		}

		public void LogInvalidIdbBlock()
		{
			Log(20, MessageContext.Repair);
		}

		/// <summary>
		/// The part object itself is passed, not its name, together with the kind and block type
		/// family.
		/// </summary>
		internal void LogSourceXmlPartKind(ICoreObject part, InterfacePartKind kind, BlockTypeFamily blockTypeFamily)
		{
			Log(21, m_Context, part, kind, blockTypeFamily);
		}

		/// <summary>
		/// forceCheckContext overrides m_Context, so even a repairing logger can report this as a
		/// Check finding. newName defaults to null and is passed through unchanged.
		/// </summary>
		public void LogRootNameError(ICoreObject rootPart, string error, string newName = null, bool forceCheckContext = false)
		{
			Log(22, forceCheckContext ? MessageContext.Check : m_Context, rootPart.GetName(), rootPart.Id, error, newName);
		}

		public void LogRootTimestampError(string timestampName, string curValue, string blockValue)
		{
			Log(23, m_Context, timestampName, curValue, blockValue);
		}

		public void LogSymbolicAccessState(bool isSymbolicAccess)
		{
			Log(24, m_Context, isSymbolicAccess);
		}

		public void LogTypeLibInvalidTrackingGuid()
		{
			Log(25, MessageContext.Check);
		}

		public void LogMissingTrackingGuid(ICoreObject rootPart)
		{
			Log(26, m_Context, rootPart.GetName());
		}

		public void LogWrongRootVersion(ICoreObject rootPart, InterfacePartVersion version)
		{
			Log(27, m_Context, rootPart.GetName(), version);
		}

		internal void LogInvalidOffset1200V3Flag(bool offsets1200V3)
		{
			// The flag maps to text as written here: true passes "not set" and false passes "set".
			Log(28, MessageContext.Check, offsets1200V3 ? "not set" : "set");
		}

		public void LogInvalidSectionId(ILine line)
		{
			Log(29, m_Context, line.Id, line.Name);
		}

		internal void LogVersionDataBlockRid()
		{
			Log(30, m_Context);
		}

		internal void LogVersionDataBlockRidTypeLibrary()
		{
			Log(31, MessageContext.Check);
		}

		/// <summary>
		/// The part's ID and Kind are passed, and the context is always Check.
		/// </summary>
		internal void LogInvalidXml(IXmlStructuralPartBase part)
		{
			Log(32, MessageContext.Check, part.ID, part.Kind);
		}

		/// <summary>
		/// Unlike LogInvalidXml, this method passes the whole part object, plus the member name and
		/// the count found.
		/// </summary>
		public void LogInvalidMemberCount(IXmlStructuralPartBase part, string name, int count)
		{
			Log(35, m_Context, part, name, count);
		}

		public void LogHighestInternalId(IXmlStructuralPartBase part, uint actual, uint expected)
		{
			Log(36, m_Context, part.ID, part.Kind, actual, expected);
		}

		/// <summary>
		/// When repair is false, the finding is reported as Check even on a repairing logger. When
		/// it is true, the logger's default context applies. LogMissingExternalTypeLink,
		/// LogMemberNotAvailable, LogInvalidDataAtMember and the XRef methods follow the same
		/// pattern.
		/// </summary>
		public void LogMissingXmlPart(string name, string displayName, bool repair)
		{
			Log(37, repair ? m_Context : MessageContext.Check, name, displayName);
		}

		public void LogRedundantXmlPart(ObjectId partId, InterfacePartKind partKind)
		{
			Log(38, m_Context, partId, partKind);
		}

		public void LogMissingNoCopyFlag(object partId, InterfacePartKind kind)
		{
			Log(39, m_Context, partId, kind);
		}

		public void LogRedundantNoCopyFlag(object partId, InterfacePartKind kind)
		{
			Log(40, m_Context, partId, kind);
		}

		internal void LogDuplicatedStructureRId()
		{
			Log(256, m_Context);
		}

		internal void LogStructureRIdsNotAdapted()
		{
			Log(257, MessageContext.Check);
		}

		internal void LogMissingStructSlots()
		{
			Log(259, m_Context);
		}

		internal void LogInvalidStructSlots()
		{
			Log(260, m_Context);
		}

		/// <summary>
		/// repair defaults to false here, so callers that omit it always get the Check context.
		/// </summary>
		internal void LogMissingExternalType(string elementName, bool repair = false)
		{
			Log(49, repair ? m_Context : MessageContext.Check, elementName);
		}

		internal void LogRedundantExternalType(string name)
		{
			Log(50, m_Context, name);
		}

		public void LogMissingExternalTypeLink(ICoreObject externalRoot, bool repair)
		{
			Log(51, repair ? m_Context : MessageContext.Check, externalRoot.GetName(), externalRoot.Id);
		}

		public void LogMissingExternalTypeRef(IXmlPartBase part, int i)
		{
			Log(52, m_Context, part, i);
		}

		internal void LogExternalPartBelowOtherTarget(ICoreObject externalPart, string info)
		{
			Log(53, m_Context, GetCoString(externalPart), info);
		}

		internal void LogETDifference(string member, string etName, string difference)
		{
			Log(69, m_Context, member, etName, difference);
		}

		internal void LogExternalRidDifference(string member, string etName, string newRid)
		{
			Log(258, m_Context, member, etName, newRid);
		}

		internal void LogMissingUsage(MemberID memberId, string memberName, string typeName)
		{
			Log(96, m_Context, memberId, memberName, typeName);
		}

		internal void LogRedundantUsage(string etName, MemberID memberId)
		{
			Log(97, m_Context, etName, memberId);
		}

		internal void LogETUsageArrangement(string name)
		{
			Log(101, m_Context, name);
		}

		internal void LogWrongSetPointAtUsage(MemberID memberId, string typeName)
		{
			Log(102, m_Context, memberId, typeName);
		}

		internal void LogMemberNotAvailable(string source, string name, string memberPath, bool repairSupported)
		{
			Log(115, repairSupported ? m_Context : MessageContext.Check, source, name, memberPath);
		}

		internal void LogInvalidDataAtMember(string data, string id, string memberPath, bool repairSupported)
		{
			Log(116, repairSupported ? m_Context : MessageContext.Check, data, id, memberPath);
		}

		internal void LogMissingStructConstUsage(string usagePath, string memberPath)
		{
			Log(118, MessageContext.Check, usagePath, memberPath);
		}

		/// <summary>
		/// The three overloads share message 121 and differ only in how the text is built. This one
		/// produces "&lt;state&gt; should be set" or "&lt;state&gt; should not be set", depending
		/// on shouldBeSet.
		/// </summary>
		internal void LogInvalidInterfaceState(InterfaceState state, bool shouldBeSet)
		{
			string text = $"{state} should {(shouldBeSet ? "" : "not")} be set";
			Log(121, m_Context, text);
		}

		internal void LogInvalidInterfaceState(InterfaceState expected, InterfaceState actual)
		{
			// Example: expected A and actual B produce "expected: A - but was: B".
			string text = $"expected: {expected} - but was: {actual}";
			Log(121, m_Context, text);
		}

		public void LogInvalidInterfaceState(MakeLevel state, bool shouldBeSet)
		{
			string text = $"{state} should {(shouldBeSet ? "" : "not")} be set";
			Log(121, m_Context, text);
		}

		internal void LogInvalidConstCount()
		{
			// The message text is a fixed literal, and the context is always Check.
			Log(128, MessageContext.Check, "Wrong constant count.");
		}

		public void LogMissingIdent(string data, int refId)
		{
			Log(132, MessageContext.Check, data, refId);
		}

		public void LogIncorrectHighestIdentUId(int expected, int actual)
		{
			Log(261, m_Context, expected, actual);
		}

		public void LogDuplicatedUIdsInInterface()
		{
			Log(272, m_Context);
		}

		/// <summary>
		/// isWarning selects message 134 over 133. repairSupported selects m_Context over Check.
		/// The literal "constant value" fills the second argument slot.
		/// LogStructConstantInconsistentWithIdent passes "structural constant" in that slot under
		/// the same number 133.
		/// </summary>
		internal void LogValueInconsistentWithIdent(string invalidAttr, string path, int refId, object storedValue, object valueFromIdent, bool repairSupported, bool isWarning = false)
		{
			MessageContext ctx = (repairSupported ? m_Context : MessageContext.Check);
			int messageNumber = ((!isWarning) ? 133 : 134);
			Log(messageNumber, ctx, invalidAttr, "constant value", path, refId, storedValue, valueFromIdent);
		}

		public void LogStructConstantInconsistentWithIdent(string invalidAttr, string display, int refId, object storedValue, object valueFromIdent, bool repairSupported)
		{
			MessageContext ctx = (repairSupported ? m_Context : MessageContext.Check);
			Log(133, ctx, invalidAttr, "structural constant", display, refId, storedValue, valueFromIdent);
		}

		/// <summary>
		/// Uses message 135 and, unlike the two methods above, passes no refId.
		/// </summary>
		public void LogMemberInConstantSectionInconsistentWithIdent(string invalidAttr, string display, object storedValue, object valueFromIdent, bool repairSupported)
		{
			MessageContext ctx = (repairSupported ? m_Context : MessageContext.Check);
			Log(135, ctx, invalidAttr, "member in const section", display, storedValue, valueFromIdent);
		}

		public void LogMissingXRefLocation(string data, int refId, int uid, string path, bool repairSupported)
		{
			Log(146, repairSupported ? m_Context : MessageContext.Check, data, refId, uid, path);
		}

		public void LogWrongXRefAccessKind(string data, int refId, int uid, string path, bool repairSupported)
		{
			Log(148, repairSupported ? m_Context : MessageContext.Check, data, refId, uid, path);
		}

		public void LogInvalidOffset(string name, string memoryArea)
		{
			Log(512, MessageContext.Check, name, memoryArea);
		}

		public void LogInvalidOptimizedOffsets(PEHashSet<IXmlStructurePart> parts)
		{
			// The parts are sent as a single string joined with ", " instead of as separate
			// arguments.
			Log(513, MessageContext.Check, string.Join(", ", parts));
		}

		public void LogInvalidOptimizedOffsetsExternals()
		{
			Log(514, MessageContext.Check);
		}

		public void LogAmbiguousOffsets(string memberName, int offset, int size, string realm = null)
		{
			// Example: offset 4, size 2 and realm "R" produce "Offset - 4 | Size 2 | Realm - R".
			// With realm null, the " | Realm - ..." suffix is left out.
			Log(515, MessageContext.Check, memberName, $"Offset - {offset} | Size {size}" + ((realm != null) ? (" | Realm - " + realm) : string.Empty));
		}

		public void LogInvalidStructSize(string name, string memoryArea, bool repair)
		{
			// Here a true flag forces the Repair context outright instead of m_Context, so a
			// logger created in check mode still reports Repair. LogInvalidOffsetSetting behaves
			// the same way.
			Log(516, repair ? MessageContext.Repair : MessageContext.Check, name, memoryArea);
		}

		public void LogInvalidBlockSizeAtUsage(string name, string area, int usageSize, int blockSize)
		{
			Log(517, MessageContext.Check, name, area, usageSize, blockSize);
		}

		public void LogInvalidOffsetSetting(string name, string setting, bool repair)
		{
			Log(518, repair ? MessageContext.Repair : MessageContext.Check, name, setting);
		}

		public void LogInvalidOverlayMemberSizes()
		{
			Log(560, m_Context);
		}

		public void LogInvalidStructDepth(ICoreObject block, int storedDepth, int calculatedDepth, bool onlyAsWarning, bool repairSupported)
		{
			// onlyAsWarning selects 529 over 528, and repairSupported selects m_Context over
			// Check. The block's name and Id are joined with no separator between them.
			int messageNumber = (onlyAsWarning ? 529 : 528);
			MessageContext ctx = (repairSupported ? m_Context : MessageContext.Check);
			Log(messageNumber, ctx, $"{block.GetName()}{block.Id}", storedDepth, calculatedDepth);
		}

		internal void LogWrongSetPointCount(ICoreObject block, int calculatedSetPointCount, int storedSetPointCount, bool repairSupported)
		{
			// The block is passed as the object itself, not formatted through GetCoString or
			// GetInfo. The same holds for LogTypeLibStateMismatch and LogRootLinksDifferentBlocks.
			Log(530, repairSupported ? m_Context : MessageContext.Check, block, calculatedSetPointCount, storedSetPointCount);
		}

		internal void LogTypeLibStateMismatch(ICoreObject root)
		{
			Log(768, m_Context, root);
		}

		public void LogLinkInsideTargetContainer(ICoreObject root, string partInfo, bool repair = false)
		{
			// repair defaults to false, so by default this finding is always logged in the Check
			// context.
			Log(769, repair ? m_Context : MessageContext.Check, GetCoString(root), partInfo);
		}

		public void LogTypeLibRootInvalid(ICoreObject copyVersionElement, string additionalInfo = null)
		{
			// The copy-version element is described through GetInfo. additionalInfo may be null
			// and is forwarded as is.
			Log(770, MessageContext.Check, GetInfo(copyVersionElement), additionalInfo);
		}

		public void LogTypeLibWrongRoot(ICoreObject copyVersionElement, string blockRootName, string typeLibRootName)
		{
			Log(771, m_Context, GetInfo(copyVersionElement), blockRootName, typeLibRootName);
		}

		public void LogTypeLibInvalidDependency(ICoreObject copyVersionElement, ICoreObject depCopyVersionElement)
		{
			Log(772, MessageContext.Check, GetInfo(copyVersionElement), GetInfo(depCopyVersionElement));
		}

		public void LogTypeLibMissingDependency(ICoreObject copyVersionElement, string name, string subPartName)
		{
			Log(773, MessageContext.Check, GetInfo(copyVersionElement), name, subPartName);
		}

		public void LogTypeLibWrongDependentRoot(ICoreObject copyVersionElement, ICoreObject depVersionElement, ICoreObject depRoot, ICoreObject prevRoot)
		{
			int code = 774;
			// Both version elements go through GetInfo. The two roots go through GetCoString, so a
			// null previous root appears as "<unknown>".
			Log(code, m_Context, GetInfo(copyVersionElement), GetInfo(depVersionElement), GetCoString(depRoot), GetCoString(prevRoot));
		}

		public void LogTypeLibElementNonVisiblePart(ICoreObject copyVersionElement)
		{
			Log(775, MessageContext.Check, GetInfo(copyVersionElement));
		}

		public void LogRootLinksDifferentBlocks(ICoreObject root, ICoreObject usedByBlock, ICoreObject versionToBlock)
		{
			Log(776, MessageContext.Check, root, usedByBlock, versionToBlock);
		}

		public void LogMissingRootPartBelowPlc(ICoreObject checkObject)
		{
			Log(778, m_Context, GetInfo(checkObject));
		}

		public void LogVersionGuidIsNotAvailable(ICoreObject checkObject)
		{
			Log(800, MessageContext.Check, GetInfo(checkObject));
		}

		public void LogUserTypeVersionGuidIsNotEqualToVersionGuidOfTheVersionElement(ICoreObject checkObject, Guid versionGuid)
		{
			Log(801, m_Context, GetInfo(checkObject), versionGuid);
		}

		public void LogWrongCodeAccessDependingBlock(ICoreObject block)
		{
			// GetBlockName describes the block differently depending on whether it sits inside a
			// type library.
			Log(1024, MessageContext.Check, GetBlockName(block));
		}

		public void LogWrongCodeActualBlock(ICoreObject block)
		{
			Log(1025, MessageContext.Check, GetBlockName(block));
		}

		public void LogUnusedPartInContainer(ICoreObject part)
		{
			Log(784, m_Context, part.GetName(), part.Id);
		}

		public void LogDuplicateLibPartInContainer(ICoreObject part, bool repair)
		{
			// Besides the part's name and Id, the name of the part's parent is included, taken
			// from GetParent.
			Log(785, repair ? m_Context : MessageContext.Check, part.GetName(), part.Id, part.GetParent().GetName());
		}

		internal void LogAmbiguousLocalIdAtMember(uint lid, MemberID memberPath)
		{
			Log(848, m_Context, lid, memberPath);
		}

		internal void LogInvalidLocalIdAtMember(uint lid, MemberID memberPath)
		{
			Log(849, m_Context, lid, memberPath);
		}

		internal void LogWrongRidInTypeInfo(IMember member, uint parentRId, uint typeInfoRId, uint memberRId)
		{
			// Each RId is formatted as "0x" followed by eight upper-case hex digits. For example,
			// 255 becomes "0x000000FF" and 0x1A2B becomes "0x00001A2B".
			Log(1536, MessageContext.Check, member.AccessPath, member.LocalId, $"0x{parentRId:X8}", $"0x{typeInfoRId:X8}", $"0x{memberRId:X8}");
		}

		internal void LogDuplicateLidInTypeInfo(uint typeInfoRId, uint localId)
		{
			// The type-info RId uses the same eight-digit hex form, while the local id is passed
			// as a plain number.
			Log(1541, MessageContext.Check, $"0x{typeInfoRId:X8}", localId);
		}

		internal void LogCannotLoadTypeInfoBinaries()
		{
			Log(1543, MessageContext.Check);
		}

		public void LogSnapshotWithoutOffsetProviderUpToDate()
		{
			// The snapshot findings from here to LogSnapshotOfInstanceDbWithoutSourceBlock take no
			// arguments and all report in m_Context. Their message numbers are not in declaration
			// order.
			Log(1792, m_Context);
		}

		public void LogSnapshotWithoutOffsetProviderOutOfDate()
		{
			Log(1793, m_Context);
		}

		public void LogSnapshotOffsetProviderWithoutBlock()
		{
			Log(1794, m_Context);
		}

		public void LogSnapshotOffsetProviderStructureModifiedDiffers()
		{
			Log(1799, m_Context);
		}

		public void LogSnapshotOffsetProviderHasNoOffsets()
		{
			Log(1796, m_Context);
		}

		public void LogSnapshotOffsetProviderInDifferentTarget()
		{
			Log(1797, m_Context);
		}

		public void LogSnapshotOfInstanceDbWithoutSourceBlock()
		{
			Log(1798, m_Context);
		}

		internal void LogInvalidConnectionState(string messageFromLinkMaintainer)
		{
			// The caller's text is forwarded unchanged, always in the Check context.
			Log(4352, MessageContext.Check, messageFromLinkMaintainer);
		}

		public void LogInstanceDbTimestamps()
		{
			Log(2048, MessageContext.Check);
		}

		public void LogCheckErrorInvalidExternalTypeInstance(IExternalType external)
		{
			// The check and repair variants share message 54 and differ only in their context.
			// Each fixes its context itself instead of reading m_Context.
			Log(54, MessageContext.Check, external.Name);
		}

		public void LogRepairSuccessInvalidExternalTypeInstance(IExternalType external)
		{
			Log(54, MessageContext.Repair, external.Name);
		}

		/// <summary>
		/// Delegates to InterfaceModelHelper.GetInfo so that type-library elements are described
		/// the same way everywhere in this class.
		/// </summary>
		private static string GetInfo(ICoreObject copyVersionElement)
		{
			return InterfaceModelHelper.GetInfo(copyVersionElement);
		}

		/// <summary>
		/// Outside a type library, the block's own name is returned. Inside one, the object linked
		/// through CoreObject.VisiblePartInverse is described by GetInfo instead.
		/// </summary>
		private static string GetBlockName(ICoreObject block)
		{
			if (!block.IsInsideTypeLibrary())
			{
				return block.GetName();
			}
			return GetInfo(block.GetLinkedObject(CoreObject.VisiblePartInverse));
		}

		/// <summary>
		/// Tolerates null, returning "&lt;unknown&gt;". Otherwise it returns the name and Id
		/// separated by a single space.
		/// </summary>
		private static string GetCoString(ICoreObject co)
		{
			if (co == null)
			{
				return "<unknown>";
			}
			return $"{co.GetName()} {co.Id}";
		}
	}
}
