namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    /// Block can be opened as protected.
    /// </summary>
    public class OpenProtected : OpenModeBase
    {
        /// <param name="descriptor">
        ///     Describes the reason for the <see cref="OpenProtected"/>.
        ///     Must not be <c>null</c>.
        /// </param>
        public OpenProtected(OpenModeDescriptor descriptor)
            : base(OpenMode.OpenProtected, descriptor)
        { }

        /// <summary>
        /// Supplies an empty descriptor, since the base rejects null.
        /// </summary>
        public OpenProtected()
            : base(OpenMode.OpenProtected, new EmptyOpenModeDescriptor())
        { }
    }
}
