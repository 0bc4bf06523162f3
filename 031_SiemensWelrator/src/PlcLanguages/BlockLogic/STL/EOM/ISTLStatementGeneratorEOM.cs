/*
 * Writes a statement data list into a compile unit and returns an import result holding any
 * errors.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
    interface ISTLStatementGeneratorEOM
    {
        IImportResultEOM WriteXmlToCompileUnit(IStatementDataListEOM statementDataList);
    }
}
