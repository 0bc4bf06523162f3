/*
 * An alarm category id that can be read, changed and resolved to a name.
 */
namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IGraphAlarmCategory
    {
        ushort CategoryId { get; }
        string GetCategoryName();
        void SetCategoryId(ushort categoryId);
    }
}
