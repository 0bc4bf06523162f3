namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using Automation.ObjectFrame;

    using DOLExternal.Ident;
    using DOLInternal.Ident;

    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

    using Tools;
    using Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Interface of block ident factory 'subsystem'
    /// </summary>
    [BoundaryInterface(typeof(BlockIdentFactoryImpl))]
    internal interface IBlockIdentFactory
    {
        /// <summary>
        /// This factory method creates all instances of <see cref="IDataTypeBlock"/>
        /// </summary>
        /// <param name="xrefLocation">xref location of DATA_TYPE use</param>
        /// <param name="dataTypeName">name of the data type</param>
        /// <param name="dataTypeCore">Core object referring the DATA_TYPE</param>
        /// <returns>The created identifier</returns>
        IDataTypeBlock CreateDataTypeBlock(CrossRefLocation? xrefLocation, string dataTypeName, ICoreObject dataTypeCore);

        /// <summary>
        /// Gets the data block ident for a specific type info and type class
        /// </summary>
        /// <param name="blockNumber">Number of Block if this is a data block</param>
        IIdent CreateTypeOperand(CrossRefLocation? xrefLocation, BlockClass blockType, int blockNumber, bool useClassicUploadStrategy = false);
    }
}
