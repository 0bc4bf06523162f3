namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Type specializationsdefinition of interface IFPlainBlock
    /// </summary>
    public interface IFPlainSourceBlock : IFPlainBlock<IFCodedSystemBlock>, IFUserBlock, IFSourceBlock
    {
        /// <summary>
        /// Sets the khp source code consistency flag. True if source code exists and is complete
        /// and consistent with the remaining FProgram content, i.e. so that a code translation delivers
        /// a consistent and complete KH-protokoll/Codestream.<br />
        /// Cares for detection of knowProtection state. If the user has used field ProtectionMode.KhpLayoutDescription
        /// to protect his sourcecode against missuse of IECP Layout Description his intention never to see the
        /// coded layout is respected.<br />
        /// A KnowHow Protected block will always allow code generation in storage to be built and also to be checked
        /// as needed for F-Assmebly of user project. But storeConsistency can only become true after the first
        /// pass of code generation happened.</br />
        /// Thus for known KnowHow protected blocks the rule of check on CodeGeneration is replaced by
        /// the rule that storeConsistency will become true after the first chance to write proove of correct code
        /// generation was given.
        /// Property setter is internal.
        /// </summary>
        bool KhpStoreConsistent { get; set; }

        /// <summary>
        /// Is true if user knowhow is taken into account.
        /// </summary>
        bool IsUserKnowProtectedStoredConsistent { get; }

        /// <summary>
        /// Provides the local data byte size value.
        /// </summary>
        uint LocalDataByteSize { get; set; }
    }
}
