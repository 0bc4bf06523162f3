/*
 * Builds an instruction taskcard service from a view frame, PLC info and programming language; the
 * result implements IDisposable through ISplInstructionTaskcardService.
 */
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard
{
  public interface ISplInstructionTaskcardServiceFactory
  {
    ISplInstructionTaskcardService Create(IViewFrame view,
                                          VELVOTROInfo plcInfo,
                                          ProgrammingLanguage programmingLanguage);
  }
}
