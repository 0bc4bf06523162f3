/*
 * Shared base for interface parts that hold an ordered collection of member lines, read lazily
 * from storage, together with per-part counters, a case-insensitive name index and offset data.
 * Counters, offset info and path length are copied from the part's stored data when it exists, and
 * the counters are written back when the part flushes. Members are added, removed, renamed and
 * retyped through methods that keep the counters, internal and local ids, RId slots, name map and
 * the external-type, named-value-type and structural-constant usages in step with the line
 * collection. After an undo, the lines are re-read and matched to the old ones by internal id to
 * raise deleted, added and changed events. Offset calculation walks the lines recursively into
 * merged structure parts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Views;
using Siemens.Welrator.Lang.BlockInterface.Infos;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.BlockInterface.Stores;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Interfaces;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.NamedValueTypes.Internal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.Types;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.PlcLanguages.BlockInterface.ExtraInfoEventHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Internal;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.RealmsHandling;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.Lang.BlockInterface.Core.EventHandling;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
	internal abstract class XmlStructuralPartBase : XmlPartBase, IXmlStructuralPartBase
	{
		/// <summary>
		/// Group names of s_RegexNameSuffix, used to read the separator and the digits of a matched
		/// suffix.
		/// </summary>
		private const string s_GroupUnderscore = "underscore";

		private const string s_GroupNumber = "number";

		/// <summary>
		/// Matches a run of trailing digits, optionally preceded by one underscore; for "Motor_12"
		/// underscore is "_" and number is "12", for "Tank7" underscore is empty.
		/// </summary>
		private static readonly Regex s_RegexNameSuffix = new Regex("((?<underscore>_?)(?<number>[0-9]+))$");

		/// <summary>
		/// Null until the lines are first read; IsLoaded and the TypeFlags getter test exactly
		/// this.
		/// </summary>
		private LineCollection m_Lines;

		/// <summary>
		/// Name to line index with case-insensitive keys, built on demand by GetNameMap and dropped
		/// by RefreshCachedData, so it may be null while lines are loaded.
		/// </summary>
		private PEDictionary<string, IXmlPartLine> m_Name2LineMap;

		/// <summary>
		/// Id seeds and member counts, copied from PartData by LoadCachedData and written back by
		/// StoreCachedData.
		/// </summary>
		private InterfaceCounter m_Counter;

		/// <summary>
		/// Created lazily by the OffsetStorage property and discarded by ResetOffsetStorage.
		/// </summary>
		private OffsetStorage m_OffsetStorage;

		private OffsetInfo m_OffsetInfo;

		/// <summary>
		/// Kept apart from m_OffsetInfo but loaded from PartData together with it.
		/// </summary>
		private ushort m_PathLength;

		/// <summary>
		/// Reads the member lines from the given storage; a null result means no lines could be
		/// read, which the private ReadLines() handles.
		/// </summary>
		protected abstract LineCollection ReadLines(IStorageReader reader);

		/// <summary>
		/// Stored unsigned in the counter, so the setter casts and a negative value wraps.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int TotalMemberCount
		{
			get
			{
				return (int)this.m_Counter.MemberCount;
			}
			set
			{
				this.m_Counter.MemberCount = (uint)value;
			}
		}

		/// <summary>
		/// Count of members that are not user visible; kept as a 16-bit value, so the setter keeps
		/// only the low 16 bits.
		/// </summary>
		public int UserHiddenCount
		{
			get
			{
				return (int)this.m_Counter.UserHiddenCount;
			}
			set
			{
				this.m_Counter.UserHiddenCount = (ushort)value;
			}
		}

		/// <summary>
		/// Count of overlay members maintained by ChangeMemberCount, also stored in 16 bits.
		/// </summary>
		public int AtMemberCount
		{
			get
			{
				return (int)this.m_Counter.AtMemberCount;
			}
			set
			{
				this.m_Counter.AtMemberCount = (ushort)value;
			}
		}

		/// <summary>
		/// This and the two manager properties below forward to StorageRootPart, so they need it to
		/// be set.
		/// </summary>
		public IExternalTypeInstanceManager ExternalTypeInstanceManager
		{
			get
			{
				return this.StorageRootPart.ExternalTypeInstanceManager;
			}
		}

		public IExternalTypeReferenceManager ExternalTypeReferenceManager
		{
			get
			{
				return this.StorageRootPart.ExternalTypeReferenceManager;
			}
		}

		public INamedValueTypeManager NamedValueTypeManager
		{
			get
			{
				return this.StorageRootPart.NamedValueTypeManager;
			}
		}

		/// <summary>
		/// Used for a part built straight from storage; sub part index 1 goes to the base and the
		/// cached data is loaded from partData.
		/// </summary>
		protected XmlStructuralPartBase(IStorageManager storage, IInterfacePartData partData)
			: base(storage, partData, 1, InterfacePartKind.NotSet)
		{
			LoadCachedData();
		}

		/// <summary>
		/// Sub part of the given root; the base receives subPartIndex offset by 4, and the root is
		/// set before the cached data is loaded.
		/// </summary>
		protected XmlStructuralPartBase(IXmlPartRoot rootPart, IInterfacePartData partData, int subPartIndex)
			: base(rootPart.StorageManager, partData, subPartIndex + 4, InterfacePartKind.NotSet)
		{
			StorageRootPart = rootPart;
			LoadCachedData();
		}

		/// <summary>
		/// Creates a new part of the given kind under an existing part's root, without stored data,
		/// so the id seeds, depth and path length are set directly instead of through
		/// LoadCachedData.
		/// </summary>
		protected XmlStructuralPartBase(IXmlStructuralPartBase partPart, InterfacePartKind kind, int subPartIndex)
			: base(partPart.StorageManager, kind, subPartIndex + 4)
		{
			StorageRootPart = partPart.StorageRootPart;
			m_Counter.HighestAssignedInternalId = 50u;
			m_Counter.HighestAssignedLocalId = 8u;
			StructDepth = 1;
			PathLength = 1;
		}

		/// <summary>
		/// Without PartData the part starts from fixed seeds: the next internal id is 51, the next
		/// local id is 9, flags are 16, and struct depth and path length are 1.
		/// </summary>
		public void LoadCachedData()
		{
			IInterfacePartData partData = PartData;
			if (partData != null)
			{
				m_Counter = partData.Counter;
				m_OffsetInfo = partData.OffsetInfo;
				m_PathLength = partData.PathLength;
				return;
			}
			m_Counter = new InterfaceCounter
			{
				HighestAssignedInternalId = 50u,
				HighestAssignedLocalId = 8u
			};
			m_OffsetInfo = new OffsetInfo
			{
				Flags = 16u,
				StructDepth = 1
			};
			m_PathLength = 1;
		}

		/// <summary>
		/// The base flush runs first, then the counters go back into PartData.
		/// </summary>
		protected override void DoFlush()
		{
			base.DoFlush();
			StoreCachedData();
		}

		/// <summary>
		/// Only the counters are written back here; offset info and path length are not.
		/// </summary>
		public void StoreCachedData()
		{
			if (PartData != null)
			{
				PartData.Counter = m_Counter;
			}
		}

		/// <summary>
		/// Pre-increments the highest id, so with the seed of 50 the first id handed out is 51. The
		/// storage manager's tracking-guid flag is raised only when asked for and
		/// RequiresTrackingGuidUpdate agrees; it is never cleared here.
		/// </summary>
		public virtual uint GetNextFreeInternalId(bool updateTrackingGuid)
		{
			if (updateTrackingGuid && RequiresTrackingGuidUpdate())
			{
				StorageManager.UpdateTrackingGuid = true;
			}
			return ++m_Counter.HighestAssignedInternalId;
		}

		/// <summary>
		/// False during system library creation, while pasting a type or IDB from import/export,
		/// for a frozen interface and for a classic regenerate; true otherwise.
		/// </summary>
		private bool RequiresTrackingGuidUpdate()
		{
			if (BlockInterfaceContext.IsCreateSysLibActive)
			{
				return false;
			}
			if (GlobalContext.CurrentContext == OperationContext.PasteTypeOrIdbFromImportExport)
			{
				return false;
			}
			if (Declaration.IsFreezedInterface)
			{
				return false;
			}
			if (Declaration.IsClassicRegenerate())
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same value GetNextFreeInternalId would return, without consuming it or touching the
		/// tracking flag.
		/// </summary>
		public virtual uint LookAheadNextInternalId()
		{
			return m_Counter.HighestAssignedInternalId + 1;
		}

		/// <summary>
		/// Only raises the seed; an id below the current highest leaves it unchanged. Unlike
		/// TrySetHighestLocalId it does not mark the part dirty.
		/// </summary>
		public virtual void TrySetHighestInternalId(uint id)
		{
			m_Counter.HighestAssignedInternalId = Math.Max(m_Counter.HighestAssignedInternalId, id);
		}

		/// <summary>
		/// A nonzero proposal is taken when no line already uses it, and it raises the seed: with
		/// highest 8, proposing 20 returns 20 and the next call without a proposal returns 21. A
		/// used or zero proposal falls back to the next seed value. The check scans LineCollection,
		/// which loads the lines.
		/// </summary>
		public virtual uint GetNextLocalId(uint proposedLId = 0u)
		{
			if (proposedLId != 0)
			{
				bool isProposedIdUsed = LineCollection.Any((ILine l) => l.LocalId == proposedLId);
				if (!isProposedIdUsed)
				{
					TrySetHighestLocalId(proposedLId);
					return proposedLId;
				}
			}
			return ++m_Counter.HighestAssignedLocalId;
		}

		public virtual void TrySetHighestLocalId(uint localId)
		{
			if (m_Counter.HighestAssignedLocalId < localId)
			{
				m_Counter.HighestAssignedLocalId = localId;
				SetDirty();
			}
		}

		public MemberContext MemberContext { get; set; }

		/// <summary>
		/// Returns the cached context when set. Otherwise the lines of the root, or of the storage
		/// manager's root when this part is the root, are walked to load child parts, and
		/// MemberContext is checked again afterwards. If it is still missing, block parts return
		/// null and other parts throw unless throwOnError is false.
		/// </summary>
		public MemberContext VerifyMemberContext(bool throwOnError = true)
		{
			if (MemberContext != null)
			{
				return MemberContext;
			}
			if (this is XmlSectionPart)
			{
				foreach (ILine line in StorageRootPart.LineCollection)
				{
					if (this == line.ChildrenPart)
					{
						break;
					}
				}
				return MemberContext;
			}
			IXmlPartRoot root = StorageRootPart;
			if (root == this)
			{
				root = StorageManager.Root;
			}
			// First pass: descends only through structure children.
			foreach (IXmlPartLine c in root.LineCollection)
			{
				TouchChildrenPart(c, includeExternal: false);
			}
			// A second pass that also walks non-structure children and base members runs only when
			// the first pass found nothing and the part is not the storage manager's root itself.
			if (MemberContext == null && root != this)
			{
				foreach (IXmlPartLine c2 in root.LineCollection)
				{
					TouchChildrenPart(c2, includeExternal: true);
				}
			}
			if (MemberContext == null)
			{
				if (this is XmlBlockPart)
				{
					if (root.BaseMember != null && root.BaseMember.Lines == null)
					{
					}
				}
				else if (throwOnError)
				{
					throw new InvalidOperationException("Cannot find MemberContext for " + this + " of " + Declaration);
				}
			}
			return MemberContext;
		}

		/// <summary>
		/// Recurses depth first through the children parts of a line. With includeExternal false
		/// only XmlStructurePart children are entered; with it true any children part is entered
		/// and its base member is walked as well.
		/// </summary>
		private static void TouchChildrenPart(IXmlPartLine parent, bool includeExternal)
		{
			IXmlStructuralPartBase childrenPart = parent.ChildrenPart;
			if (childrenPart != null && (childrenPart is XmlStructurePart | includeExternal))
			{
				foreach (IXmlPartLine line in childrenPart.LineCollection)
				{
					TouchChildrenPart(line, includeExternal);
				}
				if (includeExternal && (childrenPart.BaseMember != null))
				{
					TouchChildrenPart(childrenPart.BaseMember, includeExternal: true);
				}
			}
		}

		/// <summary>
		/// Reads lazily from StorageInOut on first access; the setter replaces the lines without
		/// touching counters, name map or offsets.
		/// </summary>
		public LineCollection LineCollection
		{
			get
			{
				return m_Lines ?? (m_Lines = ReadLines(StorageInOut));
			}
			set
			{
				m_Lines = value;
			}
		}

		public bool IsLoaded
		{
			get
			{
				return m_Lines != null;
			}
		}

		/// <summary>
		/// Discards the current lines and cached data first, then reads from the given reader
		/// instead of StorageInOut.
		/// </summary>
		public void Read(IStorageReader reader)
		{
			ClearLineCollection();
			m_Lines = ReadLines(reader);
		}

		/// <summary>
		/// Without force, an already loaded part is left as it is; reading the property is what
		/// triggers the load.
		/// </summary>
		public override void Load(bool force = false)
		{
			if (force && m_Lines != null)
			{
				ClearLineCollection();
			}
			LineCollection lines = LineCollection;
		}

		/// <summary>
		/// Dropping the lines also reloads counters and offset info from PartData and discards the
		/// name map and offset storage, so the next access starts from stored state.
		/// </summary>
		public virtual void ClearLineCollection()
		{
			m_Lines = null;
			RefreshCachedData();
			ResetOffsetStorage();
		}

		/// <summary>
		/// Base parts have no base member; VerifyMemberContext and TouchChildrenPart read it to
		/// walk inherited members.
		/// </summary>
		public virtual IXmlPartLine BaseMember
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Looks up by internal id inside this part's lines only.
		/// </summary>
		public virtual ILine FindMemberById(uint id)
		{
			return LineCollection.FindMemberWithInternalId(id);
		}

		/// <summary>
		/// No id dictionary at this level; RemoveLinesOfSectionFromIdDictionary works on whatever a
		/// part returns here.
		/// </summary>
		public virtual IDictionary<uint, ILine> GetIdDictionary()
		{
			return null;
		}

		/// <summary>
		/// Position -1 appends. The line goes into an existing name map under the empty name,
		/// matching ChangeName, which removes line.Name ?? empty before adding the real name.
		/// Members that are not user visible count toward UserHiddenCount.
		/// </summary>
		public virtual IXmlPartLine AddNewMember(int pos, CreationParameters cps)
		{
			LineCollection lines = LineCollection;
			if (pos == -1)
			{
				pos = lines.Count;
			}
			uint internalId = GetInternalID(cps);
			XmlPartLine xmlPartLine = new XmlPartLine(this, internalId);
			lines.InsertLine(pos, xmlPartLine);
			m_Name2LineMap?.Add(string.Empty, xmlPartLine);
			ChangeMemberCount(1, !cps.IsUserVisible);
			SetDirty();
			return xmlPartLine;
		}

		/// <summary>
		/// Ids are chosen in this order: an explicit nonzero id from CreationParamEx; a proposed id
		/// from paste data of the same block when it fits this part and is free; otherwise the next
		/// free id. Ids taken from outside raise the seed so later generated ids do not collide.
		/// </summary>
		private uint GetInternalID(CreationParameters cps)
		{
			CreationParamEx creationParamEx = cps as CreationParamEx;
			uint internalId = ((creationParamEx == null) ? 0u : creationParamEx.Id);
			if (internalId != 0)
			{
				TrySetHighestInternalId(internalId);
				return internalId;
			}
			if (cps.PasteData?.ProposedMemberID is MemberID && cps.PasteData.BlockId == Declaration.BlockLogicObject.GetIpiInstanceId())
			{
				MemberID iD = (MemberID)cps.PasteData.ProposedMemberID;
				// A proposed id fits when it is one level deep and this is a section or root part,
				// or when this is a structure part whose parent line's id path equals the
				// proposal's parent path; it must also be unused here.
				if (((iD.Depth == 1 && ((this is XmlSectionPart) || this is XmlPartRoot)) || (this is XmlStructurePart && ((XmlStructurePart)this).ParentLine.MemberID.EqualsIdPath(iD.GetParent()))) && FindMemberById(iD.LastId) == null)
				{
					internalId = iD.LastId;
					TrySetHighestInternalId(internalId);
				}
			}
			// A freshly generated id that is already in use throws, except in DB blocks, where it
			// is kept.
			if (internalId == 0)
			{
				internalId = GetNextFreeInternalId(NeedsNewTrackingGuid(this));
				ILine iLine = FindMemberById(internalId);
				if (iLine != null && Declaration.BlockType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.DB)
				{
					throw new Siemens.Welrator.Lang.BlockInterface.BlockInterfaceException(Declaration?.ToString() + ": duplicate ID " + internalId + ". ID is already used by member: " + iLine);
				}
			}
			return internalId;
		}

		/// <summary>
		/// Root parts always request a new tracking guid; a structure part does not when its parent
		/// line's section is hidden in the IDB; any other part does.
		/// </summary>
		private static bool NeedsNewTrackingGuid(XmlStructuralPartBase part)
		{
			if (part is XmlPartRoot)
			{
				return true;
			}
			IXmlPartLine parentLine = (part as XmlStructurePart)?.ParentLine;
			return parentLine == null || !Utilities.HideSectionInIDB(parentLine.Section);
		}

		/// <summary>
		/// Add-on data is notified with the member id before the line leaves the collection. The
		/// name map is updated only if it already exists. Returns true when the last member of a
		/// SectionAndRoot part has gone.
		/// </summary>
		public virtual bool RemoveMember(IXmlPartLine line)
		{
			MemberID memberID = line.MemberID;
			StorageManager.SetDeletedCounter();
			AddOnDataSupport.OnMemberDeleted(StorageManager, memberID);
			LineCollection.Remove(line);
			PEDictionary<string, IXmlPartLine> nameMap = GetNameMap(fillMap: false);
			nameMap?.Remove(line.Name);
			ChangeMemberCount(-1, !line.IsUserVisible, Utilities.IsOverlay(line));
			CleanupOldType(line, line.TypeData, setStructureChangeVersion: true);
			Declaration.ErrorStore.RemoveAll(memberID);
			SetDirty();
			return TotalMemberCount == 0 && Kind == InterfacePartKind.SectionAndRoot;
		}

		/// <summary>
		/// Applies the same delta to each counter that applies: removing a hidden overlay member
		/// with delta -1 lowers TotalMemberCount, AtMemberCount and UserHiddenCount by one each.
		/// </summary>
		protected void ChangeMemberCount(int delta, bool isHiddenMember = false, bool isOverlayMember = false)
		{
			TotalMemberCount += delta;
			if (isOverlayMember)
			{
				AtMemberCount += delta;
			}
			if (isHiddenMember)
			{
				UserHiddenCount += delta;
			}
		}

		/// <summary>
		/// Both members must be lines of this part; otherwise an InvalidOperationException is
		/// thrown before anything moves.
		/// </summary>
		public void SwapMembers(ILine firstMember, ILine secondMember)
		{
			if (firstMember == null)
			{
				throw new ArgumentNullException("firstMember");
			}
			if (secondMember == null)
			{
				throw new ArgumentNullException("secondMember");
			}
			int firstIndex = LineCollection.IndexOf(firstMember);
			int secondIndex = LineCollection.IndexOf(secondMember);
			if (firstIndex < 0 || secondIndex < 0)
			{
				throw new InvalidOperationException("One member not found");
			}
			LineCollection.Swap(firstIndex, secondIndex);
			SetDirty();
		}

		/// <summary>
		/// For a nonempty member id, each line's usages are released before the part is dropped.
		/// Lines without a RefId give up only a named value type usage and keep their RId slot.
		/// Structure or section lines delete their sub part through the root, recursively. Other
		/// lines leave the reference and instance managers. Afterwards the counters are zeroed
		/// entirely, not reloaded.
		/// </summary>
		public override void DeletePart(MemberID memberID, bool removeIdents)
		{
			if (!memberID.IsEmpty())
			{
				foreach (IXmlPartLine line in LineCollection)
				{
					short refId = line.RefId;
					if (refId == -1)
					{
						if (line.TypeData.ReferencesNamedValueType)
						{
							NamedValueTypeManager.RemoveUsage(line);
						}
						continue;
					}
					ITypeDataPrivate typeData = line.TypeData;
					if (line.RIdRaw.IsStructOrSection)
					{
						StorageRootPart.DeletePartAt(refId, line.MemberID, removeIdents);
					}
					else
					{
						if (typeData.IsReference)
						{
							ExternalTypeReferenceManager.RemoveUsage(line.MemberID);
							if (line.ImplementationRefId != -1)
							{
								ExternalTypeInstanceManager.RemoveUsage(line.MemberID);
							}
						}
						if (typeData.IsExternalType)
						{
							ExternalTypeInstanceManager.RemoveUsage(line.MemberID);
						}
					}
					ReleaseRIdSlot(line.RIdRaw, typeData.ArrayOfDtStructIndex);
				}
			}
			ClearLineCollection();
			m_Counter = default(InterfaceCounter);
			base.DeletePart(memberID, removeIdents);
		}

		/// <summary>
		/// A part whose lines were never loaded only needs its offset storage reset; a loaded part
		/// is re-read and compared against the old lines. A null re-read leaves the part unloaded
		/// and raises no events.
		/// </summary>
		public override void ChangedDuringUndo()
		{
			base.ChangedDuringUndo();
			RefreshCachedData();
			LineCollection lineCollection = m_Lines;
			if (lineCollection == null)
			{
				ResetOffsetStorage();
				return;
			}
			LineCollection lineCollection2 = ReadLines();
			if (lineCollection2 != null)
			{
				SendUndoEvents(lineCollection, lineCollection2);
			}
		}

		/// <summary>
		/// Lines are matched by internal id. RemoveDeletedMembers first removes vanished lines from
		/// oldLines and returns each kept id with its index after those removals, so a deletion
		/// alone does not make later lines look moved: old [A,B,C] and new [A,C,D] give A 0 and C
		/// 1, both unchanged, while D raises an added event. A kept line raises one changed event
		/// if its index or ChangeVersion differs, and its old line object is disposed unless it is
		/// a section.
		/// </summary>
		internal void SendUndoEvents(LineCollection oldLines, LineCollection newMembers)
		{
			PEDictionary<uint, int> val = RemoveDeletedMembers(oldLines, newMembers);
			IDeclaration declaration = Declaration;
			m_Lines = newMembers;
			for (int i = 0; i < newMembers.Count; i++)
			{
				XmlPartLine line = newMembers[i];
				if (!val.TryGetValue(line.Id, out var value))
				{
					// A new plain-struct line gets its structure part rebound before the added
					// event fires.
					if (line.TypeData.IsPlainStruct())
					{
						UpdateStructPart(line);
					}
					line.RaiseAddedEventInsideUndo();
				}
				else
				{
					// The existing structure part of a kept struct or section line is pointed at
					// the new line object.
					if (line.IsStructOrSection())
					{
						XmlStructurePart xmlStructurePart = StorageRootPart.GetSubPart(line) as XmlStructurePart;
						if (xmlStructurePart?.ParentLine != null)
						{
							UpdateParentAndContext(xmlStructurePart, line);
						}
					}
					XmlPartLine lp = oldLines[value];
					bool isChanged = i != value;
					if (line.ChangeVersion != lp.ChangeVersion)
					{
						isChanged = true;
					}
					if (isChanged)
					{
						ChangedEventArgsEx e = new ChangedEventArgsEx(declaration, line.MemberID, MemberProperty.All, EventCause.Unknown, null, null);
						declaration.EventBroker.RaiseChangedEvent(e);
					}
					if (!lp.IsSection)
					{
						lp.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Rebinds the structure part of a newly added struct line. Nothing happens when the part
		/// has no parent line, or when it is in the same section and its ParentId is empty or
		/// already this member's id. Otherwise it is attached to the line and its lines and
		/// ParentId are cleared. Every other structure part whose ParentId lies under the old
		/// parent path is then detached and cleared too.
		/// </summary>
		private void UpdateStructPart(IXmlPartLine line)
		{
			XmlStructurePart xmlStructurePart = StorageRootPart.GetSubPart(line) as XmlStructurePart;
			if (xmlStructurePart?.ParentLine == null)
			{
				return;
			}
			MemberID parentId = xmlStructurePart.ParentId;
			if (xmlStructurePart.ParentLine.Section == line.Section && (parentId == MemberID.Empty || parentId == line.MemberID))
			{
				return;
			}
			UpdateParentAndContext(xmlStructurePart, line);
			xmlStructurePart.ClearLineCollection();
			xmlStructurePart.ParentId = MemberID.Empty;
			if (parentId == MemberID.Empty)
			{
				return;
			}
			foreach (IXmlPartBase subPart in StorageRootPart.SubParts)
			{
				if (subPart != xmlStructurePart && subPart is XmlStructurePart xmlStructurePart2 && xmlStructurePart2.ParentLine != null && !(xmlStructurePart2.ParentId == MemberID.Empty) && xmlStructurePart2.ParentId.StartsWithIdPath(parentId))
				{
					xmlStructurePart2.ParentId = MemberID.Empty;
					xmlStructurePart2.ParentLine = null;
					xmlStructurePart2.ClearLineCollection();
				}
			}
		}

		/// <summary>
		/// Removes the internal ids of a section's child lines from this part's id dictionary,
		/// optionally notifying add-on data for each; a missing or empty children part is skipped.
		/// </summary>
		internal void RemoveLinesOfSectionFromIdDictionary(IXmlPartLine line, bool updateAddOnDataContainers = false)
		{
			IXmlStructuralPartBase childrenPart = line.ChildrenPart;
			if (childrenPart != null && childrenPart.TotalMemberCount != 0)
			{
				IDictionary<uint, ILine> idDictionary = GetIdDictionary();
				foreach (ILine line2 in childrenPart.LineCollection)
				{
					idDictionary.Remove(line2.Id);
					if (updateAddOnDataContainers)
					{
						AddOnDataSupport.OnMemberDeleted(StorageManager, line2.MemberID);
					}
				}
			}
		}

		/// <summary>
		/// Reads from StorageInOut; on null it also clears m_Lines and, for a structure part, its
		/// parent line.
		/// </summary>
		private LineCollection ReadLines()
		{
			LineCollection lineCollection = ReadLines(StorageInOut);
			if (lineCollection == null)
			{
				m_Lines = null;
				if (this is XmlStructurePart xmlStructurePart)
				{
					xmlStructurePart.ParentLine = null;
				}
			}
			return lineCollection;
		}

		/// <summary>
		/// The part's current context is taken first, given the new member as remanence owner, and
		/// reassigned after ParentLine changes.
		/// </summary>
		private static void UpdateParentAndContext(XmlStructurePart part, IXmlPartLine member)
		{
			MemberContext memberContext = part.MemberContext;
			memberContext.SetRemanenceOwner(member);
			part.ParentLine = member;
			part.MemberContext = memberContext;
		}

		/// <summary>
		/// Builds the set of new ids, then walks oldLines in place. Kept lines are recorded at
		/// their current index and the index advances; removed lines are deleted at the same index
		/// without advancing. A removed section first takes its children's ids out of the id
		/// dictionary, and each removed line raises its deleted event and is disposed.
		/// </summary>
		private PEDictionary<uint, int> RemoveDeletedMembers(LineCollection oldLines, IEnumerable<ILine> newMembers)
		{
			HashSet<uint> hashSet = new HashSet<uint>();
			foreach (ILine newMember in newMembers)
			{
				hashSet.Add(newMember.Id);
			}
			PEDictionary<uint, int> val = new PEDictionary<uint, int>(oldLines.Count);
			int i = 0;
			while (i < oldLines.Count)
			{
				uint id = oldLines[i].Id;
				if (hashSet.Contains(id))
				{
					val.Add(id, i);
					i++;
					continue;
				}
				XmlPartLine xmlPartLine = oldLines[i];
				if (xmlPartLine.IsSection)
				{
					RemoveLinesOfSectionFromIdDictionary(xmlPartLine);
				}
				oldLines.RemoveAt(i);
				xmlPartLine.RaiseDeletedEvent();
				xmlPartLine.Dispose();
			}
			return val;
		}

		/// <summary>
		/// Called after line.TypeData already holds the new type; oldTypeData is the previous one.
		/// The branches are tried in order. Struct to struct keeps the struct RId and resets
		/// StoreInterface when the stored interface has no errors and the struct has members. The
		/// same external type object refreshes the RId. System library creation keeps a library
		/// struct RId and, for the same external type, gives the line a new id. An external type
		/// unchanged in kind and reference-ness only adjusts the array slot. Returns whether the
		/// internal id was changed.
		/// </summary>
		public bool SetType(IXmlPartLine line, ITypeDataPrivate oldTypeData, bool isReference = false)
		{
			bool internalIdChanged = false;
			line.SetDirty();
			ITypeDataPrivate typeData = line.TypeData;
			if (oldTypeData.IsPlainStruct() && typeData.IsPlainStruct())
			{
				typeData.UpdateStructRId(oldTypeData);
				IDeclaration declaration = Declaration;
				if (((IDeclarationBuilder)declaration).Has(InterfaceState.StoreInterface) && (!declaration.HasErrorStore || declaration.ErrorStore.Count == 0) && line.ChildrenPart.TotalMemberCount != 0)
				{
					declaration.Reset(InterfaceState.StoreInterface);
				}
			}
			else if (((object)typeData == oldTypeData) && typeData.GetExternalType() != null && (line.RefId != -1))
			{
				typeData.UpdateStructRId(this);
			}
			else if (BlockInterfaceContext.IsCreateSysLibActive && oldTypeData.RIdRaw.IsLibStruct)
			{
				typeData.UpdateStructRId(oldTypeData);
				if (typeData.Kind == TypeDataKind.External && (typeData.GetExternalType() == oldTypeData.GetExternalType()))
				{
					ChangeInternalID(line);
					internalIdChanged = true;
				}
			}
			else if (typeData.IsExternalType && line.RefId != -1 && (typeData.GetExternalType() == oldTypeData.GetExternalType()) && (typeData.IsReference == oldTypeData.IsReference))
			{
				// An external array that becomes a non-array gives back its slot; a non-array that
				// becomes an array requests one through UpdateStructRId.
				if (oldTypeData.IsArray)
				{
					if (!typeData.IsArray)
					{
						ReleaseRIdSlot(oldTypeData.RIdRaw, oldTypeData.ArrayOfDtStructIndex);
					}
				}
				else if (typeData.IsArray)
				{
					typeData.UpdateStructRId(this);
				}
			}
			else
			{
				// General case: a non-struct line whose old type was external or a plain struct
				// gets a new internal id, except during an import paste.
				internalIdChanged = !line.IsStructOrSection() && (oldTypeData.IsExternalType || oldTypeData.IsPlainStruct()) && GlobalContext.CurrentContext != OperationContext.PasteTypeOrIdbFromImportExport;
				if (internalIdChanged)
				{
					IDeclaration declaration2 = Declaration;
					// Collected events are fired with the old type put back on the line, so they
					// are reported under the old id and old type; the new type is restored before
					// the id changes.
					if (declaration2.HasOffsets && line.Section == Section.Temp && ((IEventBroker)declaration2.EventBroker).HasCollectedEvents)
					{
						StorageManager.UpdateTimeStamps(Timestamps.EliminatedStructArrayCCheck);
					}
					line.SetTypeData(oldTypeData, null);
					declaration2.EventBroker.FireCollectedEventsBeforeIdChange(line.MemberID);
					line.SetTypeData(typeData, null);
				}
				// The structure change version is bumped here only when the id stays. Cleanup runs
				// before the new RId is requested, so the old slot is freed first. The id change
				// below skips the external managers because the old usage has just been removed.
				CleanupOldType(line, oldTypeData, !internalIdChanged, isReference);
				CompilerMessage typeError = typeData.TypeError;
				typeData.UpdateStructRId(this);
				if (internalIdChanged)
				{
					ChangeInternalID(line, updateExternals: false);
				}
				if (line.IsStructOrSection())
				{
					// An old invalid type combined with struct index 255, a value ReleaseRIdSlot
					// also skips, marks the line invalid instead of creating a structure.
					if (oldTypeData == TypeDataFactory.Instance.InvalidType && typeData.RId.StructIndex == 255)
					{
						typeData.SetToInvalid(typeData.TypeError, TypeErrorCategory.Major);
						Declaration.SetError(line.MemberID, MemberProperty.Type, typeData.TypeError);
					}
					else
					{
						StorageRootPart.CreateStructure(line);
						// The type error is reported again only when creating the structure
						// changed it.
						if (typeError != typeData.TypeError)
						{
							Declaration.SetError(line.MemberID, MemberProperty.Type, typeData.TypeError);
						}
					}
				}
				else if (typeData.IsExternalType && (line.RefId == -1))
				{
					StorageRootPart.GetExternalTypeManager(typeData.IsReference).UseExternalType(line);
				}
				else if (typeData.ReferencesNamedValueType)
				{
					StorageManager.NamedValueTypeManager.AddUsage(line);
				}
				// Reference kinds past NonPersistent take a reference SDT through the instance manager
				// (it refuses a non persistent reference).
				if (typeData.ReferenceKind > ReferenceKind.NonPersistent)
				{
					StorageManager.ExternalTypeInstanceManager.UseExternalType(line);
				}
			}
			return internalIdChanged;
		}

		/// <summary>
		/// A forced id is used as it is and raises the seed; otherwise the next free id is drawn,
		/// requesting a tracking guid unless the line's section is hidden in the IDB. The
		/// collection and the external managers are updated while the line still holds its old id,
		/// and SetInternalID comes last.
		/// </summary>
		public void ChangeInternalID(IXmlPartLine line, bool updateExternals = true, uint? forceId = default(uint?))
		{
			uint newInternalId = (forceId.HasValue ? forceId.Value : GetNextFreeInternalId(!Utilities.HideSectionInIDB(line.Section)));
			if (forceId.HasValue)
			{
				TrySetHighestInternalId(newInternalId);
			}
			LineCollection.ChangeInternalID(line, newInternalId);
			ITypeDataPrivate typeData = line.TypeData;
			if (updateExternals && typeData.IsExternalType)
			{
				if (typeData.IsReference)
				{
					ExternalTypeReferenceManager.OnLineIdChanged(line, newInternalId);
				}
				else
				{
					ExternalTypeInstanceManager.OnLineIdChanged(line, newInternalId);
				}
			}
			line.SetInternalID(newInternalId);
			SetDirty();
		}

		/// <summary>
		/// An implementation reference is always released first. After that, a line with no RefId
		/// and no named value type is done. Otherwise the RefId is cleared and one owner is told:
		/// the reference manager for references, the root for alpha array sub parts, the named
		/// value type manager, or else the instance manager. Then the RId slot and the structural
		/// constant usages are freed.
		/// </summary>
		public void CleanupOldType(IXmlPartLine line, ITypeDataPrivate oldTypeData, bool setStructureChangeVersion = true, bool isReference = false)
		{
			if (line.ImplementationRefId != -1)
			{
				StorageRootPart.ExternalTypeInstanceManager.RemoveUsage(line.MemberID);
				line.ImplementationRefId = -1;
			}
			short refId = line.RefId;
			if (refId == -1 && !oldTypeData.ReferencesNamedValueType)
			{
				return;
			}
			line.RefId = -1;
			MemberID memberID = line.MemberID;
			if ((oldTypeData.IsReference | isReference) && !oldTypeData.ReferencesNamedValueType)
			{
				StorageRootPart.ExternalTypeReferenceManager.RemoveUsage(memberID);
			}
			else if (oldTypeData.OperandType == TypeClass.AlphaArray)
			{
				StorageRootPart.DeletePartAt(refId, memberID, removeIdents: true);
			}
			else if (oldTypeData.ReferencesNamedValueType)
			{
				StorageRootPart.NamedValueTypeManager.RemoveUsage(line);
			}
			else
			{
				StorageRootPart.ExternalTypeInstanceManager.RemoveUsage(memberID);
			}
			// Sections that need no free version element allow the storage manager to skip a new
			// root version.
			if (!ModelHelper.NeedFreeVersionElement(line.Section))
			{
				StorageManager.MaySkipNewRootVersion();
			}
			ReleaseRIdSlot(line.RIdRaw, oldTypeData.ArrayOfDtStructIndex);
			StorageManager.StructuralConstantManager.RemoveUsages(memberID, StructuralConstants.RemoveMode.MembersOnly);
			if (setStructureChangeVersion)
			{
				Declaration.UpdateStructureChangeVersion();
			}
		}

		/// <summary>
		/// Classic PLC declarations keep no slots. The slot index is the array-of-struct index or,
		/// when that is 0, the struct index of a struct or section RId unless it is 255. Slot 0 is
		/// never released, and no slot table is created just to release a slot.
		/// </summary>
		public void ReleaseRIdSlot(RId2 rid, byte arrayOfDtStructIndex)
		{
			if (Declaration.IsClassicPLC)
			{
				return;
			}
			byte b = arrayOfDtStructIndex;
			if (b == 0 && rid.Kind == RIdKind.StructOrSection && rid.StructIndex != byte.MaxValue)
			{
				b = (byte)rid.StructIndex;
			}
			if (b != 0)
			{
				GetRIdSlots(create: false)?.ReleaseSlot(b);
			}
		}

		/// <summary>
		/// Returns false only when the new slot cannot be obtained. A non-library RId with an
		/// unchanged struct index needs nothing. A library struct always requests a slot, may
		/// create the slot table and keeps its original slot. Moving a non-library struct from
		/// index 3 to 5 requests 5, then releases 3.
		/// </summary>
		public bool ChangeStructRid(RId2 originalRId, RId2 newRId)
		{
			bool isLibraryStruct = originalRId.Kind == RIdKind.LibraryStruct;
			if (!isLibraryStruct && originalRId.StructIndex == newRId.StructIndex)
			{
				return true;
			}
			if (Declaration.IsClassicPLC)
			{
				return true;
			}
			RIdSlots rIdSlots = GetRIdSlots(isLibraryStruct);
			if (rIdSlots == null || !rIdSlots.RequestSlot(newRId.StructIndex))
			{
				return false;
			}
			if (!isLibraryStruct)
			{
				ReleaseRIdSlot(originalRId, 0);
			}
			return true;
		}

		/// <summary>
		/// Slots live in the root's data, and a root part reaches them through itself. A missing
		/// table returns null when create is false; otherwise it is created only during system
		/// library creation and the call throws at any other time. The root is marked dirty
		/// whenever the table is returned.
		/// </summary>
		public RIdSlots GetRIdSlots(bool create = true)
		{
			IXmlPartRoot xmlPartRoot = StorageRootPart ?? ((XmlPartRoot)this);
			RootInterfaceT data = xmlPartRoot.Data;
			if (data.StructRIdSlots == null)
			{
				if (!create)
				{
					return null;
				}
				if (!BlockInterfaceContext.IsCreateSysLibActive)
				{
					throw new NotSupportedException(StorageManager.Declaration?.ToString() + ": call to IBLBlockInterface.RevalidateExternalTypes is missing!");
				}
				data.StructRIdSlots = new RIdSlots();
			}
			xmlPartRoot.SetDirty();
			return data.StructRIdSlots;
		}

		/// <summary>
		/// With fillMap false, a map that was never built comes back as null, so callers must test
		/// it.
		/// </summary>
		public virtual PEDictionary<string, IXmlPartLine> GetNameMap(bool fillMap = true)
		{
			if (fillMap && m_Name2LineMap == null)
			{
				AddNames(LineCollection);
			}
			return m_Name2LineMap;
		}

		/// <summary>
		/// Null names are keyed as the empty string. A duplicate whose line is already the map's
		/// first value ends filling quietly; any other duplicate throws with every line listed.
		/// </summary>
		protected void AddNames(ILineCollection lines)
		{
			if (m_Name2LineMap == null)
			{
				m_Name2LineMap = new PEDictionary<string, IXmlPartLine>(lines.Count, StringComparer.OrdinalIgnoreCase);
			}
			foreach (IXmlPartLine line in lines)
			{
				try
				{
					m_Name2LineMap.Add(line.Name ?? String.Empty, line);
				}
				catch (ArgumentException ex)
				{
					if (line == this.m_Name2LineMap.Values.First())
					{
						return;
					}
					string message = "Cannot add entry.\nThis exception also happens in sporadic test failures, so for future investigations until the failures are fixed, here some more informations:\nl.Name = " + (line.Name ?? "<null>") + string.Format("  id={0}  refEqual={1}\nlines content:\n", line.Id, line == this.m_Name2LineMap.Values.First());
					int lineIndex = 0;
					foreach (IXmlPartLine item in lines)
					{
						message = message + lineIndex++ + ": " + item + Environment.NewLine;
					}
					throw new ArgumentException(message, ex);
				}
			}
		}

		protected bool HasNameMap
		{
			get
			{
				return m_Name2LineMap != null;
			}
		}

		public void ResetNameMap()
		{
			m_Name2LineMap = null;
		}

		public virtual void RefreshCachedData()
		{
			m_Name2LineMap = null;
			LoadCachedData();
		}

		/// <summary>
		/// Case-insensitive through the name map, which this call builds if needed; a null name
		/// returns null.
		/// </summary>
		public IXmlPartLine FindMemberByName(string name)
		{
			if (name == null)
			{
				return null;
			}
			var val = GetNameMap();
			IXmlPartLine result;
			val.TryGetValue(name, out result);
			return result;
		}

		/// <summary>
		/// For line id 49 the new name is returned without touching the name map. A name held by
		/// another line is made unique unless newNameIsDefault is set, in which case the Add below
		/// throws. Section parts also replace reserved names. Returns the name actually registered;
		/// the line's own name is not set here.
		/// </summary>
		public string ChangeName(IXmlPartLine line, string newName, bool newNameIsDefault, int memberCreationNumber)
		{
			if (newName.IsEmpty())
			{
				throw new ArgumentNullException("newName");
			}
			if (line.Id == 49)
			{
				return newName;
			}
			IXmlPartLine iXmlPartLine = FindMemberByName(newName);
			if (iXmlPartLine != null && iXmlPartLine != line && !newNameIsDefault)
			{
				newName = GenerateUniqueName(newName, "Element", memberCreationNumber, line.MemberID);
			}
			var val = GetNameMap(fillMap: true);
			val.Remove(line.Name ?? String.Empty);
			if (this is XmlSectionPart && Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.IsReservedName(newName))
			{
				newName = GenerateUniqueName(newName, "Element", 0, line.MemberID);
			}
			try
			{
				val.Add(newName, line);
			}
			catch (ArgumentException innerException)
			{
				throw new ArgumentException("cannot add '" + newName + "'", innerException);
			}
			return newName;
		}

		/// <summary>
		/// Linear scan with a case-sensitive == comparison, unlike FindMemberByName.
		/// </summary>
		internal XmlPartLine FindSectionMember(string name)
		{
			foreach (XmlPartLine line in LineCollection)
			{
				if (line.Name == name)
				{
					return line;
				}
			}
			return null;
		}

		/// <summary>
		/// Invalid characters are removed and the hint is trimmed and resized first. A free cleaned
		/// hint is returned unchanged; otherwise a suffix is appended, with "Element" as the
		/// fallback stem.
		/// </summary>
		public string GetUniqueName(string hint)
		{
			hint = ((hint == null) ? string.Empty : hint.RemoveInvalidCharacters(true).Trim());
			Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.ResizeName(ref hint);
			if (FindMemberByName(hint) == null)
			{
				return hint;
			}
			return GenerateUniqueName(hint, "Element");
		}

		/// <summary>
		/// Adds or bumps a numeric suffix until the name is free or belongs to member id. An
		/// existing suffix keeps its style: "Motor_3" tries "Motor_4", "Tank2" tries "Tank3" and
		/// "Valve" tries "Valve_1". A nonzero memberCreationNumber n tries suffix n first: "Pump"
		/// with 5 gives "Pump_5", and if that is taken numbering restarts from the original hint as
		/// "Pump_1".
		/// </summary>
		public string GenerateUniqueName(string hint, string namePrefix, int memberCreationNumber = 0, MemberID id = default(MemberID))
		{
			if (namePrefix.IsEmpty())
			{
				throw new ArgumentNullException("namePrefix");
			}
			// Blank hints fall back to the prefix; names are capped at 128 characters here and
			// again when the suffix is added.
			if (hint == null || hint.Trim().IsEmpty())
			{
				hint = namePrefix;
			}
			else if (hint.Length >= 128)
			{
				hint = hint.Substring(0, 128);
			}
			int counter = memberCreationNumber;
			if (memberCreationNumber != 0)
			{
				counter--;
			}
			string stem = hint;
			bool useUnderscore = true;
			Match match = s_RegexNameSuffix.Match(hint);
			if (match.Success)
			{
				stem = hint.Substring(0, hint.Length - match.Length);
				if (match.Groups[s_GroupNumber].Success)
				{
					// A number too long for int, or equal to int.MaxValue, keeps the whole hint as
					// the stem, so "x99999999999" becomes "x99999999999_1".
					if (int.TryParse(match.Groups[s_GroupNumber].Value, out var result) && result < int.MaxValue)
					{
						useUnderscore = match.Groups[s_GroupUnderscore].Length != 0;
						counter += result;
					}
					else
					{
						stem = hint;
					}
				}
			}
			else if (stem.EndsWith("_"))
			{
				stem = stem.Substring(0, stem.Length - 1);
			}
			string originalHint = hint;
			bool nameTaken = false;
			do
			{
				// When the counter reaches int.MaxValue, the number is folded into the stem and
				// numbering restarts at _1.
				if (counter == int.MaxValue)
				{
					stem = stem + (useUnderscore ? "_" : string.Empty) + counter;
					memberCreationNumber = 0;
					counter = 0;
					useUnderscore = true;
				}
				// On a second try of a memberCreationNumber suffix, that suffix is abandoned and
				// numbering starts from the full original hint.
				if (memberCreationNumber != 0 && nameTaken)
				{
					memberCreationNumber = 0;
					counter = 0;
					stem = originalHint;
					useUnderscore = true;
				}
				counter++;
				string str = (useUnderscore ? "_" : string.Empty) + counter;
				// The stem is shortened by the excess over 128, so stem plus suffix never exceeds
				// 128 characters.
				if (stem.Length + str.Length >= 128)
				{
					int excessLength = stem.Length + str.Length - 128;
					stem = stem.Substring(0, stem.Length - excessLength);
				}
				hint = stem + str;
				IXmlPartLine iXmlPartLine = FindMemberByName(hint);
				// A hit on the member being named counts as free.
				nameTaken = iXmlPartLine != null && iXmlPartLine.MemberID != id;
			}
			while (nameTaken);
			return hint;
		}

		/// <summary>
		/// The size, CRC, depth, flags and slot pointer properties below read and write fields of
		/// this cached copy, which ResetOffsetStorage(true) clears to default.
		/// </summary>
		public OffsetInfo OffsetInfo
		{
			get
			{
				return m_OffsetInfo;
			}
			set
			{
				m_OffsetInfo = value;
			}
		}

		/// <summary>
		/// Sizes are in bits and stored unsigned; the setters cast without a range check.
		/// </summary>
		public int StandardBitSize
		{
			get
			{
				return (int)m_OffsetInfo.StandardSize;
			}
			set
			{
				m_OffsetInfo.StandardSize = (uint)value;
			}
		}

		public int OptimizedBitSize
		{
			get
			{
				return (int)m_OffsetInfo.OptimizedSize;
			}
			set
			{
				m_OffsetInfo.OptimizedSize = (uint)value;
			}
		}

		public uint OffsetCRC
		{
			get
			{
				return m_OffsetInfo.OffsetCRC;
			}
			set
			{
				m_OffsetInfo.OffsetCRC = value;
			}
		}

		public ushort StructDepth
		{
			get
			{
				return m_OffsetInfo.StructDepth;
			}
			set
			{
				m_OffsetInfo.StructDepth = value;
			}
		}

		public ushort PathLength
		{
			get
			{
				return m_PathLength;
			}
			set
			{
				m_PathLength = value;
			}
		}

		public ushort SlotPointerCount
		{
			get
			{
				return m_OffsetInfo.SlotPointerCount;
			}
			set
			{
				m_OffsetInfo.SlotPointerCount = value;
			}
		}

		/// <summary>
		/// Before the lines are loaded, flags come from PartData rather than the cached copy; only
		/// the low 16 bits are used.
		/// </summary>
		public TypeFlags TypeFlags
		{
			get
			{
				if (m_Lines == null && PartData != null)
				{
					return (TypeFlags)(ushort)PartData.OffsetInfo.Flags;
				}
				return (TypeFlags)(ushort)m_OffsetInfo.Flags;
			}
			set
			{
				m_OffsetInfo.Flags = (uint)value;
			}
		}

		/// <summary>
		/// True when UseOffsets is set and OptimizedAccess is clear.
		/// </summary>
		public virtual bool HasOffsetsByTypeFlags => (TypeFlags & (TypeFlags.UseOffsets | TypeFlags.OptimizedAccess)) == TypeFlags.UseOffsets;

		/// <summary>
		/// Created on first access over this part.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public OffsetStorage OffsetStorage
		{
			[DebuggerStepThrough]
			get
			{
				return m_OffsetStorage ?? (m_OffsetStorage = new OffsetStorage(this));
			}
		}

		/// <summary>
		/// Base parts have no volatile area: the getter always returns 0 and setting any other
		/// value throws.
		/// </summary>
		public virtual int OverallVolatileBitSize
		{
			get
			{
				return 0;
			}
			set
			{
				if (value != 0)
				{
					throw new NotSupportedException();
				}
			}
		}

		/// <summary>
		/// Only discards the lazily created storage; offset info is kept unless resetOffsetInfoToo
		/// is set.
		/// </summary>
		public void ResetOffsetStorage(bool resetOffsetInfoToo = false)
		{
			m_OffsetStorage = null;
			if (resetOffsetInfoToo)
			{
				OffsetInfo = default(OffsetInfo);
			}
		}

		/// <summary>
		/// Does nothing when no storage has been created yet.
		/// </summary>
		public void RefreshOffsetStorage()
		{
			m_OffsetStorage?.RefreshContext();
		}

		/// <summary>
		/// Goes through the property, so the storage is created if needed.
		/// </summary>
		public void ResetOffsets(bool recursive = true, bool resetModeOnly = false)
		{
			OffsetStorage.ResetOffsets(recursive, resetModeOnly);
		}

		/// <summary>
		/// Each line is handed to the calculator, then its structure child is calculated
		/// recursively with a calculator of its own. Finalizing stores the result, and the root
		/// calculator is reset last.
		/// </summary>
		protected void CalculateOffsets(IXmlStructuralPartBase part, INewOffsetCalculation offsetCalculation)
		{
			offsetCalculation.Prepare();
			foreach (ILine line in part.LineCollection)
			{
				offsetCalculation.HandleLine(line);
				CalcSubPartOffsets(line.ChildrenPart as XmlStructurePart);
			}
			offsetCalculation.FinalizeAndStoreOffsets();
			offsetCalculation.ResetRootCalculator();
		}

		/// <summary>
		/// Skipped for non-structure children, parts not merged into XML, empty parts, and
		/// EmbraceProcl parts when CreateNewRootVersion is false; null counts as true.
		/// </summary>
		protected void CalcSubPartOffsets(XmlStructurePart part)
		{
			if (part == null || !part.MergeXML || part.TotalMemberCount == 0)
			{
				return;
			}
			if (part.Kind == InterfacePartKind.EmbraceProcl && !(StorageManager.CreateNewRootVersion ?? true))
			{
				return;
			}
			INewOffsetCalculation newOffsetCalculation = OffsetCalculatorFactory.Instance.Create(part);
			CalculateOffsets(part, newOffsetCalculation);
		}

		/// <summary>
		/// Returns 0 while this part's offset storage lacks the Realm | P2B context. Otherwise this
		/// must be a section part for the Static section and the root must hold realm data; the
		/// offset comes from the root's realm size for the given area.
		/// </summary>
		public int GetStaticSectionBaseOffset(ParameterArea parameterArea)
		{
			OffsetStorage offsetStorage = OffsetStorage;
			if (!offsetStorage.Has(OffsetContext.Realm | OffsetContext.P2B))
			{
				return 0;
			}
			OffsetStorage offsetStorage2 = StorageRootPart.OffsetStorage;
			if (!(this is XmlSectionPart xmlSectionPart) || (xmlSectionPart.ParentLine.Section != Section.Static))
			{
				throw new BlockInterfaceException("Not a Static-section-part: " + this);
			}
			if (offsetStorage2.RealmsData == null)
			{
				throw new BlockInterfaceException("Missing realm data at root: " + StorageManager.Declaration?.ToString());
			}
			return offsetStorage2.RealmsData.Size.GetStaticSectionBaseOffset(parameterArea, offsetStorage);
		}
	}
}
