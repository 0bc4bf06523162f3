using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.VariableType;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// This value is going to be accessed within the context of a block. You can not simply assign a equal signature or offset to another evtalinble because of
    /// incompleteness. This is also done by the coder.
    /// </summary>
    internal interface IEvtalinbleValue : IInterfaceValue, IHasInstance
    {
        IBlockEvtalinble BlockEvtalinble { get; }
        /// <summary>
        /// True when the value belongs to the given block evtalinble and not to a parent or global
        /// context.
        /// </summary>
        bool IsLocalOf(IBlockEvtalinble blockEvtalinble);
    }

    internal interface IBlockInformation
    {
        ICallContext CallContext { get; }
        /// <summary>
        /// Represents all Globals the System(TIAV13SP/CB) has associated with this callable.
        /// </summary>
        bool IsSystemGlobalUnderMyContext(IEvtalinbleValue value);
        IEnumerable<IEvtalinbleValue> SystemGlobalsUnderMyContext { get; }
        /// <summary>
        /// Adds one global; the Deep variant below adds many at once.
        /// </summary>
        void AddSystemGlobalUnderMyContext(IEvtalinbleValue evtalinbleValue);
        void AddSystemGlobalUnderMyContextDeep(IEnumerable<IEvtalinbleValue> evtalinbleValues); 
    }
}
