/*
 * Exposes two 32-bit limits: the number of web applications and DB memory.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public interface IMDDServiceWeb
    {
        Int32 MaxWebApplications { get; }
        Int32 MaxDBMemory { get; }
    }
}
