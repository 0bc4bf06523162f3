using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Meta
{
    /// <summary>The type of a configuration object.</summary>
    public interface IConfigObjectTypeInfo
    {
        string Name { get; }

        Version Version { get; }
    }
}
