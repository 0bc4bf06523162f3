/*
 * An alarm subcategory id that can be read, changed and resolved to a name.
 */
namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IGraphAlarmSubcategory
    {
        ushort SubcategoryId { get; }
        string GetSubcategoryName();
        void SetSubcategoryId(ushort subcategoryId);
    }
}
