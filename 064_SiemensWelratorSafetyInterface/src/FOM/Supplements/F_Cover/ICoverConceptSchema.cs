using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using System;
using System.ComponentModel;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover
{
    /// <summary>
    /// The Schema side of the cover concept that contains a block of type '<see cref="Schema_to_Cover_V40"/>'
    /// </summary>
    public interface ICoverConceptSchema : IFSupplementObject, IFObject,
        IEquatable<IFObject>, IRelatedFObjects, INotifyPropertyChanged
    {
        /// <summary>
        /// A Block created by this supplement object.
        /// </summary>
        IFFunctionBlock Block { get; }
    }
}
