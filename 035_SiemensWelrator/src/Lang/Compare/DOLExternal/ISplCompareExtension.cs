using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Compare.DOLExternal
{
    /// <summary>
    /// Spl specific compare extension interface to support back-end specific data comparison. It works typed.
    /// </summary>
    [PublicUse]
    public interface ISplCompareExtension<T> : ISplCompareExtensionIdentifier where T : ISplCompareEntity
    {
        /// <summary>
        /// Compares the specified entities.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        void Compare(ISplCompareResult result, T left, T right);

        /// <summary>
        /// Gets the value of the property, which could be the comparison result as bool value or a specific extension value.
        /// </summary>
        /// <param name="compareEntity">The compare entity.</param>
        /// <param name="extensionId">The extension identifier.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>true, if a detailed extension value was found!</returns>
        bool TryGetDetailedValue(T compareEntity, string extensionId, out object propertyValue);
    }

    /// <summary>
    /// Spl specific Compare result interface for aggregating comparison results of single compare operations.
    /// </summary>
    [PublicUse]
    public interface ISplCompareResult
    {
        /// <summary>
        /// Gets the details texts.
        /// </summary>
        /// <value>The details texts.</value>
        IDetailsTexts DetailsTexts { get; }

        /// <summary>
        /// Gets the results.
        /// </summary>
        /// <value>The results.</value>
        IPropertyComparisonResults Results { get; }

        /// <summary>
        /// Gets the compare scenario.
        /// </summary>
        /// <value>The Scenario.</value>
        CompareScenarios Scenario { get; }
    }
}
