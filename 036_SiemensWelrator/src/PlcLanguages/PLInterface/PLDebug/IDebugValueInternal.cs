/*
 * Extends a debug value with Reset and disposal for internal use.
 */
using System;

#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    public interface IDebugValueInternal : IDebugValue, IDisposable
    {
        void Reset();
    }
}
