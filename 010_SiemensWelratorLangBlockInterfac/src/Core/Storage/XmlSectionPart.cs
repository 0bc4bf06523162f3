/*
 * Represents one interface section stored in a slot of the storage root part, and passes internal
 * id, local id, member lookup and name map requests to the root so all sections share one id space
 * and name set. On flush an empty non-library section is removed from storage, and a virtual
 * section that does not merge XML gets a new core object placed in its root slot. Undo hooks reset
 * or clear the section, and AddRetValMember puts the return value line first.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.KBEManager;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.Model.Library;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DataServices.VersionElement;
using Siemens.Welrator.Lang.BlockInterface.Common.VersionElement;
using Siemens.Welrator.Lang.Model.VersionElement;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
	internal sealed class XmlSectionPart : XmlStructurePart, IXmlSectionPart
	{
		/// <summary>
		/// Slot of this section in the root's sub-part list, used when a virtual section is given a
		/// core object.
		/// </summary>
		private int m_SubPartIndex;

		public void SetSubPartIndex(int subPartIndex)
		{
			m_SubPartIndex = subPartIndex;
		}

		public XmlSectionPart(IXmlPartRoot root, IInterfacePartData partData, int subPartIndex)
			: base(root, partData, subPartIndex)
		{
			if (subPartIndex < 0)
				throw new ArgumentOutOfRangeException(nameof(subPartIndex));

			m_SubPartIndex = subPartIndex;
		}

		/// <summary>
		/// Registers itself in the root at the line's RefId; Input and Return sections, and any
		/// section under a merging root, merge XML and stay virtual on flush.
		/// </summary>
		public XmlSectionPart(XmlPartLine section)
			: base(section, XmlPartUtility.GetKind(section.Section))
		{
			m_SubPartIndex = section.RefId;
			StorageRootPart.AddPart(m_SubPartIndex, this);
			MergeXML = StorageRootPart.MergeXML ||
					   section.Section == Section.Input ||
					   section.Section == Section.Return;
		}

		protected override void DoFlush()
		{
			// An empty section keeps nothing stored: its offsets are finalized, its part deleted
			// and its counters and type flags reset; a virtual one has nothing to remove.
			if (TotalMemberCount == 0 && Declaration.BlockType != Lang.Types.DOLExternal.TypeSystem.BlockClass.Library)
			{
				if (IsVirtual)
					return;

				StorageRootPart.StoreCachedData();
				var offsetCalculation = OffsetCalculatorFactory.Instance.Create(this, false);
				offsetCalculation.FinalizeAndStoreOffsets();
				DeletePart(MemberID.Empty, false);
				AtMemberCount = UserHiddenCount = 0;
				ResetOffsetStorage(true);
				TypeFlags = default(TypeFlags);
				return;
			}

			if (IsVirtual && !MergeXML)
			{
				var hideSection = Utilities.HideSectionInIDB(ParentLine.Section);
				PartCoreObject = XmlPartFactory.Instance.CreatePart(StorageManager, ParentLine.Section, hideSection);
				ModelHelper.SetPartAt(StorageRootPart.PartCoreObject, m_SubPartIndex, PartCoreObject, false);
				ResetOffsetStorage(true);
			}

			base.DoFlush();
			StorageRootPart.StoreCachedData();
		}

		public override void ChangedDuringUndo()
		{
			if (!PartCoreObject.IsValidObject())
				PartCoreObject = null;

			base.ChangedDuringUndo();
			if (ParentLine.Section == Section.Return)
			{
				var line = LineCollection[0];
				Declaration.EventBroker.RaiseChangedEvent(line.MemberID, MemberProperty.None, EventCause.Modified);
			}
		}

		public override void CreatedDuringUndo()
		{
			// Starts from an empty line collection before the base change and create handling
			// rebuild it.
			LineCollection = Core.Storage.LineCollection.Empty;
			base.ChangedDuringUndo();
			base.CreatedDuringUndo();
		}

		public override bool DeletedDuringUndo()
		{
			// Merged sections refuse deletion, which makes PrepareSubPartsInsideUndo keep them in
			// their slot.
			if (MergeXML)
				return false;

			PartCoreObject = null;
			ChangedDuringUndo();
			return base.DeletedDuringUndo();
		}

		public override uint GetNextFreeInternalId(bool updateTrackingGuid)
		{
			return StorageRootPart.GetNextFreeInternalId(updateTrackingGuid);
		}

		public override uint LookAheadNextInternalId()
		{
			return StorageRootPart.LookAheadNextInternalId();
		}

		public override void TrySetHighestInternalId(uint id)
		{
			StorageRootPart.TrySetHighestInternalId(id);
		}

		public override ILine FindMemberById(uint id)
		{
			return StorageRootPart.FindMemberById(id);
		}

		public override IDictionary<uint, ILine> GetIdDictionary()
		{
			return StorageRootPart.GetIdDictionary();
		}

		/// <summary>
		/// A proposed local id is taken only if no line under any root line uses it, and the root's
		/// highest id is then raised; for example, proposing 7 when 7 is free returns 7. Otherwise,
		/// or for 0, the root allocates the id.
		/// </summary>
		public override uint GetNextLocalId(uint proposedLId = 0)
		{
			if (proposedLId != 0)
			{
				var inUse = false;
				foreach (ILine line in StorageRootPart.LineCollection)
				{
					if (line.Lines.Any(l => l.LocalId == proposedLId))
					{
						inUse = true;
						break;
					}
				}

				if (!inUse)
				{
					TrySetHighestLocalId(proposedLId);
					return proposedLId;
				}
			}

			return ((IXmlStructuralPartBase) StorageRootPart).GetNextLocalId();
		}

		public override void TrySetHighestLocalId(uint localId)
		{
			StorageRootPart.TrySetHighestLocalId(localId);
		}

		public override PEDictionary<string, IXmlPartLine> GetNameMap(bool fillMap = true)
		{
			return ((IXmlStructuralPartBase) StorageRootPart).GetNameMap(fillMap);
		}

		public override void RefreshCachedData()
		{
			StorageRootPart.RefreshCachedData();
			base.RefreshCachedData();
		}

		/// <summary>
		/// Adds a void-typed, non-retain Ret_Val at index 0 with read, write and visible flags,
		/// plus temp write access outside system library creation. It also saves only then.
		/// </summary>
		public void AddRetValMember()
		{
			var memberFlags = MemberFlags.Visible | MemberFlags.WriteAccess | MemberFlags.ReadAccess;
			if (!BlockInterfaceContext.IsCreateSysLibActive)
				memberFlags |= MemberFlags.TempWriteAccess;

			var ridVoid = new RId2(TypeClass.None);
			var type = TypeDataFactory.Instance.CreateFromRid(MemberContext, null, ridVoid);
			var storageMember = new XmlPartLine(this, GetNextFreeInternalId(true), "Ret_Val", type, 
				Section.Return, -1, -1)
			{
				LocalId = GetNextLocalId(),
				MemberFlags = memberFlags,
				StoredRemanence = ParameterArea.NonRetain,
				ChangeVersion = 1
			};
			LineCollection.InsertLine(0, storageMember);
			ChangeMemberCount(1, false, false);

			if (!BlockInterfaceContext.IsCreateSysLibActive)
				Save();
		}
	}
}
