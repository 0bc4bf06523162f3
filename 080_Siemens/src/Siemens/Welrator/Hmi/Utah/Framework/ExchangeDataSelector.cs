/*
 * Moves startup data through a flat dictionary and turns it into follow-up commands. Storing reads
 * every public instance property of IConfigurationSetter by reflection, plus the command-line args
 * object, and adds each under a "Category.Name" key. Loading reads the same keys back, writes the
 * values onto a configuration setter and rebuilds the command list from the stored args. That list
 * lives in the commands field, is replaced by LoadDataFromDataStore and is read by
 * FollowingCommands. Exceptions in the two public entry points are logged, and of them only
 * out-of-memory and stack-overflow exceptions are rethrown.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework;

[UtahSerializable]
#pragma warning disable CA1863 // Use 'CompositeFormat'
public class ExchangeDataSelector : IExchangeDataSelector
{
    protected readonly string CONFIGSERVICE_CATEGORY = "ConfigService";

    protected readonly string COMMANDLINEARGS_CATEGORY = "CommandLineArgs";

    /// <summary>
    /// Counter appended to generated NoName_ keys. It grows with each empty name and is never
    /// reset, so successive empty names give NoName_0, NoName_1 and so on.
    /// </summary>
    protected int noNameCount;

    // contains commands as objects of CommandArgs
    protected ArrayList commands;

    protected static PropertyInfo[] configServiceSetterProperties;

    protected static readonly BindingFlags propertyFlags = BindingFlags.GetProperty |
                                                           BindingFlags.SetProperty |
                                                           BindingFlags.Public |
                                                           BindingFlags.Instance;

    /// <summary>
    /// Default constructor.
    /// </summary>
    public ExchangeDataSelector()
    {
    }

    /// <summary>
    /// Returns false if any property could not be stored, but keeps going so the remaining
    /// properties are still added.
    /// </summary>
    protected virtual bool StoreConfigServiceData(IConfigurationSetter configService, IDictionary dataTarget)
    {
        var success = true;

        for (var i = 0; i < ConfigurationSetterProperties.Length; i++)
        {
            PropertyInfo aProperty = ConfigurationSetterProperties[i];
            var name = aProperty.Name;

            var val = aProperty.GetValue(configService, null);
            var stored = StoreConfigServiceValue(name, val, dataTarget);
            success &= stored;
        }

        return success;
    }

    protected virtual bool StoreCommandLineArgsData(ICommandLineArgs args, IDictionary dataTarget)
    {
        var success = true;

        // The whole args object is stored as one value. Because the category is also used as the
        // name, its key is "CommandLineArgs.CommandLineArgs", which LoadCommandLineArgs reads
        // back.
        success &= StoreCommandLineArgValue(COMMANDLINEARGS_CATEGORY, args, dataTarget);

        return success;
    }

    protected bool StoreConfigServiceValue(string name, object val, IDictionary dataTarget)
    {
        return StoreValue(CONFIGSERVICE_CATEGORY, name, val, dataTarget);
    }

    protected bool StoreCommandLineArgValue(string name, object val, IDictionary dataTarget)
    {
        return StoreValue(COMMANDLINEARGS_CATEGORY, name, val, dataTarget);
    }

    protected bool StoreValue(string category, string name, object val, IDictionary dataTarget)
    {
        if (dataTarget == null)
        {
            return false;
        }

        var isNormal = false;
        var key = CreateKeyString(category, name, out isNormal);

        if (!isNormal)
        {
            return false;
        }

        // An existing key is left unchanged and counts as failure; calling Add with a duplicate
        // key would otherwise throw.
        if (dataTarget.Contains(key))
        {
            return false;
        }

        dataTarget.Add(key, val);

        return true;
    }

    /// <summary>
    /// A null or empty source fails at once. A property whose key is missing stays unchanged on the
    /// setter and makes the result false. A property whose key is present is written, even if the
    /// stored value is null.
    /// </summary>
    protected virtual bool LoadConfigServiceData(IConfigurationSetter configService, IDictionary dataSource)
    {
        if (dataSource == null || dataSource.Count <= 0)
        {
            return false;
        }

        var success = true;

        for (var i = 0; i < ConfigurationSetterProperties.Length; i++)
        {
            PropertyInfo aProperty = ConfigurationSetterProperties[i];
            var name = aProperty.Name;

            object val = null;
            var loaded = LoadConfigServiceValue(name, out val, dataSource);
            if (loaded)
            {
                aProperty.SetValue(configService, val, null);
            }

            success &= loaded;
        }

        return success;
    }

    protected ICommandLineArgs LoadCommandLineArgs(IDictionary dataSource)
    {
        ICommandLineArgs commandLineArgs = null;

        // Only the type of val decides the result: a missing key leaves val null, and a value that
        // is not an ICommandLineArgs also gives null.
        var success = LoadValue(COMMANDLINEARGS_CATEGORY, COMMANDLINEARGS_CATEGORY, out var val, dataSource);
        if (val != null && val is ICommandLineArgs)
        {
            commandLineArgs = val as ICommandLineArgs;
        }

        return commandLineArgs;
    }

    protected bool LoadConfigServiceValue(string name, out object val, IDictionary dataSource)
    {
        return LoadValue(CONFIGSERVICE_CATEGORY, name, out val, dataSource);
    }

    protected bool LoadValue(string category, string name, out object val, IDictionary dataSource)
    {
        var success = false;
        val = null;

        if (dataSource == null)
        {
            return success;
        }

        var isNormal = false;
        var key = CreateKeyString(category, name, out isNormal);

        if (!isNormal)
        {
            return success;
        }

        if (!dataSource.Contains(key))
        {
            return success;
        }

        val = dataSource[key];
        success = true;

        return success;
    }

    /// <summary>
    /// Builds "category.name". An empty or null category becomes "Unknown" and an empty or null
    /// name becomes "NoName_n", and either case sets isNormalKey to false, so StoreValue and
    /// LoadValue refuse the key. For example, category "ConfigService" with name "" gives
    /// "ConfigService.NoName_0" and isNormalKey false.
    /// </summary>
    [SuppressMessage("Globalization", "CA1834:\"StringBuilder\" als Argument anstelle von \"string\" für \"Append\" bevorzugen")]
    protected virtual string CreateKeyString(string category, string name, out bool isNormalKey)
    {
        isNormalKey = true;

        if (category == null || category == string.Empty)
        {
            category = "Unknown";
            isNormalKey = false;
        }

        if (name == null || name == string.Empty)
        {
            name = "NoName_" + noNameCount;
            noNameCount++;
            isNormalKey = false;
        }

        return category + "." + name;
    }

    /// <summary>
    /// Returns the given list unchanged, possibly null, when args or configService is null.
    /// Otherwise it appends one WakeOnListeningMode command, with false in silent mode and true
    /// otherwise, and then exactly one project command.
    /// </summary>
    protected ArrayList CreateCommands(IConfigurationSetter configService, ICommandLineArgs args, ArrayList commands)
    {
        if (args == null || configService == null)
        {
            return commands;
        }

        if (commands == null)
        {
            commands = new ArrayList();
        }

        if (BeInSilentMode(configService, args))
        {
            // Deactivate runmode handling
            AddCommand(CommandMode.WorkbenchDirect, "Workbench.WakeOnListeningMode", new object[] { false }, commands);
        }
        else
        {
            // Activate runmode handling
            AddCommand(CommandMode.WorkbenchDirect, "Workbench.WakeOnListeningMode", new object[] { true }, commands);
        }

        // An existing project file wins over ProjectNew. A path that is set but does not exist
        // falls through to ProjectNew or, failing that, to the start wizard.
        if (args.ProjectFile != null && args.ProjectFile != string.Empty && System.IO.File.Exists(args.ProjectFile))
        {
            AddCommand(CommandMode.CommandRouter, "Project.Open", new object[] { args.ProjectFile }, commands);
        }
        else if (args.ProjectNew)
        {
            AddCommand(CommandMode.CommandRouter, "Project.New", new object[] { true, true, null }, commands);
        }
        else
        {
            AddCommand(CommandMode.WorkbenchDeferred, "Project.StartWizard", null, commands);
        }

        return commands;
    }

    /// <summary>
    /// Returns the index the new entry got in list, or -1 when list is null. Every command added
    /// here gets isPassedBetweenInstances true through the three-argument constructor.
    /// </summary>
    protected int AddCommand(CommandMode mode, string commandId, object[] args, ArrayList list)
    {
        if (list == null)
        {
            return -1;
        }

        var aCommand = new CommandArgsForSmartStart(mode, commandId, args);

        return list.Add(aCommand);
    }

    public static PropertyInfo[] ConfigurationSetterProperties
    {
        get
        {
            // The reflected array is cached on first use; an empty result is looked up again on
            // each access.
            if (configServiceSetterProperties == null || configServiceSetterProperties.Length == 0)
            {
                configServiceSetterProperties = typeof(IConfigurationSetter).GetProperties(propertyFlags);
            }

            return configServiceSetterProperties;
        }
    }

    /// <summary>
    /// A SILENTMODE entry in OtherArgs decides on its own: the result is silent only if its text
    /// lowercases to "true" (e.g. "TRUE"), and any other text means not silent even when
    /// InvisibleUI is set. Without that entry, InvisibleUI decides.
    /// </summary>
    protected bool BeInSilentMode(IConfigurationSetter configService, ICommandLineArgs args)
    {
        var silentMode = "SILENTMODE";
        var result = false;

        if (configService != null && configService.OtherArgs.Contains(silentMode))
        {
            if (configService.OtherArgs[silentMode].ToString().ToLower() == "true")
            {
                result = true;
            }
        }
        else if (args != null && !result)
        {
            result = args.InvisibleUI;
        }

        return result;
    }

    /// <summary>
    /// Fails without touching configService when the store is null or empty. Success needs every
    /// configuration property to load and the args to be present. When args are found, commands is
    /// rebuilt from scratch even if some properties failed.
    /// </summary>
    public bool LoadDataFromDataStore(IConfigurationSetter configService, IDictionary dataStore)
    {
        var success = false;

        if (dataStore == null || dataStore.Count <= 0)
        {
            return success;
        }

        try
        {
            if (configService != null)
            {
                success = LoadConfigServiceData(configService, dataStore);

                var args = LoadCommandLineArgs(dataStore);
                if (args != null)
                {
                    this.commands = CreateCommands(configService, args, null);
                }

                else
                {
                    success = false;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorService.AddMessageToLogFile(this, ex);
            SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
        }

        return success;
    }

    /// <summary>
    /// success starts false and the args result is ANDed in. So the result can be true only when
    /// configService is non-null with all its properties stored, and any supplied args were stored
    /// too.
    /// </summary>
    public bool StoreDataInDataStore(IConfigurationSetter configService, ICommandLineArgs args, IDictionary dataStore)
    {
        var success = false;

        if (dataStore == null)
        {
            dataStore = new Hashtable();
        }

        try
        {
            if (configService != null)
            {
                success = StoreConfigServiceData(configService, dataStore);
            }

            if (args != null)
            {
                success &= StoreCommandLineArgsData(args, dataStore);
            }
        }
        catch (Exception ex)
        {
            ErrorService.AddMessageToLogFile(this, ex);
            SmartStartErrorHelper.CheckRethrowGlobalExceptions(ex);
        }

        return success;
    }

    /// <summary>
    /// Get the list of desired commands after the SmartStart call.
    /// </summary>
    public CommandArgsForSmartStart[] FollowingCommands
    {
        get
        {
            try
            {
                if (commands == null)
                {
                    return null;
                }

                // ToArray with an element type throws InvalidCastException if an entry is not a
                // CommandArgsForSmartStart. That case is logged and returns null, just as an unset
                // list does.
                return (CommandArgsForSmartStart[])commands.ToArray(typeof(CommandArgsForSmartStart));
            }
            catch (ArgumentNullException aNEx)
            {
                ErrorService.AddMessageToLogFile(this, aNEx);
                return null;
            }
            catch (InvalidCastException iCEx)
            {
                ErrorService.AddMessageToLogFile(this, iCEx);
                return null;
            }
        }
    }
}
