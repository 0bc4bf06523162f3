namespace Siemens.Welrator.Safety.Tia.CompileInterface
{
    /// <summary>
    /// Interface for update number data usage.
    /// </summary>
    internal class CompileInterfaceUpdateNumberData : ICompileInterfaceUpdateNumberData
    {
        public long CompileInterfaceUpdateNumber { get; private set; }

        /// <summary>
        /// Updates the compile interface number
        /// </summary>
        public void UpdateCompileInterfaceNumber()
        {
            // Grows by one per call; the value starts at 0, so it counts updates since
            // construction.
            CompileInterfaceUpdateNumber++;
        }
    }
}
