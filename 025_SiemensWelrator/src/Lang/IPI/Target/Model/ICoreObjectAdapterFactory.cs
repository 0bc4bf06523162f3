using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.BL;

namespace Siemens.Welrator.Lang.IPI.Target.Model
{
    /// <summary>
    /// The core object adapter factory, as its users call it.
    /// </summary>
    public interface ICoreObjectAdapterFactory
    {
        ICoreObjectAdapter Create(ICoreObject coreObject);
    }
}
