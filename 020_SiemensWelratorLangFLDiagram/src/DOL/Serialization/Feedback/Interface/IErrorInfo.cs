/*
 * One logged error: the element it concerns, the error kind and optional details.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface
{
    internal interface IErrorInfo
    {
        ElementType ElementType { get; }
        ErrorKind ErrorKind { get; }
        IExtendedErrorInfo ExtendedErrorInfo { get; }
    }
}
