/*
 * Describes a data block's type: type and element type names, array and dynamic array flags, and
 * lower and upper bounds typed int? so that either bound can be absent.
 */
namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport
{
    public interface IDataBlockInformation
    {
        int? ArrayLowerBound { get; }

        int? ArrayUpperBound { get; }

        string Type { get; }

        string ElementType { get; }

        bool IsArray { get; }

        bool IsDynamicArray { get; }
    }
}
