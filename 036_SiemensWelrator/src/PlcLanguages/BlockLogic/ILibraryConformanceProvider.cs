namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Collects the library conformance information of a block.
    /// </summary>
    public interface ILibraryConformanceProvider : ILibraryConformanceProviderBase
    {
        /// <summary>
        /// Gets a value indicating whether a global constant is accessed.
        /// </summary>
        bool HasAccessToGlobalConstant { get; }

        /// <summary>
        /// Gets a value indicating whether a global constant is accessed in the interface.
        /// </summary>
        bool HasAccessToGlobalConstantInInterface { get; }

        /// <summary>
        /// Gets a value indicating whether a global constant is accessed indirectly in the body.
        /// </summary>
        bool HasIndirectAccessToGlobalConstantInBody { get; }

        /// <summary>
        /// Marks an access to a global DB.
        /// </summary>
        void SetAccessToGlobalDB();

        /// <summary>
        /// Marks an access to a global tag.
        /// </summary>
        void SetAccessToGlobalTag();

        /// <summary>
        /// Marks that the callees cannot be renumbered.
        /// </summary>
        void SetCalleeRenumberingNotPossible();

        /// <summary>
        /// Marks a register or memory indirect access.
        /// </summary>
        void SetRegisterOrMemoryIndirectAccess();
    }
}
