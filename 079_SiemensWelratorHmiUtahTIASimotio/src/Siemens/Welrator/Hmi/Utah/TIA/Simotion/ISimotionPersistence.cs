using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// A part of the motion link that keeps its data in a stream of the workbench project, by name and
	/// version.
	/// </summary>
	public interface ISimotionPersistence
	{
		int Version { get; }

		string StreamName { get; }

		void Load();

		void Save();
	}
}
