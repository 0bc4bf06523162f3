/*
 * One logged error, as returned by IImportResultEOM.GetLoggedErrors: its kind, the affected
 * element type and any extended details.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.ErrorHandling;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling
{
    interface IErrorInfoEOM
    {
        ErrorKindEOM ErrorKind { get; }
        ElementTypeEOM ElementType { get; }
        IExtendedErrorInfoEOM ExtendedErrorInfo { get; }
    }
}
