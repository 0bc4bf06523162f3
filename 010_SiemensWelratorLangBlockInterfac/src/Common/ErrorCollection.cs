/*
 * Gathers compile messages in insertion order and logs or removes all of them against a feedback
 * context in one bulk pass. Error and warning counts are worked out from the messages each time
 * they are read.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using ICompileMessage = Siemens.Welrator.PlcLanguages.Public.BlockInterface.ICompileMessage;
using ICompileMessageCollection = Siemens.Welrator.PlcLanguages.Public.BlockInterface.ICompileMessageCollection;
namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Valid use case outweights coupling warning")]
	[DebuggerDisplay("Count={Count}")]
	internal sealed class ErrorCollection : ICompileMessageCollection
	{
		private readonly List<ICompileMessage> m_Errors = new List<ICompileMessage>();
		/// <summary>
		/// Adds each message from the other collection; the same message can be held more than
		/// once.
		/// </summary>
		public void Add(ICompileMessageCollection errors)
		{
			if (errors == null) { return; }
			foreach (var err in errors)
			{
				m_Errors.Add(err);
			}
		}
		public void Add(ICompileMessage iError)
		{
			if (iError != null)
				m_Errors.Add(iError);
		}
		public void Clear()
		{
			m_Errors.Clear();
		}
		public int Count
		{
			get { return m_Errors.Count; }
		}
		/// <summary>
		/// Inside the bulk logging gate, each message is logged through its own AddTo, which skips
		/// any message already present in the context.
		/// </summary>
		public void AddTo(IFeedbackContext iFeedbackContext, IMessageCell parentCell = null)
		{
			if (iFeedbackContext == null) { return; }
			using (iFeedbackContext.CreateBulkLoggingGate())
			{
				foreach (var iError in m_Errors)
				{
					iError.AddTo(iFeedbackContext, parentCell);
				}
			}
		}
		public void RemoveFrom(IFeedbackContext iFeedbackContext)
		{
			// A null context is ignored here, whereas CompilerMessage.RemoveFrom throws on one.
			if (iFeedbackContext == null) { return; }
			using (iFeedbackContext.CreateBulkLoggingGate())
			{
				foreach (var iError in m_Errors)
				{
					iError.RemoveFrom(iFeedbackContext);
				}
			}
		}
		public void Remove(ICompileMessage message)
		{
			m_Errors.Remove(message);
		}
		public void RemoveAt(int i)
		{
			m_Errors.RemoveAt(i);
		}
		/// <summary>
		/// Goes through the whole list on every read, and HasErrors and HasWarnings do the same.
		/// </summary>
		public int Errors
		{
			get
			{
				int count = 0;
				foreach (var err in m_Errors)
				{
					if (err.Error)
						count++;
				}
				return count;
			}
		}
		public int Warnings
		{
			get
			{
				int count = 0;
				foreach (var err in m_Errors)
				{
					if (err.Warning)
						count++;
				}
				return count;
			}
		}
		public ICompileMessage this[int index]
		{
			get
			{
				// An index at or past Count gives null instead of throwing.
				if (m_Errors.Count > index)
				{
					return m_Errors[index];
				}
				return null;
			}
		}
		public bool HasErrors => Errors > 0;
		public bool HasWarnings => Warnings > 0;
		public System.Collections.IEnumerator GetEnumerator()
		{
			return m_Errors.GetEnumerator();
		}
		IEnumerator<ICompileMessage> IEnumerable<ICompileMessage>.GetEnumerator()
		{
			return m_Errors.GetEnumerator();
		}
	}
}
