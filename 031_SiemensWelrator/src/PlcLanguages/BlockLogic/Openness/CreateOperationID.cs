namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Operation ids given to <see cref="CreateParameters.OperationID"/> where no STL operation applies.
    /// </summary>
    internal static class CreateOperationID
    {
        /// <summary>No operation (the id a call's parameters are created with).</summary>
        public const int None = 0;
    }
}
