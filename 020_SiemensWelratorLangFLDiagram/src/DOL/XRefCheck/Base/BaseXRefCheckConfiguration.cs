/*
 * Holds the switches that steer a cross-reference check: every check step defaults to on, repair
 * defaults to off, and the notify type comes from XRefCheckBase when an instance is created.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.NotifyFlag;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base
{
  internal class BaseXRefCheckConfiguration
  {
    public XRefCheckNotifyTypeEnum NotifyTypeFlag { get; set; } = XRefCheckBase.GetNotifyTypeFlag(NotifyTypeMessage.NotifyType);

    public bool LogFeedbackMessageInDebugMode { get; set; } = true;

    public bool CheckUIdRange { get; set; } = true;

    public bool CheckLocationDetails { get; set; } = true;

    public BaseXRefCheckConfiguration(bool repair = false)
    {
      Repair = repair;
    }

    public bool Repair { get; set; }
  }
}
