/*
 * Factory that hands the folder service a new UserSubfolderFolderBLObject bound to this DLC's
 * working context.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.FrameApplication.FrameApplicationInterface;
using Siemens.Automation.OnlineHelp;
using Siemens.Welrator.Lang.BlockLogic.Properties;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
// ReSharper disable LocalizableElement

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  class UserSubfolderFolderBLObjectFactory : DlcBase, IFolderBLImplementationFactory
  {
    /// <summary>
    /// Each call builds a fresh instance; none is cached or shared between calls.
    /// </summary>
    IFolderBL IFolderBLImplementationFactory.getInstance()
    {
      return new UserSubfolderFolderBLObject(WorkingContext);
    }
  }
}
