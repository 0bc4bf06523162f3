using Siemens.Automation.Basics;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{

    /// <summary>
    /// Describes the main properties of a PLC block
    /// </summary>
    public interface IBlockDescription : IObjectDescription, IEquatable<IObjectDescription>, IEquatable<IBlockDescription>, ICloneable
    {
        /// <summary>
        /// The (sub) type of the PLC block
        /// </summary>
        BlockClass Type { get; }

        /// <summary>
        /// The block number
        /// </summary>
        uint Number { get; }
    }
}
