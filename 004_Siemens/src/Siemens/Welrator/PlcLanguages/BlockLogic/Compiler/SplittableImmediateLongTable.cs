/*
 * Wraps an immediate-long table, forwards its operations, and records a split point where its
 * bytes can be cut into two parts. Split sets the inner search point and swaps the offset delegate
 * so that later Add calls no longer move the split point. GetParts returns the array whole if
 * Split was never called. After Split, it copies the array into a head up to the split point and a
 * tail with the rest.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
	internal class SplittableImmediateLongTable : IImmediateLongTable, PlcLanguages.MC7plus.CodeGenerator.ISplittable
	{
		private delegate void OffsetCatcher(uint offset);

		private OffsetCatcher m_OffsetCatcher;
		private uint m_SplitPoint;
		public IImmediateLongTable ImmediateLongTable { get; }

		public SplittableImmediateLongTable(IImmediateLongTable immediateLongTable)
		{
			if (immediateLongTable == null)
			{
				throw new ArgumentNullException($"{nameof(immediateLongTable)}");
			}

			ImmediateLongTable = immediateLongTable;
			m_SplitPoint = 0;
			// Until Split, every Add moves the split point to the furthest entry end seen so far;
			// afterwards Add no longer changes it.
			m_OffsetCatcher = CatchNextOffset;
		}

		void DoNothing(uint offset)
		{
		}

		void CatchNextOffset(uint offset)
		{
			m_SplitPoint = Math.Max(m_SplitPoint, offset);
		}

		public uint Add(byte[] arr, byte alignment)
		{
			var offset = ImmediateLongTable.Add(arr, alignment);
			// The end of the entry, not its start, is reported; for example, an entry at offset 8
			// with 4 bytes raises a split point of 10 to 12.
			m_OffsetCatcher(offset + (uint) arr.Length);
			return offset;
		}

		public void SetSearchPoint()
		{
			ImmediateLongTable.SetSearchPoint();
		}

		public void Write(Stream output)
		{
			ImmediateLongTable.Write(output);
		}

		public void Split()
		{
			// The swapped delegate is the only split state, so a second Split would find DoNothing
			// already installed.
			if (IsSplitted())
			{
				throw new InvalidOperationException("Only one Split call allowed");
			}

			SetSearchPoint();
			m_OffsetCatcher = DoNothing;
		}

		bool IsSplitted()
		{
			// Delegate equality compares target and method, so a new DoNothing delegate on this
			// instance equals the one Split stored.
			return m_OffsetCatcher == new OffsetCatcher(DoNothing);
		}

		public IEnumerable<byte[]> GetParts(byte[] whole)
		{
			if (whole == null)
			{
				throw new ArgumentNullException($"{nameof(whole)}");
			}

			if (!IsSplitted())
			{
				return new[] {whole};
			}

			// Example: with split point 12, a 20-byte array gives a 12-byte head and an 8-byte
			// tail; an array of exactly 12 bytes gives an empty tail.
			if (whole.Length < m_SplitPoint)
			{
				throw new ArgumentException($"Expect more bytes", $"{nameof(whole)}");
			}

			var head = new byte[m_SplitPoint];
			Array.Copy(whole, head, m_SplitPoint);
			var tail = new byte[whole.Length - m_SplitPoint];
			Array.Copy(whole, (int) m_SplitPoint, tail, 0, tail.Length);
			return new[] {head, tail};
		}
	}
}
