using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Storage
{
    /// <summary>
    /// Interface for classes that handle the storage of protection data to and from the interface and/or variable storage.
    /// </summary>
    internal interface IStorageProtectionData
    {
        /// <summary>
        /// Stores the protection data of a ICodedTree instance back to the interface and/or variable storage.
        /// </summary>
        /// <param name="instructionBlock">The value database of a protected declaration coded tree.</param>
        void Store(IInstructionBlock instructionBlock);

        /// <summary>
        /// Loads the protection data of a ICodedTree instance back from the interface and/or variable storage.
        /// </summary>
        /// <param name="instructionBlock">The value database of a protected declaration coded tree.</param>
        void Load(IInstructionBlock instructionBlock);
    }
}
