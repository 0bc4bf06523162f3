/*
 * Extends IDacLibrary with master copy data: its name and namespace as MultiLanguageString, the
 * unit and PLC master copy names as plain strings, and a device-data check.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames
{
    internal interface IDacMasterCopy : IDacLibrary
    {
        MultiLanguageString GetNameOfMasterCopyDataIfExists();

        MultiLanguageString GetNamespaceOfMasterCopyDataIfExists();

        string GetNameOfUnitMasterCopy();

        string GetNameOfPlcMasterCopy();

        bool HasDeviceData();
    }
}
