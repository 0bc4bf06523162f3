namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    /// Block can be opened as read only.
    /// </summary>
    public class OpenReadOnly : OpenModeBase
    {
        /// <param name="descriptor">
        ///     Describes the reason for the <see cref="OpenReadOnly"/>.
        ///     Must not be <c>null</c>.
        /// </param>
        public OpenReadOnly(OpenModeDescriptor descriptor)
            : base(OpenMode.OpenReadOnly, descriptor)
        { }

        /// <summary>
        /// Supplies an empty descriptor, since the base rejects null.
        /// </summary>
        public OpenReadOnly()
            : base(OpenMode.OpenReadOnly, new EmptyOpenModeDescriptor())
        { }
    }
}
