/*
 * Keeps load contexts in a dictionary keyed by integer id for later lookup, and disposes every
 * stored context when the store is disposed.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
	internal class PlusLoadContextStore : IDisposable
	{
		public void AddContext(int id, IPlusLoadContext context)
		{
			// A second add under the same id replaces the stored context instead of throwing.
			bool isStored = this.m_Contexts.ContainsKey(id);
			if (isStored)
			{
				this.m_Contexts.Remove(id);
			}
			this.m_Contexts.Add(id, context);
		}

		public IPlusLoadContext GetContext(int id)
		{
			// Unknown ids yield null rather than throwing.
			bool isUnknown = !this.m_Contexts.ContainsKey(id);
			IPlusLoadContext result;
			if (isUnknown)
			{
				result = null;
			}
			else
			{
				result = this.m_Contexts[id];
			}
			return result;
		}

		public void EmptyStore()
		{
			// Entries are removed without being disposed.
			this.m_Contexts.Clear();
		}

		public void Dispose()
		{
			foreach (IPlusLoadContext ipluLoadContext in this.m_Contexts.Values)
			{
				// Every stored context is disposed, whether or not it has load context
				// data.
				bool hasContext = ipluLoadContext != null;
				if (hasContext)
				{
					(ipluLoadContext as IDisposable)?.Dispose();
				}
			}
			this.m_Contexts.Clear();
		}

		private Dictionary<int, IPlusLoadContext> m_Contexts = new Dictionary<int, IPlusLoadContext>();
	}
}
