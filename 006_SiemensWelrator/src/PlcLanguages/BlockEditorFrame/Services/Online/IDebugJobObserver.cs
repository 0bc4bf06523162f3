/*
 * Receives notifications about a debug job install: when it starts, when it times out after
 * InstallTimeOut, and when it finishes with a success flag.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    internal interface IDebugJobObserver : IDisposable
    {
        TimeSpan InstallTimeOut { get; }
        void InstallStarted();
        void InstallTimedOut();
        void InstallFinished(bool success);
    }
}
