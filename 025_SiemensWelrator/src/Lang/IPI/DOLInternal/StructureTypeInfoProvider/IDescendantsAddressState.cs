namespace Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider
{
    /// <summary>
    /// Tells whether the addresses of the descendants of a structure root are valid.
    /// </summary>
    public interface IDescendantsAddressState
    {
        bool SupportsGenericAddressing { get; }

        bool HasValidGenericAdresses { get; }
    }
}
