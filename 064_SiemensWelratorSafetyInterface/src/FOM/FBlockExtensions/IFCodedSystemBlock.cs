using System;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Defines the coded source system block FB type for F-null.
    /// </summary>
    public interface IFCodedSystemBlock : IFCodedBlock<IFPlainSourceBlock>, IFSystemBlock
    {
        #region
        /// <summary>
        /// Gets or sets the khp compile time of the plain block the coded logic is attached to
        /// </summary>
        DateTime KhpCompileTimeOfPlain { get; set; }
        #endregion
    }
}
