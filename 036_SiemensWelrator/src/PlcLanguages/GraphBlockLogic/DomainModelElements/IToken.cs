/*
 * A piece of action text, exposed through its Text property.
 */
namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IToken
    {
        string Text { get; }
    }
}
