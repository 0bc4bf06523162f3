namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    /// Block must not be opened.
    /// </summary>
    public class DoNotOpen : OpenModeBase
    {
        /// <param name="descriptor">
        ///     Describes the reason for the <see cref="DoNotOpen"/>.
        /// </param>
        public DoNotOpen(OpenModeDescriptor descriptor = null)
            : base(OpenMode.DoNotOpen, descriptor)
        { }

        /// <summary>
        /// Overloads with the optional-parameter constructor; a call with no arguments binds to
        /// this one, which uses an empty descriptor.
        /// </summary>
        public DoNotOpen()
            : base(OpenMode.DoNotOpen, new EmptyOpenModeDescriptor())
        { }
    }
}
