using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A list of configuration objects.</summary>
    public interface IBaseConfigObjectCollection : IList<IConfigObject>
    {
    }
}
