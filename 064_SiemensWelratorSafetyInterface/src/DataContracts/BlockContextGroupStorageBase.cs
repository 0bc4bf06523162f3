namespace Siemens.Welrator.Safety.Interface.DataContracts
{
    using System.Runtime.Serialization;



    /// <summary>
    /// Base of block context groups. Only the block-with-globals variant is registered for
    /// deserialization.
    /// </summary>
    [DataContract(Namespace = "http://www.siemens.com/Automation/2016/08/Step7-Safety/PlainCodedData", Name = "BlockContextGroup")]
    [KnownType(typeof(BlockWithGlobalsContextGroupStorage))]
    public abstract class BlockContextGroupStorageBase
    {

        /// <summary>
        /// Visitor entry point implemented by each concrete group.
        /// </summary>
        public abstract TOut Accept<TIn, TOut>(IBlockContextGroupDispatcher<TIn, TOut> dispatcher, TIn data);
    }



    // Caution: Place all manual code changes in partial classes. Changes to this file may be lost when the code is regenerated.
}
