/*
 * Name paired with an integer value; IFLGBoxInternal.GetCardinalities yields these.
 */
namespace Siemens.Welrator.PlcLanguages.FLGraphicEditor
{
    public interface IFLGCardinality
    {
        string Name { get; }
        int Value { get; }
    }
}
