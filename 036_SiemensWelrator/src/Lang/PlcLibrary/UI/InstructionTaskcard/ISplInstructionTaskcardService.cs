/*
 * A disposable service with one event, InstructionInsert, which delivers
 * SplInstructionDataEventArgs to its handlers.
 */
using System;
using Siemens.Automation.Common.Parameter;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard
{
  public interface ISplInstructionTaskcardService : IDisposable
  {
    event EventHandler<SplInstructionDataEventArgs> InstructionInsert;
  }
}
