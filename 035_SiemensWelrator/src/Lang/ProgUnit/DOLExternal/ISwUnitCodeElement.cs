using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>
    /// Represents an SW unit code element.
    /// </summary>
    [PublicUse]
    public interface ISwUnitCodeElement : IUnitCodeElement, ISwUnitChangeable, ISwUnitBase
    {
        /// <summary>
        /// ISwUnit containing this ISwUnitCodeElement.
        /// Can be NULL when a element is alone in the Siemens.Simatic.Lang.DataModel.Language.Client.Code namespace.
        /// </summary>
        ISwUnit Unit { get; set; }

        /// <summary>
        /// Name of the code unit element.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Control marks the attribute with information about the quality of the client of the code unit element.
        /// </summary>
        UnitElementAccess AccessQualifier { get; set; }
    }
}
