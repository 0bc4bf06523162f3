/*
 * Keeps one process-wide table of safety blocks gathered while a copy is checked, each mapped to
 * the source object whose copy gathered it. The copy hook fills it for each source, later lookups
 * filter it by the copy context's source objects, and a check made from a UI update command
 * empties it. When a stored block is disposed, its own entry is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.Hook
{
	internal class CopyProcessBlockStorage
	{
		private readonly IDictionary<IFBlock, ICoreObject> m_BlocksToCopy;

		/// <summary>
		/// Created on the first read of Instance. Every member goes through Instance, so all
		/// callers share this one dictionary.
		/// </summary>
		private static CopyProcessBlockStorage s_Instance;

		private CopyProcessBlockStorage()
		{
			m_BlocksToCopy = new Dictionary<IFBlock, ICoreObject>();
		}

		public static CopyProcessBlockStorage Instance => s_Instance ?? (s_Instance = new CopyProcessBlockStorage());

		public void AddCodedBlocks([NotNull] IList<IFBlock> blocks, [NotNull] ICoreObject sourceObject)
		{
			if (blocks == null)
			{
				throw new ArgumentNullException(nameof(blocks));
			}

			if (sourceObject == null)
			{
				throw new ArgumentNullException(nameof(sourceObject));
			}

			// A block that is already stored keeps its first source and is not subscribed twice.
			// For example, adding [A, B] for S1 and then [B, C] for S2 leaves B mapped to S1 and
			// adds only C under S2.
			foreach (var block in blocks)
			{
				if (!Instance.m_BlocksToCopy.ContainsKey(block))
				{
					Instance.m_BlocksToCopy.Add(block, sourceObject);
					block.ObjectDisposed += OnFBlockDisposed;
				}
			}
		}

		public bool IsNullOrEmpty()
		{
			return Instance.m_BlocksToCopy.IsNullOrEmpty();
		}

		public IDictionary<IFBlock, ICoreObject> GetDictionary()
		{
			return Instance.m_BlocksToCopy;
		}

		public void Clear()
		{
			// Handlers are detached before the entries are dropped, so a cleared block's later
			// disposal does not call back into the table.
			Instance.m_BlocksToCopy.ForEach(
				(keyValuePair) =>
				{
					keyValuePair.Key.ObjectDisposed -= OnFBlockDisposed;
				});

			Instance.m_BlocksToCopy.Clear();
		}

		/// <summary>
		/// Builds a new list that holds only the blocks whose recorded source the given copy
		/// context accepts as a source object.
		/// </summary>
		public IList<IFBlock> GeBlocksToCopy(ICopyContext copyContext)
		{
			return Instance.m_BlocksToCopy
				.Where(keyValuePair => copyContext.IsSourceObject(keyValuePair.Value))
				.Select(keyValuePair => keyValuePair.Key).ToList();
		}

		private void OnFBlockDisposed(object sender, EventArgs e)
		{
			var fBlock = (IFBlock)sender;
			fBlock.ObjectDisposed -= OnFBlockDisposed;
			Instance.m_BlocksToCopy.Remove(fBlock);
		}
	}
}
