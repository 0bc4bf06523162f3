/*
 * Initializes a code block editor in a fixed order: base setup (open mode visualizer and banners),
 * then identifier adaptation, then notifying the logic and the control that initialization is
 * finished and setting the start focus.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  public sealed class CodeBlockEditorInitializer : CodeBlockEditorInitializerBase
  {
    public CodeBlockEditorInitializer(IIdentAdaptionService identAdaptionService)
      : base(identAdaptionService)
    {
    }

    protected override void Initialize(IEditor editor, NameObjectCollection arguments)
    {
      base.Initialize(editor, arguments);

      AdaptIdents(editor, arguments);

      NotifyInitializationFinished(editor);
    }
  }
}
