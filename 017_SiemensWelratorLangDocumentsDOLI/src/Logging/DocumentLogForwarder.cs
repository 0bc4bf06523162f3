using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.Logging
{
	/// <summary>
	/// Forwards the log records of the document services to the logs registered with it. Records
	/// logged while no log is registered are dropped.
	/// </summary>
	public sealed class DocumentLogForwarder : IDocumentLogIntegration
	{
		private readonly List<IDocumentLogIntegration> m_Targets = new List<IDocumentLogIntegration>();

		/// <summary>
		/// Registers a log that gets the records.
		/// </summary>
		/// <param name="target">The log.</param>
		/// <exception cref="ArgumentNullException"><paramref name="target"/> is null.</exception>
		public void Register(IDocumentLogIntegration target)
		{
			if (target is null)
			{
				throw new ArgumentNullException(nameof(target));
			}

			lock (m_Targets)
			{
				m_Targets.Add(target);
			}
		}

		/// <summary>
		/// Unregisters a log.
		/// </summary>
		/// <param name="target">The log.</param>
		public void Unregister(IDocumentLogIntegration target)
		{
			lock (m_Targets)
			{
				m_Targets.Remove(target);
			}
		}

		/// <inheritdoc/>
		public void Log(ILogContent content)
		{
			if (content is null)
			{
				throw new ArgumentNullException(nameof(content));
			}

			IDocumentLogIntegration[] targets;
			lock (m_Targets)
			{
				targets = m_Targets.ToArray();
			}

			foreach (var target in targets)
			{
				target.Log(content);
			}
		}
	}
}
