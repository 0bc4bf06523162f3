/*
 * Builds the editor open mode provider for a core object. An object that is not an IEC PL object,
 * or that has no IOpenModeProvider language service, gets a NullEditorOpenModeProvider that always
 * reports editable. Otherwise the language service is wrapped together with the object's
 * IAccessCheck service, which may be null, through the virtual CreateOpenModeProvider.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Security.AccessControl;
using Siemens.Welrator.Lang.Umac.UI.UmacInfrastructure;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.OpenModeProvider
{
  public class EditorOpenModeProviderFactory : IEditorOpenModeProviderFactory
  {
    IEditorOpenModeProvider IEditorOpenModeProviderFactory.CreateOpenModeProvider(
      Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.EditorMode editorMode,
      ICoreObject coreObject,
      IEditorAccessControl accessControl)
    {
      // Only a null core object throws; an object of any other kind falls back to the null
      // provider below.
      if (coreObject == null)
        throw new ArgumentNullException(nameof (coreObject));
      IIECPLObject iecplObject = IecplUtilities.GetIECPLObject(coreObject);
      if (iecplObject == null)
        return (IEditorOpenModeProvider) new NullEditorOpenModeProvider();
      IOpenModeProvider languageService = InternalUtilities.GetLanguageService<IOpenModeProvider>(iecplObject);
      if (languageService == null)
        return (IEditorOpenModeProvider) new NullEditorOpenModeProvider();
      // May be null, in which case the function-right check in EditorOpenModeProvider is skipped.
      IAccessCheck accessCheck = InternalUtilities.GetLanguageService<IAccessCheck>(iecplObject);
      return this.CreateOpenModeProvider(editorMode, coreObject, languageService, accessCheck, accessControl);
    }

    /// <summary>
    /// Virtual so a derived factory can return another provider for the same inputs.
    /// </summary>
    protected virtual IEditorOpenModeProvider CreateOpenModeProvider(
      Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.EditorMode editorMode,
      ICoreObject coreObject,
      IOpenModeProvider openModeProvider,
      IAccessCheck accessCheck,
      IEditorAccessControl accessControl)
    {
      return (IEditorOpenModeProvider) new EditorOpenModeProvider(coreObject, openModeProvider, accessCheck, editorMode, accessControl);
    }
  }
}
