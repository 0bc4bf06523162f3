using System;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Defines the coded source system block FB type for F-null (a source block: 054's coded source analyzer adds it
    /// as one).
    /// </summary>
    public interface IFCodedSystemBlock : IFCodedBlock<IFPlainSourceBlock>, IFSystemBlock, IFSourceBlock
    {
        #region
        /// <summary>
        /// Gets or sets the khp compile time of the plain block the coded logic is attached to
        /// </summary>
        DateTime KhpCompileTimeOfPlain { get; set; }
        #endregion
    }
}
