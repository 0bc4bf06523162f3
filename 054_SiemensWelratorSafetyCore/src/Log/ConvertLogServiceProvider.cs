/*
 * Finds the newest available convert log for an F-CPU and wraps it in a navigator, or returns null
 * when no such log exists.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using System;

namespace Siemens.Welrator.Safety.Core.Log
{
  internal class ConvertLogServiceProvider : IConvertLogServiceProvider
  {
    #region Public Fields
    public const string StatusCreated = "Created";
    #endregion
    #region Private Members
    private readonly ILogService m_LogService;
    #endregion
    #region Constructors
    public ConvertLogServiceProvider(ILogService logService)
    {
      m_LogService = logService ?? throw new ArgumentNullException(nameof (logService));
    }
    #endregion
    #region Public Methods
    public ILocationNavigator GetConvertLogNavigator(IFObject fCpu)
    {
      if (fCpu == null)
      {
        throw new ArgumentNullException(nameof (fCpu));
      }
      string txtFilter = "F-Convert-Log " + fCpu.Name;
      // The trailing space keeps one CPU name from matching a longer one, because the log service
      // matches by substring: the filter for PLC_1 does not occur in a log named after PLC_10.
      txtFilter += " ";
      IReadableLog currentLog = m_LogService.GetCurrentLog(txtFilter);
      if (currentLog == null)
      {
        return null;
      }
      return new ReadableLogLocationNavigator(currentLog);
    }
    #endregion
  }
}
