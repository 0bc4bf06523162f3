using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.ComponentModel;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover
{
    /// <summary>
    /// The instance side of cover concept that contains a block of type '<see cref="F_COVER_V40"/>'.
    /// </summary>
    public interface ICoverConceptInstance : IFSupplementObject, IFObject,
        IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged
    {
        /// <summary>
        /// A Block created by this supplement object.
        /// </summary>
        IFInstanceDataBlock Block { get; }
    }
}
