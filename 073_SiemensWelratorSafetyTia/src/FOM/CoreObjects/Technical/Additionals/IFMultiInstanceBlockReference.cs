using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    /// <summary>
    /// A block reference through a multi-instance.
    /// </summary>
    public interface IFMultiInstanceBlockReference : IFBlockReference
    {
    }
}
