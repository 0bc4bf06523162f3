/*
 * Declares an operation that initializes the failsafe program of a given F-CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.Migration
{
    internal interface IFailsafeEngineHelper
    {
        void InitializeFProgram(IFCpu cpu);
    }
}
