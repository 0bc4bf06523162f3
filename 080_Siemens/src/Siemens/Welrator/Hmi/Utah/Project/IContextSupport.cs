using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Database;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>What a project tells its context: its state, its context and its database's name service.</summary>
	public interface IContextSupport
	{
		IContext ProjectContext { get; }

		bool IsOpened { get; }

		bool IsNewCreated { get; }

		bool IsSaveNeeded { get; }

		/// <summary>The project's meta information (null while the project has none).</summary>
		object ProjectMetaInfo { get; }

		IDatabaseNameService DatabaseNameService { get; }
	}
}
