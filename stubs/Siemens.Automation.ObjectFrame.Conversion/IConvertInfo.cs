// Stands in for the host framework's Siemens.Automation.ObjectFrame.Conversion interface IConvertInfo, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Conversion
{
    public interface IConvertInfo
    {
        /// <summary>Puts out a message of the conversion (to the host's conversion log).</summary>
        void Output(MessageType messageType, Siemens.Automation.Basics.MultiLanguageString message);

        /// <summary>The version the object type had in the project before the conversion.</summary>
        System.Version GetOldVersion(Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType);

        /// <summary>The version the object type has in the project after the conversion.</summary>
        System.Version GetNewVersion(Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType);

        /// <summary>The states of the conversion steps of the upgrade.</summary>
        IConvertStates GetConvertStates();

        /// <summary>How many cycles of conversion hooks the object has passed so far.</summary>
        int GetAlreadyPassedHookCycle(Siemens.Automation.ObjectFrame.ICoreObject coreObject);
    }
}
