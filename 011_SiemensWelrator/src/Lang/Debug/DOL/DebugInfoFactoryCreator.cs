/*
 * Implements IDebugInfoFactoryCreator by passing each call to an IDebugInfoProvider supplied
 * through injection. Only the memento overload of GetDebugInfoData adds a step. It first gets the
 * debug info object from the provider and then asks that object for its data string.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Debug.DACPrivate;
using Siemens.Welrator.Lang.Debug.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.Debug.DOL
{
  internal class DebugInfoFactoryCreator : IDebugInfoFactoryCreator
  {
    private readonly IDebugInfoProvider m_DebugInfoProvider;

    [Inject]
    public DebugInfoFactoryCreator(IDebugInfoProvider debugInfoProvider)
    {
      // A missing provider fails at construction, so the members below call it without checks.
      m_DebugInfoProvider = debugInfoProvider ?? throw new ArgumentNullException("debugInfoProvider");
    }

    string IDebugInfoFactoryCreator.GetDebugInfoData(IDebugInfoMemento debugInfoMemento)
    {
      var debugInfo = m_DebugInfoProvider.GetDebugInfo(debugInfoMemento);
      return debugInfo.GetDebugInfoData();
    }

    byte[] IDebugInfoFactoryCreator.GetDebugInfoData(string debugInfo, IFRManager ifrManager)
    {
      // This overload goes the other way: it turns a debug info string into bytes, with the
      // IFRManager passed through.
      return m_DebugInfoProvider.GetDebugInfoData(debugInfo, ifrManager);
    }

    bool IDebugInfoFactoryCreator.IsExternalDebugInfoHeader(IDebugInfoMemento debugInfoMemento)
    {
      return m_DebugInfoProvider.IsExternalDebugInfoHeader(debugInfoMemento);
    }

    bool IDebugInfoFactoryCreator.IsExternalDebugInfoHeader(byte[] debugInfo)
    {
      return m_DebugInfoProvider.IsExternalDebugInfoHeader(debugInfo);
    }

    bool IDebugInfoFactoryCreator.TryGetExternalBuffer(IDebugInfoMemento debugInfoMemento, out string buffer)
    {
      // The provider alone decides the returned flag and the value of buffer.
      return m_DebugInfoProvider.TryGetExternalBuffer(debugInfoMemento, out buffer);
    }
  }
}
