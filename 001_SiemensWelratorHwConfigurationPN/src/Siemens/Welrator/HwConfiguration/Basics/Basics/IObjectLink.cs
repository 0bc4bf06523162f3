using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A relation of a configuration object that links it to at most one object.</summary>
    public interface IObjectLink : IDisposable
    {
        IConfigObject LinkedObject { get; }
    }
}
