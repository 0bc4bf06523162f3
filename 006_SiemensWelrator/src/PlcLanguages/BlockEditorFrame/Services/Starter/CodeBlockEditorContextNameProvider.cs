/*
 * Builds localized editor captions from GeneralResources. The normal context name formats the
 * object's name and its target's name into the HeadingUndoRedoEditorDescription text. The compare
 * caption uses a fixed text and ignores both objects.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{

  public sealed class CodeBlockEditorContextNameProvider : IEditorContextNameProvider
  {
    public MultiLanguageString CreateEditorContextName(ICoreObject coreObject)
    {
      return new MultiLanguageString("HeadingUndoRedoEditorDescription", typeof(GeneralResources), coreObject.GetName(), coreObject.GetTarget().GetName());
    }

    public MultiLanguageString CreateCompareEditorContextName(ICoreObject sourceCoreObject, ICoreObject targetCoreObject)
    {
      return new MultiLanguageString("HeadingBlockCompareEditorCaption", typeof(GeneralResources));
    }
  }
}
