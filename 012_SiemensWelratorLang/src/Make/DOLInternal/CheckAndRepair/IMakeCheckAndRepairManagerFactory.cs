/*
 * Factory marked with a DlcServiceId attribute. It builds a check-and-repair manager from a
 * consistency message provider, a consistency logger and a repair flag.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Consistency;


namespace Siemens.Welrator.Lang.Make.DOLInternal.CheckAndRepair
{
    /// <summary>
    /// Interface to to create <see cref="IMakeCheckAndRepairManager"/>
    /// </summary>
    [DlcServiceId("Siemens.Welrator.Lang.Make.DOL.MakeCheckAndRepairManagerFactoryDlc")]
    public interface IMakeCheckAndRepairManagerFactory
    {
        IMakeCheckAndRepairManager CreateMakeCheckAndRepairManager(IConsistencyMessageProvider consistencyMessageProvider, ICheckConsistencyLogger checkConsistencyLogger, bool isRepairRequired );
    }
}
