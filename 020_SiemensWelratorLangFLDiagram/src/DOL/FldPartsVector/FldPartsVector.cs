/*
 * Holds the parts, wires and references that belong to one diagram node, in three separate lists.
 * Items are picked either by index or through part and wire selector strategies taken from the
 * node's gate. Those selectors are fetched on first use and cached until a clear. The typed Add
 * overloads skip duplicates, and move and copy transfer the same instances to another vector.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.FLD.TextLad.Internal;
using Siemens.Welrator.Lang.FLD.TextLad.Internal.BCC;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using DOL = Siemens.Welrator.Lang.FLDiagram.DOL;
using DOLInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector
{
	internal class FldPartsVector : IFldPartsVector
	{
		private IFLDNode m_Node = null;
		/// <summary>
		/// Cached strategies stay null until the first selector call and are reset by Clear and
		/// ClearPartsWires.
		/// </summary>
		private IWireSelectorStrategy m_WireSelector = null;
		private IPartSelectorStrategy m_PartSelector = null;

		private IList<IFLDPart> m_Parts = new List<IFLDPart>();
		private IList<IFLDWire> m_Wires = new List<IFLDWire>();
		private IList<IFLDReference> m_References = new List<IFLDReference>();

		private FldPartsVector()
		{
		}

		public FldPartsVector(IFLDNode node)
		{
			m_Node = node;
		}

		#region IFldPartsVector Members

		/// <summary>
		/// Lazy sequence of parts first, then wires, then references; it reads the lists while
		/// being enumerated, so changing them inside a loop over it throws.
		/// </summary>
		public IEnumerable<int> UIds
		{
			get
			{
				foreach (IFLDPart part in m_Parts)
					yield return part.UId;

				foreach (IFLDWire wire in m_Wires)
					yield return wire.UId;

				foreach (IFLDReference reference in m_References)
					yield return reference.UId;
			}
		}

		public IEnumerable<INetDebugInformationProvider> Parts
		{
			get
			{
				foreach (IFLDPart part in m_Parts)
					yield return part;

				foreach (IFLDWire wire in m_Wires)
					yield return wire;

				foreach (IFLDReference reference in m_References)
					yield return reference;
			}
		}

		public GateTypeInternal GateType
		{
			get
			{
				// Without a node the gate type is Undef instead of an exception.
				if (m_Node == null)
					return GateTypeInternal.Undef;

				return m_Node.GateType;
			}
		}
		/// <summary>
		/// The lists are returned directly, so items added through them bypass the duplicate check
		/// of Add.
		/// </summary>
		public IList<IFLDPart> PartList
		{
			get { return m_Parts; }
		}

		public IList<IFLDWire> WireList
		{
			get
			{
				return m_Wires;
			}
		}

		public IList<IFLDReference> ReferenceList
		{
			get
			{
				return m_References;
			}
		}

		public IFLDNode Node
		{
			get
			{
				return m_Node;
			}
			set
			{
				m_Node = value;
			}
		}
		#endregion

		#region object methods
		/// <summary>
		/// Example: two parts, one wire and no references give "Parts: 2, Wires: 1, References: 0,
		/// {runtime type}"; a null list would show an empty count.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sbTmp = new StringBuilder("");
			sbTmp.Append("Parts: " + (m_Parts == null ? "" : m_Parts.Count.ToString()));
			sbTmp.Append(", ");
			sbTmp.Append("Wires: " + (m_Wires == null ? "" : m_Wires.Count.ToString()));
			sbTmp.Append(", ");
			sbTmp.Append("References: " + (m_References == null ? "" : m_References.Count.ToString()));
			sbTmp.Append(", ");
			sbTmp.Append("{" + base.GetType().ToString() + "}");
			return sbTmp.ToString();
		}
		#endregion

		#region strategy methods
		/// <summary>
		/// A negative index or one at or past the count yields null; with three wires, index 3
		/// returns null.
		/// </summary>
		public IFLDWire GetWire(int number)
		{
			if (number >= 0 && m_Wires.Count > number)
				return m_Wires[number];
			return null;
		}

		/// <summary>
		/// Returns null when no selector is cached and there is no node, or when a node exists but
		/// has no gate. Otherwise the gate's selector is cached on first use, and it stays in use
		/// even if Node is replaced later, until a clear resets it.
		/// </summary>
		public IFLDWire WireSelector(FldPartsVectorType type)
		{
			if ((m_WireSelector == null && Node == null) || (Node != null && Node.Gate == null))
				return null;
			if (m_WireSelector == null)
				m_WireSelector = Node.Gate.WireSelector;
			return m_WireSelector.GetWire(type, this);
		}

		public IFLDPart GetPart(int number)
		{
			if (number >= 0 && m_Parts.Count > number)
				return m_Parts[number];
			return null;
		}

		public IFLDPart PartSelector(FldPartsVectorType type)
		{
			if ((m_PartSelector == null && Node == null) || (Node != null && Node.Gate == null))
				return null;
			if (m_PartSelector == null)
				m_PartSelector = Node.Gate.PartSelector;
			return m_PartSelector.GetPart(type, this);
		}

		/// <summary>
		/// The index is not consulted: the node's tree reference wins when present, otherwise the
		/// first listed reference, otherwise null.
		/// </summary>
		public IFLDReference GetReference(int number)
		{
			if (m_Node != null && m_Node.TreeReference != null)
				return m_Node.TreeReference.FLDRef;
			if (m_References.Count > 0)
				return m_References[0];
			return null;
		}
		#endregion

		#region add remove methods
		/// <summary>
		/// Each typed Add ignores an item the list already contains.
		/// </summary>
		public void Add(IFLDPart p)
		{
			if (!m_Parts.Contains(p))
				m_Parts.Add(p);
		}

		public void Add(IFLDWire w)
		{
			if (!m_Wires.Contains(w))
				m_Wires.Add(w);
		}

		public void Add(IFLDReference r)
		{
			if (!m_References.Contains(r))
				m_References.Add(r);
		}

		public bool Remove(IFLDPart p)
		{
			return m_Parts.Remove(p);
		}

		public bool Remove(IFLDWire w)
		{
			return m_Wires.Remove(w);
		}

		public bool Remove(IFLDReference r)
		{
			return m_References.Remove(r);
		}

		/// <summary>
		/// Searches parts, then wires, then references, and removes only the first item with that
		/// UId. Returning right after the removal keeps the enumerator from advancing over a
		/// changed list.
		/// </summary>
		public bool Remove(int uid)
		{
			foreach (IFLDPart p in m_Parts)
				if (p.UId == uid)
				{
					m_Parts.Remove(p);
					return true;
				}
			foreach (IFLDWire w in m_Wires)
				if (w.UId == uid)
				{
					m_Wires.Remove(w);
					return true;
				}
			foreach (IFLDReference r in m_References)
				if (r.UId == uid)
				{
					m_References.Remove(r);
					return true;
				}
			return false;
		}

		public void Clear()
		{
			m_Parts.Clear();
			m_PartSelector = null;
			m_Wires.Clear();
			m_WireSelector = null;
			m_References.Clear();
		}
		/// <summary>
		/// Unlike Clear, references are kept.
		/// </summary>
		public void ClearPartsWires()
		{
			m_Parts.Clear();
			m_PartSelector = null;
			m_Wires.Clear();
			m_WireSelector = null;
		}
		/// <summary>
		/// Sorts an item into a list by its runtime type. Unlike the typed overloads it adds
		/// duplicates, and an item of none of the three types is dropped silently.
		/// </summary>
		public void Add(INetDebugInformationProvider ndip)
		{
			IFLDPart part = ndip as IFLDPart;
			if (part != null)
				m_Parts.Add(part);
			else
			{
				IFLDWire wire = ndip as IFLDWire;
				if (wire != null)
					m_Wires.Add(wire);
				else
				{
					IFLDReference reference = ndip as IFLDReference;
					if (reference != null)
						m_References.Add(reference);
				}
			} // else
		}
		/// <summary>
		/// Copies into pv and then empties all three lists here; the cached selectors are left as
		/// they are.
		/// </summary>
		public void MoveTo(IFldPartsVector pv)
		{
			CopyTo(pv);

			m_Parts.Clear();
			m_References.Clear();
			m_Wires.Clear();

		}
		/// <summary>
		/// Adds the same instances in the order parts, references, wires; when pv is another
		/// FldPartsVector, its Add overloads skip items it already holds.
		/// </summary>
		public void CopyTo(IFldPartsVector pv)
		{
			if (m_Parts != null)
				foreach (IFLDPart part in m_Parts)
					pv.Add(part);
			if (m_References != null)
				foreach (IFLDReference reference in m_References)
					pv.Add(reference);
			if (m_Wires != null)
				foreach (IFLDWire wire in m_Wires)
					pv.Add(wire);
		}

		/// <summary>
		/// Compares if the UId is part of the FLD parts vector.
		/// </summary>
		/// <param name="uid">The UId to compare with.</param>
		/// <returns>True when the UId is part of this FLD parts vector, else False.</returns>
		public bool ContainsUId(int uid)
		{
			foreach (int i in UIds)
			{
				if (i == uid)
				{
					return true;
				}
			}
			return false;
		}
		#endregion
	}
}
