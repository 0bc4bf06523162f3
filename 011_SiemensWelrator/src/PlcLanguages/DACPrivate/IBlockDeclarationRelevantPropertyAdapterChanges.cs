using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.DACPrivate {
    /// <summary>
    /// To be used by Block Logic only.
    /// Allows actions on certain(!) property changes for artifacts (Block, DB, UDT) which are evaluated
    /// during the creation of FC, FB, GlobalDB or DataType
    /// </summary>
    /// <remarks>
    /// Every Block Type can have its specialized property adapter for its different properties of its CoreObject
    /// If, in the "SetProperty" of this adapter, certain properties are changed, further actions are performed
    /// Actions on the right properties are:
    /// - OnNameSetByPropertyAdapterDuringCoreObjectCreation():
    ///     => If a block is created the name of all CoreObject changed property notifier
    ///         must be checked. When this interface is called an id generator
    ///         must be called.
    /// </remarks>
    public interface IBlockDeclarationRelevantPropertyAdapterChanges {
        /// <summary>
        /// Called when the block name is changed during core object creation (not within the name setter)
        /// using the property adapters "SetProperty" function
        /// </summary>
        void OnNameSetByPropertyAdapterDuringCoreObjectCreation(ICoreObject coreObject);
    }
}
