/*
 * Keeps an in-memory list of sub-part wrappers whose positions match the fixed slot indexes of the
 * child parts stored under PartCoreObject, and keeps that list in step with stored parts on
 * insert, delete, undo and XML write. The list loads lazily from InterfaceModelHelper.GetParts on
 * first use, and a null entry marks a free slot or a slot with no wrapper. Structure parts can
 * also exist only in memory (virtual), holding a slot with no stored core object. After an undo,
 * PrepareSubPartsInsideUndo realigns the list and returns the new wrappers, which must then go to
 * UpdateSubPartsInsideUndo.
 */
using Siemens.Automation.CommonUtil.Database;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.CoreServices;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.KBEManager;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.RuntimeId;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.Internal;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Lang.Infrastructure.Extensions;
using Siemens.Welrator.Lang.Model.Library;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.Blob;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.Symbols.External;
using Siemens.Welrator.Lang.ToolServices.Internal.Diagnostics;
using Siemens.Welrator.Lang.ToolServices.Internal.Guid;
using Siemens.Welrator.Lang.ToolServices.Internal.Text;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Text;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.DataServices.VersionElement;
using Siemens.Welrator.Lang.BlockInterface.Common.VersionElement;
using Siemens.Welrator.Lang.IdentManager.Internal.KBE.BaseEntities;
using Siemens.Welrator.Lang.Infrastructure.Properties;
using Siemens.Welrator.Lang.PLInterface.Extensions;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
	/// <summary>
	/// Derived classes can keep leading slots reserved by overriding GetStartIndexForSubParts.
	/// </summary>
	internal abstract class XmlPartWithSubParts : XmlStructuralPartBase
	{
		/// <summary>
		/// Null means not loaded yet; after a load with no core object it holds an empty array
		/// instead of a list.
		/// </summary>
		private IList<IXmlPartBase> m_SubParts;

		protected XmlPartWithSubParts(IStorageManager manager, IInterfacePartData partData)
			: base(manager, partData)
		{
			OffsetInfo = partData.OffsetInfo;
			PathLength = partData.PathLength;
		}

		public IEnumerable<IXmlPartBase> SubParts
		{
			get
			{
				LoadSubParts();
				return m_SubParts;
			}
		}

		/// <summary>
		/// Unlike SubParts this does not trigger loading, and it is false for a loaded but empty
		/// list.
		/// </summary>
		public bool HasSubPartsLoaded => m_SubParts is { Count: > 0 };

		/// <summary>
		/// Resolves the sub-part a member line points to through its RefId, where -1 means no
		/// sub-part; reference types are looked up in the external type reference manager instead
		/// of the local list.
		/// </summary>
		public IXmlStructuralPartBase GetSubPart(IXmlPartLine line, bool setParent = true)
		{
			var refId = line.RefId;
			if (refId == -1)
				return null;

			XmlStructuralPartBase subPart;
			if (!line.TypeData.IsReference)
				subPart = GetSubPart(refId) as XmlStructuralPartBase;
			else
				subPart = StorageRootPart.ExternalTypeReferenceManager.GetSubPart(refId) as XmlStructuralPartBase;

			if (subPart == null)
			{
				// Sections, external types, and undo outside a library type get no substitute;
				// otherwise a virtual structure part is created and stored in the line's slot.
				if (line.IsSection ||
					line.TypeData.IsExternalType ||
					BlockInterfaceContext.IsUndoActive && !MemberContext.InsideLibraryType)
					return null;

				var structPart = new XmlStructurePart(line, InterfacePartKind.Structure);
				SetSubPart(refId, structPart);
				return structPart;
			}

			// Structure parts are re-parented to the requesting line unless setParent is false;
			// other parts only get a member context if they have none yet.
			var structureSubPart = subPart as XmlStructurePart;
			if (structureSubPart == null)
			{
				if (subPart.MemberContext == null)
					subPart.MemberContext = line.GetChildMemberContext(subPart);
			}
			else if (setParent)
				structureSubPart.ParentLine = line;

			return subPart;
		}

		public IXmlPartBase GetSubPart(int fixedIndex)
		{
			LoadSubParts();
			// An index past the end is a missing sub-part, not an error.
			if (m_SubParts.Count <= fixedIndex)
				return null;

			var subPart = m_SubParts[fixedIndex];
			return subPart;
		}

		/// <summary>
		/// With no core object, only an in-memory slot is reserved at the end of the list, after
		/// padding to the start index; for example, start index 2 and an empty list give two nulls
		/// and return slot 2. A core object is stored in the model at the slot, then wrapped.
		/// </summary>
		public int InsertPart(ICoreObject newPart, int fixedIndex = -1)
		{
			if (newPart == null)
			{
				if (fixedIndex != -1)
					throw new NotSupportedException();

				var startIndex = GetStartIndexForSubParts();
				PrepareSubParts(startIndex);

				fixedIndex = m_SubParts.Count;
				m_SubParts.Add(null);
				return fixedIndex;
			}

			if (fixedIndex == -1)
				fixedIndex = GetNextFreeSubPartIndex();

			ModelHelper.SetPartAt(PartCoreObject, fixedIndex, newPart, false);
			AddPart(fixedIndex, newPart);
			return fixedIndex;
		}

		/// <summary>
		/// Grows the list to at least start entries with nulls, creating it if needed; it never
		/// shrinks the list.
		/// </summary>
		private void PrepareSubParts(int start)
		{
			if (m_SubParts == null)
				m_SubParts = new List<IXmlPartBase>(start + 1);

			for (var size = m_SubParts.Count; size < start; size++)
				m_SubParts.Add(null);
		}

		/// <summary>
		/// Returns the first null slot at or after the start index; if none, pads the stored part
		/// collection with null entries until it has at least max(start, list count) entries and
		/// returns its count. For example, three filled slots and three stored parts give 3.
		/// </summary>
		public int GetNextFreeSubPartIndex(bool mergeXml = false)
		{
			LoadSubParts();
			var firstIndex = GetStartIndexForSubParts();
			for (var i = firstIndex; i < m_SubParts.Count; i++)
			{
				if (m_SubParts[i] == null)
					return i;
			}

			if (mergeXml)
				return m_SubParts.Count;

			using var parts = InterfaceModelHelper.GetParts(PartCoreObject);
			firstIndex = Math.Max(firstIndex, m_SubParts.Count);
			// The loop ends only because each CreateNullEntry raises parts.Count.
			while (parts.Count < firstIndex)
				ModelHelper.CreateNullEntry(PartCoreObject);

			return parts.Count;
		}

		/// <summary>
		/// Changes only the in-memory list; -1 reserves a new trailing slot, other indexes grow the
		/// list so the slot exists.
		/// </summary>
		public void SetSubPart(int index, IXmlPartBase part)
		{
			if (index == -1)
				index = InsertPart(null);
			else
				PrepareSubParts(index + 1);

			m_SubParts[index] = part;
		}

		protected virtual int GetStartIndexForSubParts() => 0;

		/// <summary>
		/// Reuses the core object's existing shadow root wrapper when present, so one core object
		/// is not wrapped twice.
		/// </summary>
		public IXmlPartBase AddPart(int fixedIndex, ICoreObject part)
		{
			LoadSubParts();
			var partBL = part.GetShadowRootPart() ?? XmlPartBase.CreateInstance(StorageManager, part, StorageRootPart, fixedIndex);
			AddPart(fixedIndex, partBL);
			return partBL;
		}

		/// <summary>
		/// Callers must have loaded m_SubParts. An existing slot is overwritten; otherwise nulls
		/// pad up to the index, e.g. count 2 and index 4 add nulls at 2 and 3 and the part at 4.
		/// </summary>
		public virtual void AddPart(int fixedIndex, IXmlPartBase partBL)
		{
			if (fixedIndex < m_SubParts.Count)
			{
				m_SubParts[fixedIndex] = partBL;
				return;
			}

			while (m_SubParts.Count < fixedIndex)
				m_SubParts.Add(null);

			m_SubParts.Add(partBL);
			Lang.Toolbox.Diagnostics.Verify(ReferenceEquals(m_SubParts[fixedIndex], partBL));
		}

		/// <summary>
		/// Expects a sub-part at fixedIndex; only the in-memory slot is cleared here, not the
		/// stored part slot.
		/// </summary>
		public virtual void DeletePartAt(int fixedIndex, MemberID memberID, bool removeIdents)
		{
			var subPart = GetSubPart(fixedIndex);
			subPart.DeletePart(memberID, removeIdents);
			m_SubParts[fixedIndex] = null;
		}

		/// <summary>
		/// Detaches a sub-part's core object: clears the slot and drops the UsedParts link. When
		/// releaseExternalType is set the version element is released and null is returned;
		/// otherwise the detached object goes back to the caller. Empty or out-of-range slots
		/// return null.
		/// </summary>
		public ICoreObject RemoveExternalPartAt(int fixedIndex, bool releaseExternalType = true)
		{
			LoadSubParts();
			if (m_SubParts.Count == 0 || fixedIndex >= m_SubParts.Count || m_SubParts[fixedIndex] == null)
				return null;

			var npart = m_SubParts[fixedIndex].PartCoreObject;
			m_SubParts[fixedIndex] = null;
			if (npart == null)
				return null;

			PartCoreObject.RemoveLink(InterfaceVersionRootData.UsedParts, npart);
			if (releaseExternalType)
			{
				VersionElementWorkflowHandler.Instance.ReleaseVersionElement(npart);
				npart = null;
			}

			return npart;
		}

		/// <summary>
		/// Clears only the first slot whose wrapper holds this core object; the list must already
		/// be loaded.
		/// </summary>
		public void DeletePart(ICoreObject part)
		{
			part.Delete();
			for (int i = 0; i < m_SubParts.Count; i++)
			{
				if (ReferenceEquals(m_SubParts[i]?.PartCoreObject, part))
				{
					m_SubParts[i] = null;
					return;
				}
			}
		}

		/// <summary>
		/// Cascades deletion to every loaded sub-part, then drops the list so a later access
		/// reloads from the model.
		/// </summary>
		public override void DeletePart(MemberID memberID, bool removeIdents)
		{
			LoadSubParts();
			if (m_SubParts != null)
			{
				foreach (var var in m_SubParts)
					var?.DeletePart(memberID, removeIdents);

				m_SubParts = null;
			}

			base.DeletePart(memberID, removeIdents);
		}

		/// <summary>
		/// Null stored entries add nothing, but AddPart pads with nulls, so indexes stay aligned
		/// and only trailing nulls are left out. Under a shadow storage manager, parts flagged
		/// NoShadow are skipped and their slots stay null.
		/// </summary>
		public void LoadSubParts(bool force = false)
		{
			if (m_SubParts != null && !force)
				return;

			if (PartCoreObject == null)
			{
				m_SubParts = Array.Empty<XmlPartBase>();
				return;
			}

			using var parts = InterfaceModelHelper.GetParts(PartCoreObject);
			var subPartsSize = Math.Max(parts.Count, GetStartIndexForSubParts());
			m_SubParts = new List<IXmlPartBase>(subPartsSize);
			for (int i = 0; i < parts.Count; i++)
			{
				var part = parts[i];
				if (part == null)
					continue;

				if (!(StorageManager is StorageManagerShadow) || !part.Has(InterfacePartFlag.NoShadow))
					AddPart(i, part);
			}
		}

		/// <summary>
		/// Unlike LoadSubParts, always creates fresh wrappers, never reuses shadow roots, and
		/// stores a null for each null stored entry, so the count equals the stored part count.
		/// </summary>
		protected void LoadOwnSubParts()
		{
			if (m_SubParts != null)
				return;

			using var parts = InterfaceModelHelper.GetParts(PartCoreObject);
			var subPartsSize = Math.Max(parts.Count, GetStartIndexForSubParts());
			m_SubParts = new List<IXmlPartBase>(subPartsSize);
			foreach (ICoreObject var in parts)
			{
				var subPart = var == null ? null : XmlPartBase.CreateInstance(StorageManager, var, StorageRootPart, m_SubParts.Count);
				m_SubParts.Add(subPart);
			}
		}

		/// <summary>
		/// Realigns slots with the stored parts after undo. Missing stored parts drop wrappers that
		/// accept deletion, empty slots get new wrappers, and changed core objects are rebound when
		/// the wrapper is virtual or of the same kind with the same parent; otherwise the wrapper
		/// is replaced. Rebound non-virtual parts go to changeParts once. New wrappers are
		/// returned, except root parts, which set RefreshConsistencyInfoInUndo instead.
		/// </summary>
		[SuppressMessage("ReSharper", "ConvertIfToOrExpression")]
		public List<IXmlPartBase> PrepareSubPartsInsideUndo(List<ICoreObject> changeParts)
		{
			using var parts = InterfaceModelHelper.GetParts(PartCoreObject);
			PrepareSubPartCollection(parts.Count);

			var subPartsToUpdate = new List<IXmlPartBase>();
			for (var i = 0; i < m_SubParts.Count; i++)
			{
				var part = m_SubParts[i];
				var newpart = i < parts.Count ? parts[i] : null;

				if (newpart == null)
				{
					// A wrapper that refuses deletion, such as a merged section, keeps its slot.
					if (part != null && part.DeletedDuringUndo())
						m_SubParts[i] = null;
					continue;
				}

				if (part == null)
				{
					var newpartBL = AddPart(i, newpart);
					if (newpartBL is XmlPartRoot)
						StorageManager.RefreshConsistencyInfoInUndo = true;
					else
						subPartsToUpdate.Add(newpartBL);

					continue;
				}

				if (!ReferenceEquals(newpart, part.PartCoreObject))
				{
					if (part.IsVirtual)
					{
						part.PartCoreObject = newpart;
						subPartsToUpdate.Add(part);
					}
					else if (part.Kind > InterfacePartKind.None && part.Kind == ModelHelper.GetPartKind(newpart))
					{
						if (HasEqualParentId(newpart, part))
						{
							part.PartCoreObject = newpart;
							if (!changeParts.Contains(newpart))
								changeParts.Add(newpart);
						}
						else
						{
							part.DeletedDuringUndo();
							var rebuiltPartBl = AddPart(i, newpart);
							if (rebuiltPartBl is XmlPartRoot)
								StorageManager.RefreshConsistencyInfoInUndo = true;
							else
								subPartsToUpdate.Add(rebuiltPartBl);
						}
					}
					else
					{
						part.DeletedDuringUndo();
						var newPartBl = AddPart(i, newpart);
						if (newPartBl is XmlPartRoot)
							StorageManager.RefreshConsistencyInfoInUndo = true;
						else
							subPartsToUpdate.Add(newPartBl);
					}
				}
			}

			return subPartsToUpdate;
		}

		[SuppressMessage("ReSharper", "ExceptionNotDocumented")]
		private static bool HasEqualParentId(ICoreObject newPart, IXmlPartBase part)
		{
			var structPart = part as XmlStructurePart;
			if (structPart == null || part is XmlSectionPart)
				return true;

			if (structPart.ParentLine == null)
				return false;

			// The parent id is read straight from the XML blob text: after ParentId=" the value
			// runs to the next quote and is compared with the wrapper's ParentId. A blob without
			// the attribute counts as matching.
			const string parents = " ParentId=\"";
			var xmlBlob = ModelHelper.GetXmlBlob(newPart);
			var indexOf = xmlBlob.IndexOf(parents);
			if (indexOf < 0)
				return true;

			indexOf += parents.Length;
			var closedQuote = xmlBlob.IndexOf('"', indexOf + 1);
			var newId = new MemberID(xmlBlob.Substring(indexOf, closedQuote - indexOf));
			return newId == structPart.ParentId;
		}

		/// <summary>
		/// Must receive the list returned by PrepareSubPartsInsideUndo, after the whole realignment
		/// has run.
		/// </summary>
		public void UpdateSubPartsInsideUndo(List<IXmlPartBase> subPartsToUpdate)
		{
			foreach (var subPart in subPartsToUpdate)
				subPart.CreatedDuringUndo();
		}

		/// <summary>
		/// Trims the list from the end down to max(count, start index), telling each removed
		/// non-virtual wrapper it was deleted, then pads with nulls. For example, 5 entries and
		/// count 3 remove indexes 4 and 3.
		/// </summary>
		private void PrepareSubPartCollection(int count)
		{
			count = Math.Max(count, GetStartIndexForSubParts());
			if (m_SubParts == null)
				m_SubParts = new List<IXmlPartBase>(count);
			else
			{
				var index = m_SubParts.Count;
				while (--index >= count)
				{
					var subPart = m_SubParts[index];
					if (subPart != null && !subPart.IsVirtual)
						subPart.DeletedDuringUndo();

					m_SubParts.RemoveAt(index);
				}
			}

			while (m_SubParts.Count < count)
				m_SubParts.Add(null);
		}

		/// <summary>
		/// Writes one Part element per slot up to the last filled slot, so element position equals
		/// slot index; empty, virtual and unwritable slots become empty Part elements.
		/// </summary>
		protected override void WriteSubParts(XmlWriter xw, ICoreObject target, bool insideRoot, char[] buffer)
		{
			LoadSubParts();
			if (m_SubParts == null)
				return;

			var size = m_SubParts.Count;
			while (size > 0 && m_SubParts[size - 1] == null)
				size--;

			// A null writer makes WriteVirtualExternalParts only report whether it has content, so
			// overrides must accept a null writer.
			if (size == 0 && !WriteVirtualExternalParts(null, buffer))
				return;

			xw.WriteStartElement("SubParts");
			for (var i = 0; i < size; i++)
			{
				var part = m_SubParts[i];
				if (part == null || part.IsVirtual)
					xw.WriteElementString("Part", string.Empty);
				else if (part is XmlPartRoot externalRoot && WriteLibRefOnly(externalRoot))
				{
					xw.WriteStartElement("Part");
					xw.WriteAttribute("LibElement", externalRoot.LibRef);
					var blockName = externalRoot.VersionData.BlockName;
					// Except for value-type blocks, the part type id is written, and the block
					// name comes from the library element when one is found.
					if (!externalRoot.InterfaceContext.IsBlockType(InterfaceContext.ValueType))
					{
						xw.WriteAttribute("Type", externalRoot.PartCoreObject.GetAttributeSet<IInterfaceLibraryData>().PartTypeId);
						var libBlock = externalRoot.PartCoreObject.GetLibElementFromRoot(target);
						if (libBlock != null)
							blockName = libBlock.GetName();
					}

					xw.WriteAttribute("Block", blockName);
					xw.WriteEndElement();
				}
				else if (CanWritePart(part, i, insideRoot))
					part.WriteIFR(xw, target, buffer);
				else
					xw.WriteElementString("Part", string.Empty);
			}

			WriteVirtualExternalParts(xw, buffer);
			xw.WriteEndElement();
		}

		protected virtual bool WriteVirtualExternalParts(XmlWriter xw, char[] buffer) => false;

		/// <summary>
		/// Only library roots qualify; outside Value parts always, inside them only for value-type
		/// blocks or roots flagged CtValue.
		/// </summary>
		private bool WriteLibRefOnly(XmlPartRoot externalRoot)
		{
			if (!externalRoot.IsFromLib)
				return false;

			if (Kind != InterfacePartKind.Value)
				return true;

			if (externalRoot.InterfaceContext.IsBlockType(InterfaceContext.ValueType))
				return true;

			var hasKeepValue = externalRoot.LibraryData.Flags.Has(InterfaceLibraryFlag.CtValue);
			return hasKeepValue;
		}

		/// <summary>
		/// Datatype parts of function blocks are written only when an external type reference
		/// exists at this slot and its first usage is outside a no-copy section.
		/// </summary>
		private bool CanWritePart(IXmlPartBase part, int subPartIndex, bool insideRoot)
		{
			if (part.Kind == InterfacePartKind.Metadata)
				return false;

			if (insideRoot)
				return true;

			if (!(part is XmlDatatypePart))
				return !part.Has(InterfacePartFlag.NoShadow);

			if (Declaration.BlockTypeFamily != BlockTypeFamily.Function)
				return true;

			var refType = StorageRootPart.ExternalTypeInstanceManager.GetExternalTypeRef(subPartIndex);
			if (refType == null)
				return false;

			var write = !Utilities.InsideNoCopySection(refType.Usages[0].Section);
			return write;
		}

		/// <summary>
		/// When XML is merged, no core object is created and a virtual structure part fills the
		/// reserved slot; otherwise a new stored structure part takes the slot and gets a unique
		/// name. The version element is updated before insertion.
		/// </summary>
		public void CreateStructure(IXmlPartLine line)
		{
			ICoreObject newPart = null;
			var mergeXml = MergeXML || line.ContainingPart.MergeXML;
			if (!mergeXml)
			{
				var noCopy = GetNoCopyFlagFromParent(line.ContainingPart);
				newPart = XmlPartFactory.Instance.CreatePart(StorageManager, InterfacePartKind.Structure, noCopy);
			}

			if (ModelHelper.NeedFreeVersionElement(line.Section))
				VersionElementWorkflowHandler.Instance.UpdatePartVersionized(this);

			var fixedIndex = InsertPart(newPart, -1);
			// RefId holds the slot as a short.
			line.RefId = (short) fixedIndex;
			if (newPart == null)
				SetSubPart(fixedIndex, new XmlStructurePart(line, InterfacePartKind.Structure));
			else
				XmlPartUtility.MakeStructNameUnique(newPart, fixedIndex);

			var structPart = (XmlStructurePart) GetSubPart(fixedIndex);
			structPart.ParentLine = line;
			structPart.MergeXML = mergeXml;
		}

		/// <summary>
		/// Stored parents pass on their NoShadow flag; a virtual structure parent uses whether its
		/// parent line's section is hidden; any other virtual parent gives false.
		/// </summary>
		private static bool GetNoCopyFlagFromParent(IXmlStructuralPartBase parent)
		{
			if (!parent.IsVirtual)
				return parent.Has(InterfacePartFlag.NoShadow);

			var structPart = parent as XmlStructurePart;
			var line = structPart?.ParentLine;
			return line != null && Utilities.HideSectionInIDB(line.Section);
		}
	}
}
