using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Online.FOM.Supplements
{
    /// <summary>
    /// This interface represents a supplement object which gives access to the online failsafe info core object.
    /// </summary>
    internal interface IFailsafeInfoAccessor : IFSupplementObject
    {
        /// <summary>
        /// Gets the parent object.
        /// </summary>
        IFObject ParentObject { get; }
    }
}
