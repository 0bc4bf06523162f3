/*
 * Gives one setter for each configuration value fixed at start-up: mode, base directory, attach
 * tries, extra arguments, a subdirectory path per id and the synchronizing invoker. Of these, only
 * the extra arguments can be read back here.
 */
using System.Collections;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Sets the configuration the engineering runs with, at start-up.
	/// </summary>
	public interface IConfigurationSetter
	{
		void SetApplicationMode(ApplicationModes applicationMode);
		void SetBaseDirectory(string baseDirectory);
		void SetNumberOfAttachTries(int tries);
		void SetOtherArgs(IDictionary otherArgs);
		IDictionary OtherArgs { get; }
		void SetSubdirectory(string id, string path);
		void SetSynchronizeInvoke(ISynchronizeInvoke synchronizeInvoke);
	}
}
