using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.IHWCn;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.RSE.Interfaces;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    /// <summary>
    /// Represents RseInstanceData within RseController
    /// </summary>
    public interface IRseInstanceData : IRSEIecplFacade, IBusinessLogicObject, IServiceProvider, IDisposable
    {
        /// <summary>
        /// Additional Support or temporary Object will help to changed the routine in case of planning
        /// Summary of feature affects by new settings
        /// </summary>
        IRseSettingsProxy SettingsProxy { get; }

        /// <summary>
        /// To used to get simplify the constructor implementation
        /// </summary>
        IRSECoreObject CpuCoreObject { get; }


        IUserBlockDataCollection UserBlockDataCollection { get; }

        /// <summary>
        /// These OB numbers are read from the PLC and are used to initialise the settings and the
        /// OB lists.
        /// </summary>
        IList<Int32> ReadPlcSupportedObNumbers();

        /// <summary>
        /// To use in case of data not completed- Number not set in OB Collection
        /// </summary>
        bool IsDataConsistent();

        /// <summary>
        /// The valid flag is returned through an out parameter, so callers have to check it in
        /// addition to the returned station.
        /// </summary>
        IStation CreateStation(IDiagnosticAlarmManager alarmManager, IFeedbackLog compileOutputLog, out bool valid);

        /// <summary>
        /// This is settable state kept alongside the instance, and its meaning is not fixed by this
        /// interface.
        /// </summary>
        int ServiceCookie { get; set; }
    }

}
