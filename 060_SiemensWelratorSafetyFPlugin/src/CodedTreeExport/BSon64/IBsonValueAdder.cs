/*
 * Generic contract for adding one value of type T to a BSON output.
 */
namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.BSon64
{
    internal interface IBsonValueAdder<T>
    {
        void AddValue(T value);
    }
}
