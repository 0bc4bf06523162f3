namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Factories
{
    using Interface.Trees.Coded;
    using ICodedIdentification = global::Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedIdentification;

    /// <summary>
    /// This factory create a system info db structure based on the current operation mode of compiler
    /// </summary>
    internal interface ICodedIdentificationBlFactory
    {
        /// <summary>
        /// Creates the empty coded identification.
        /// </summary>
        /// <returns>The system info db structure filled with crc values of plain blocks, it must not contains empty values</returns>
        ICodedIdentification CreateEmptyCodedIdentification();
    }
}
