namespace Siemens.Welrator.Safety.Editors.KopFup.EditorSupport
{
   /// <summary>
   /// The order of the buttons the safety program adds to the language editor's toolbox
   /// (IEditorOpenCmdInfo.GetButtonPosition: the button number, starting with 0). The safety
   /// administration editor's button is the only one.
   /// </summary>
   internal enum ToolboxButtonOrder
   {
      Editor = 0,
   }
}
