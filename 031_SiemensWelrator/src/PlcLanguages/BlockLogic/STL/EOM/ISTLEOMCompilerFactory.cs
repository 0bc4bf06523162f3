using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
    /// <summary>
    /// Entry point for STL conversion. Export fills a statement list from a compile unit. Import
    /// fills a list and writes it through the generator made for the target unit. UIds can be
    /// checked for duplicates first.
    /// </summary>
    interface ISTLEOMCompilerFactory
    {
        /// <summary>
        /// List for import, filled through AppendNewStatement.
        /// </summary>
        IStatementDataListEOM CreateStatementDataList();

        ISTLStatementGeneratorEOM CreateStatementGenerator(ICompileUnitInternal compileUnit);
        /// <summary>
        /// This function should be used if the statements should
        /// be exported from the the current CompileUnit and stored
        /// in a StatementDataList for later exporting.
        /// </summary>
        /// <param name="compileUnit">Identifier for the current CompileUnit.</param>
        /// <param name="identDataFacotry">Instance of an IdentDataFactoryEOM which should be used while exporting.</param>
        /// <returns>Returns an instance of IStatementDataListEOM.</returns>
        IStatementDataListEOM GetStatementDataListForExport(ICompileUnitInternal compileUnit, IFactoryForIdentDataEOM identDataFacotry);

        /// <summary>
        /// This function creates the IUIdProviderResultEOM which indicates, whether
        /// the given UIds are unique.
        /// </summary>
        /// <param name="uids">IEnumerable with UIDs to check wether they are unique.</param>
        /// <returns>Returns an instance of IUIdProviderResultEOM.</returns>
        IUIdProviderResultEOM CreateUIdProvider(IEnumerable<int> uids);
    }
}
