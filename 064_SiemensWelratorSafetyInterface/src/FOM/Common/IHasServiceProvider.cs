/*
 * Exposes a System.IServiceProvider, visible only inside this assembly.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.FOM.Common
{
    internal interface IHasServiceProvider
    {
        IServiceProvider ServiceProvider { get; }
    }
}
