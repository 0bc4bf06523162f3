using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The objects a configuration object links to through one relation; adding or removing one links or unlinks it.</summary>
    public interface IConfigLinkCollection : IBaseConfigObjectCollection, IDisposable
    {
    }
}
