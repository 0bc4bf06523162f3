namespace Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider
{
    /// <summary>
    /// Block can be opened as editable .
    /// </summary>
    public class OpenEditable : OpenModeBase
    {
        /// <param name="descriptor">
        ///     Describes the reason for the <see cref="OpenEditable"/>.
        ///     Must not be <c>null</c>.
        /// </param>
        public OpenEditable(OpenModeDescriptor descriptor)
            : base(OpenMode.OpenEditable, descriptor)
        { }

        /// <summary>
        /// Supplies an empty descriptor, since the base rejects null.
        /// </summary>
        public OpenEditable()
            : base(OpenMode.OpenEditable, new EmptyOpenModeDescriptor())
        { }
    }
}
