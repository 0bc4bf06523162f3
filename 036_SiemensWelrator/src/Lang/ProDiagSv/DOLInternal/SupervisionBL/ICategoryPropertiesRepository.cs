namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.SupervisionBL
{
    using System.Collections.Generic;

    /// <summary>
    /// The supervision categories set up for a supervision FB, by category number.
    /// </summary>
    public interface ICategoryPropertiesRepository
    {
        /// <summary>The numbers of the categories that are set up.</summary>
        IEnumerable<int> GetExistingCategories();

        /// <summary>The settings of the category with number <paramref name="categoryNumber"/>.</summary>
        ICategoryProperties GetCategoryProperties(int categoryNumber);
    }
}
