/*
 * Holds an ordered list of lines and, when built from a structural part, an id-to-line dictionary
 * that inserts, removals, clears and id changes keep in step with the list. The list gives order,
 * index and name lookup, and the dictionary gives lookup by internal id. A collection built from a
 * capacity alone has no dictionary, so id lookup returns null there, and that is the only case
 * where AddRange is accepted. The dictionary is whatever the part hands back, so removals drop an
 * entry only while it still maps to the same instance.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Diagnostics.CodeAnalysis;

	[DebuggerDisplay("Count={Count}")]
	internal sealed class LineCollection : ILineCollection
	{
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		private readonly List<ILine> m_MemberLineInstances;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly System.Collections.Generic.IDictionary<UInt32, ILine> m_LineId2Line;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "", MessageId = "Siemens.Welrator.Lang.BlockInterface.Core.Storage.LineCollection.DebuggerView")]
		[ExcludeFromCodeCoverage]
		internal IList<ILine> DebuggerView
		{
			get { return m_MemberLineInstances; }
		}


		/// <summary>
		/// Has no id dictionary, so FindMemberWithInternalId on it always returns null.
		/// </summary>
		public static readonly LineCollection Empty = new LineCollection(0);


		public LineCollection(int capacity)
		{
			m_MemberLineInstances = new List<ILine>(capacity);
		}

		public LineCollection(IXmlStructuralPartBase xsp, int capacity) : this(capacity)
		{
			if (xsp == null) throw new ArgumentNullException("xsp");
			m_LineId2Line = xsp.GetIdDictionary() ?? new System.Collections.Generic.SortedList<uint, ILine>(capacity);
			// Note: The XmlPartLines have already been added to the idToLine-dictionary when the XmlParts were created and 
			//       added to the XmlBlockInterface in the method CreateXSPart(), since we create the XmlPartLines on demand there.
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int Count
		{
			get { return m_MemberLineInstances.Count; }
		}

		ILine ILineCollection.this[int index]
		{
			get { return m_MemberLineInstances[index]; }
		}

		public XmlPartLine this[int index]
		{
			// Throws InvalidCastException if the line at that index is not an XmlPartLine.
			get { return (XmlPartLine)m_MemberLineInstances[index]; }
		}

		public ILine this[string name]
		{
			get
			{
				// Linear, case-insensitive scan; with duplicate names the first in list order
				// wins, and no match returns null.
				foreach (ILine member in m_MemberLineInstances)
				{
					if (name.Equals(member.Name, StringComparison.InvariantCultureIgnoreCase))
					{
						return member;
					}
				}
				return null;
			}
		}

		public ILine FindMemberWithInternalId(uint id)
		{
			ILine retVal = null;
			if (m_LineId2Line != null)
			{
				m_LineId2Line.TryGetValue(id, out retVal);
			}
			return retVal;
		}

		public int IndexOf(ILine member)
		{
			return m_MemberLineInstances.IndexOf(member);
		}

		public IEnumerator<ILine> GetEnumerator()
		{
			return m_MemberLineInstances.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void InsertLine(int pos, ILine line)
		{
			if (line == null)
				throw new ArgumentNullException("line");
			m_MemberLineInstances.Insert(pos, line);
			// Indexer assignment overwrites an existing entry, so a later line with the same Id
			// replaces the earlier mapping.
			if (m_LineId2Line != null)
				m_LineId2Line[line.Id] = line;
		}

		public void AddRange(IEnumerable<ILine> lines)
		{
			// AddRange would not register ids, so it is refused whenever a dictionary exists.
			if (m_LineId2Line != null)
				// XmlPartLineCollection must be empty at the moment 
				throw new NotSupportedException();
			m_MemberLineInstances.AddRange(lines);
		}

		public void Remove(ILine iLine)
		{
			m_MemberLineInstances.Remove(iLine);
			ILine mappedLine;
			// The reference check leaves the entry alone if the id now maps to a different
			// instance.
			if (m_LineId2Line != null && m_LineId2Line.TryGetValue(iLine.Id, out mappedLine) && ReferenceEquals(mappedLine, iLine))
				m_LineId2Line.Remove(iLine.Id);
		}

		public void RemoveAt(int index)
		{
			// Read before removal to learn its id; an out-of-range index throws before anything
			// changes.
			var line = m_MemberLineInstances[index];
			m_MemberLineInstances.RemoveAt(index);
			if (null != m_LineId2Line)
			{
				ILine potentiallyOtherLine;
				if (m_LineId2Line.TryGetValue(line.Id, out potentiallyOtherLine))
				{
					if (ReferenceEquals(line, potentiallyOtherLine))
					{
						m_LineId2Line.Remove(line.Id);
					}
				}
			}
		}

		public void Clear()
		{
			m_MemberLineInstances.Clear();
			if (m_LineId2Line != null)
				m_LineId2Line.Clear();
		}

		internal void Swap(int index1, int index2)
		{
			// Only list order changes; ids and the dictionary stay as they are.
			if (index1 < 0 || index1 >= this.Count || index2 < 0 || index2 >= this.Count)
			{
				throw new ArgumentException("Indices out of range");
			}

			var a = m_MemberLineInstances[index1];

			m_MemberLineInstances[index1] = m_MemberLineInstances[index2];
			m_MemberLineInstances[index2] = a;
		}

		internal ILine GetNextLine(ILine line)
		{
			int pos = IndexOf(line);
			// Note: We assume that the lines are sequenced by sort id.
			pos++;
			// For the last line, pos becomes Count and null is returned.
			return 0 <= pos && pos < this.Count ? m_MemberLineInstances[pos] : null;
		}

		internal ILine GetPreviousLine(ILine line)
		{
			int pos = IndexOf(line);
			// Note: We assume that the lines are sequenced by sort id.
			pos--;
			// For the first line, pos becomes -1 and null is returned.
			return pos >= 0 ? m_MemberLineInstances[pos] : null;
		}

		internal void ChangeInternalID(ILine line, uint newID)
		{
			if (m_LineId2Line == null)
			{
				return;
			}
			// Drops whatever entry holds the old id, then adds the new one; line.Id itself is not
			// changed here, and Add throws if newID is already mapped.
			m_LineId2Line.Remove(line.Id);
			m_LineId2Line.Add(newID, line);
		}
	} // class LineCollection
} // namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
