/*
 * Queries the failsafe program by object RID for use and block CRC, and returns program info.
 */
namespace Siemens.Welrator.Safety.Interface
{
    public interface IDirectSplHookOmsAccess
    {
        bool IsUsedInFProgram(uint objectRid);

        uint GetBlockCrc(uint objectRid);

        IFailsafeProgramInfo GetFailsafeProgramInfo();
    }
}
