/*
 * Records creation of technological objects as event 1 of one shared EventSource. Callers pass
 * either the identifiers as strings or the object itself, from which the other overload derives
 * object, target and project ids before forwarding to the string overload. Nothing is written
 * unless a listener has enabled the source.
 */
using System;
using System.Diagnostics.Tracing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.PlcLanguages.TechnologicalService.Logging
{
  [EventSource(Name = "Siemens-Simatic-PlcLanguages-TechnologicalService-OnCreateTO")]
  public sealed class TOLoggingEventSource : EventSource, ITOLogging
  {
    private const string c_EventSourceName = "Siemens-Simatic-PlcLanguages-TechnologicalService-OnCreateTO";
    /// <summary>
    /// Put in place of each null argument, so every one of the six payload slots holds a string.
    /// </summary>
    private const string c_NullReferenceEventData = "NULL-REFERENCE-EVENTDATA";

    private static readonly TOLoggingEventSource s_Instance = new TOLoggingEventSource();

    public static TOLoggingEventSource Instance => s_Instance;


    private TOLoggingEventSource()
    {
    }


    public bool IsAvailable => IsEnabled();


    [Event(1, Message = "TOId {0} with the TypeName {1} with Version {2} for PLC {3} in the context {5} was created.", Level = EventLevel.Informational)]
    public void OnCreateTO(string TOObjectId, string TOTypeName, string TOVersion, string PLCObjectId, string ProjectId, string CreatedContext)
    {
      if(IsAvailable)
        WriteEvent(1, new object[] { TOObjectId ?? c_NullReferenceEventData, TOTypeName ?? c_NullReferenceEventData, TOVersion ?? c_NullReferenceEventData, PLCObjectId ?? c_NullReferenceEventData, ProjectId ?? c_NullReferenceEventData, CreatedContext?? c_NullReferenceEventData });
    }

    /// <summary>
    /// NonEvent keeps EventSource from treating this overload as an event of its own.
    /// </summary>
    [NonEvent]
    public void OnCreateTO(ICoreObject TOObject, string TOTypeName, string TOVersion, string CreatedContext)      
    {
      // Stays null when there is no working context or no registered provider, so projectId is
      // null and is later logged as the placeholder.
      IProjectTelemetryIdProvider projectTelemetryIdProvider = null;
      TOObject.GetWorkingContext()?.DlcResolver.TryGet<IProjectTelemetryIdProvider>(out projectTelemetryIdProvider);
      var projectId = projectTelemetryIdProvider?.ProjectId;
      OnCreateTO(TOObject?.Id.ToString(), 
                 TOTypeName, 
                 TOVersion, 
                 TOObject.GetTarget()?.Id.ToString(), 
                 projectId, 
                 CreatedContext);
    }
  }
}
