using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Messages;
using Siemens.Welrator.Lang.Toolbox.IxsaLor;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.Toolbox.IxsaLor
{
    /// <summary>
    /// The spl type compatibility wrapper factory, as its users call it.
    /// </summary>
    public interface ISplTypeCompatibilityWrapperFactory
    {
        ISplSwType CreateType(TypeClass type, uint number, string name);
    }
}
