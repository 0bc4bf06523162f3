namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Result codes of the classic online block operations (the deletion compares them with 0).
    /// </summary>
    internal static class OperationResultClassic
    {
        /// <summary>The operation succeeded.</summary>
        public const int NRC_NONE = 0;
    }
}
