namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// This represenents all artificial parameters created by the coder to resolve dynamic indices that will be propagated to the called context.
    /// The ArrayReferenceContextGroup is not created by the compiler.
    ///
    /// Why using a group: Adding records to blocks is VERY CPU intensive. To minimize this effect all records that are
    /// derived from the array dimensions can be merged into on record.
    /// </summary>
    internal interface IArrayReferenceContextGroup : IGlobalContextGroup
    {
        /// <summary>
        /// Array and index values whose dynamic access the records below describe.
        /// </summary>
        IInterfaceValue ArrayValue { get; }
        IInterfaceValue IndexValue { get; }

        /// <summary>
        /// These six records match one to one the six index properties of
        /// IArrayReferenceGlobalFProgramContext.
        /// </summary>
        IGlobalContextLocalAccessSubRecord ArrayBSignatureRecord { get; }
        IGlobalContextLocalAccessSubRecord ArrayIndexCorrRecord { get; }
        IGlobalContextLocalAccessSubRecord ArrayLengthCodedRecord { get; }
        IGlobalContextLocalAccessSubRecord ArrayLengthPlainRecord { get; }
        IGlobalContextLocalAccessSubRecord DbNumberOfBSignatureArrayRecord { get; }
        IGlobalContextLocalAccessSubRecord DbOffSetOfBSignatureArrayRecord { get; }
    }
}
