namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    /// <summary>
    /// Which of its modes the new symbol dialog runs in, as its property adapters ask it.
    /// </summary>
    public static class ModeExtensions
    {
        public static bool IsDefine(this Mode mode)
        {
            return mode == Mode.Define;
        }

        public static bool IsRename(this Mode mode)
        {
            return mode == Mode.Rename;
        }
    }
}
