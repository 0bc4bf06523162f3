/*
 * Public read-only carrier of program info, overall signature and password, alongside a
 * HasValidData flag.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Security;

namespace Siemens.Welrator.Safety.Tia.OnlineService
{
    public interface IAsyncDataDto
    {
        bool HasValidData { get; }
        IFailsafeProgramInfo ProgramInfo { get; }
        uint OverallSignature { get; }
        IPassword Password { get; }
    }
}
