/*
 * A sequence element that links a start element to an end element.
 */
namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IJumpToCheck : ISequenceElementToCheck
    {
        ISequenceElementToCheck GetStartElement();

        ISequenceElementToCheck GetEndElement();
    }
}
