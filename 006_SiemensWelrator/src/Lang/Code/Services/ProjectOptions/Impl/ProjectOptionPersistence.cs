using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
	/// <summary>
	/// Connects a serializer to a stream provider, opening a stream for each Store or Load and
	/// disposing it when the call returns. A missing stream makes Store do nothing and Load return
	/// no entries.
	/// </summary>
	internal class ProjectOptionPersistence : IProjectOptionPersistence
	{
		private readonly IProjectOptionSerializer m_Serializer;
		private readonly IProjectOptionStreamProvider m_StreamProvider;

		public ProjectOptionPersistence(IProjectOptionSerializer serializer, IProjectOptionStreamProvider streamProvider)
		{
			m_Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
			m_StreamProvider = streamProvider ?? throw new ArgumentNullException(nameof(streamProvider));
		}
		/// <inheritdoc/>
		public void Store(IEnumerable<ProjectOptionEntry> entries)
		{
			using var stream = m_StreamProvider.CreateOutStream();
			if (stream != null)
			{
				try
				{
					m_Serializer.Serialize(stream, entries);
				}
				catch (IOException ex)
				{
					// Failures while writing the project options are ignored.
					ex.ToString(); // silent the resharper stating an object creation without usage
				}
			}
		}

		/// <inheritdoc />
		public IEnumerable<ProjectOptionEntry> Load() 
		{
			using var stream = m_StreamProvider.CreateInStream();
			// The stream is disposed when Load returns, so the serializer must have read
			// everything it needs before returning.
			return (stream != null) 
				? m_Serializer.Deserialize(stream)
				: Enumerable.Empty<ProjectOptionEntry>();
		}
	}
}
