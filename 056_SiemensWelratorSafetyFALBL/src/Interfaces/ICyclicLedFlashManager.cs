/*
 * Disposable manager that adds and removes modules for cyclic LED flashing.
 */
using System;

namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface ICyclicLedFlashManager : IDisposable
    {
        void AddModule(IModule module);
        bool RemoveModule(IModule module);
    }
}
