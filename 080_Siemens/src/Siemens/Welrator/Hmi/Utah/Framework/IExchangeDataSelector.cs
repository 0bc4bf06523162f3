/*
 * Contract to store data into a dictionary and load it back through a configuration setter, each
 * reporting success as a bool, plus follow-up smart-start commands.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
    public interface IExchangeDataSelector
	{
		bool StoreDataInDataStore(IConfigurationSetter configService, ICommandLineArgs args, System.Collections.IDictionary dataStore);
		bool LoadDataFromDataStore(IConfigurationSetter configService, System.Collections.IDictionary dataStore);
		CommandArgsForSmartStart[] FollowingCommands { get; }
	}
}
