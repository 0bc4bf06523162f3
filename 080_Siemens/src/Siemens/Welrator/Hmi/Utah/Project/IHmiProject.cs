using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>An HMI project: its file, its context, what it is for, and the pool of its managers' type information.</summary>
	public interface IHmiProject : IHmiObject
	{
		IContext ProjectContext { get; }

		/// <summary>The folder the project file stands in.</summary>
		string FilePath { get; }

		/// <summary>The project file's name, without its folder and extension.</summary>
		string FileName { get; }

		/// <summary>Whether the project still has the name it was created with.</summary>
		bool IsDefaultName { get; }

		ProjectTargets ProjectTarget { get; }

		ProjectTypes ProjectType { get; }

		/// <summary>What the project serves (e.g. "ScreenModule").</summary>
		string ProjectPurpose { get; }

		/// <summary>Whether the project's images are stored compressed.</summary>
		bool IsCompressImages { get; set; }

		/// <summary>The id of the folder the project tree starts with.</summary>
		Guid GuidOfStartFolder { get; }

		IInfoPool ManagersInfoPool { get; }

		/// <summary>Whether the project is a template that new projects are made from.</summary>
		bool IsTemplate { get; }
	}
}
