/*
 * Keeps an ordered list of debug values with one shared cursor that GetNext advances and
 * SetToFirst rewinds. Append and Remove replace the cursor after each change, so a walk in
 * progress restarts from the first item. Recreate fills the list from a server value list, and
 * Clone builds a new list by matching each value to a server value by address. Dispose walks the
 * cursor to detach each value from its job.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
	public class DebugValueList : IDebugValueList, IDisposable, IEnumerable<DebugValue>, IEnumerable
	{
		/// <summary>
		/// Stays null until the first Append, so callers treat a null list as empty.
		/// </summary>
		private List<DebugValue> m_List;

		/// <summary>
		/// Cursor shared by GetNext, SetToFirst, ToString and Dispose; it is null whenever the list
		/// is null.
		/// </summary>
		private IEnumerator<DebugValue> m_Enumerator;

		public DebugValueList()
		{
			m_List = null;
			m_Enumerator = null;
		}

		public IDebugValue GetNext()
		{
			// Returns null both when nothing was ever appended and when the cursor has passed the
			// last item.
			if (m_Enumerator == null || !m_Enumerator.MoveNext())
			{
				return null;
			}
			return m_Enumerator.Current;
		}

		public int GetSize()
		{
			if (m_List != null)
			{
				return m_List.Count;
			}
			return 0;
		}

		public void SetToFirst()
		{
			if (m_Enumerator != null)
			{
				m_Enumerator.Reset();
			}
		}

		IEnumerator<DebugValue> IEnumerable<DebugValue>.GetEnumerator()
		{
			if (m_List != null)
			{
				return m_List.GetEnumerator();
			}
			return Enumerable.Empty<DebugValue>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<DebugValue>)this).GetEnumerator();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			// Rewinds first so every value is reached even if a caller had already advanced the
			// cursor; with no list the loop does not run.
			SetToFirst();
			for (IDebugValue nextValue = GetNext(); nextValue != null; nextValue = GetNext())
			{
				nextValue?.DetachJob();
			}
		}

		public override string ToString()
		{
			if (m_List == null)
			{
				return "Size = 0, CurrentValue = NULL";
			}
			// A freshly created cursor sits before the first item, so CurrentValue shows NULL
			// until GetNext is called.
			return $"Size = {m_List.Count}, CurrentValue = {((m_Enumerator.Current != null) ? m_Enumerator.Current.ToString() : "NULL")}";
		}

		internal void Append(DebugValue val)
		{
			if (m_List == null)
			{
				m_List = new List<DebugValue>();
			}
			m_List.Add(val);
			// A new cursor is needed because the list's old enumerator is invalid once the list
			// changes.
			m_Enumerator = m_List.GetEnumerator();
		}

		internal bool Remove(DebugValue val)
		{
			if (m_List == null)
			{
				return false;
			}
			bool removed = m_List.Remove(val);
			if (!removed)
			{
				return removed;
			}
			m_Enumerator = m_List.GetEnumerator();
			return true;
		}

		internal bool Recreate(ITisValueList tisValueList, DebugJob job)
		{
			if (tisValueList == null)
			{
				return false;
			}
			bool hasCommError = false;
			tisValueList.SetToFirst();
			int size = tisValueList.GetSize(out hasCommError);
			if (hasCommError)
			{
				// On any failure the list and cursor are cleared, so values appended before the
				// failing item are dropped as well.
				m_List = null;
				m_Enumerator = null;
				return false;
			}
			for (int i = 0; i < size; i++)
			{
				ITisValue nextValue = tisValueList.GetNext(out hasCommError);
				if (hasCommError)
				{
					m_List = null;
					m_Enumerator = null;
					return false;
				}
				DebugValue debugValue = new DebugValue();
				if (debugValue.Recreate(nextValue, job))
				{
					Append(debugValue);
					continue;
				}
				m_List = null;
				m_Enumerator = null;
				return false;
			}
			return true;
		}

		internal DebugValueList Clone(ITisValueList tisCloneList, DebugJob cloneJob)
		{
			DebugValueList debugValueList = new DebugValueList();
			bool hasCommError = false;
			int size = tisCloneList.GetSize(out hasCommError);
			// Each own value rescans the server list from the start, so with 3 values and size 5
			// up to 15 GetNext calls are made; the result keeps this list's order.
			foreach (DebugValue debugValue in m_List ?? Enumerable.Empty<DebugValue>())
			{
				tisCloneList.SetToFirst();
				bool found = false;
				for (int i = 0; i < size; i++)
				{
					hasCommError = false;
					ITisValue nextValue = tisCloneList.GetNext(out hasCommError);
					if (nextValue == null)
					{
						return null;
					}
					if (((DebugDataAddress)debugValue.DataAddress).TisAddressEquals(nextValue.DataAddress))
					{
						DebugValue val = debugValue.Clone(nextValue, cloneJob);
						debugValueList.Append(val);
						found = true;
						break;
					}
				}
				if (!found)
				{
					// One value with no address match makes the whole clone fail.
					return null;
				}
			}
			return debugValueList;
		}

		internal void ResetValues()
		{
			if (m_List == null)
			{
				return;
			}
			foreach (DebugValue debugValue in m_List)
			{
				debugValue.Reset();
			}
		}

		internal ModifyCollision[] CheckCollisions(IDebugDataAddress dataAddress)
		{
			if (m_List == null)
			{
				// Returns null rather than an empty array, both here and when no value overlaps.
				return null;
			}
			List<ModifyCollision> collisions = new List<ModifyCollision>();
			foreach (DebugValue debugValue in m_List)
			{
				// Values without an address are never reported as collisions.
				if (debugValue.DataAddress != null)
				{
					ModifyCollision item;
					item.address = debugValue.DataAddress;
					item.collision = debugValue.DataAddress.Overlap(dataAddress);
					if (item.collision != AddressCollision.NoCollision)
					{
						collisions.Add(item);
					}
				}
			}
			if (collisions.Count > 0)
			{
				return collisions.ToArray();
			}
			return null;
		}
	}
}
