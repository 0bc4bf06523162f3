using CommonServices = Siemens.Automation.CommonServices;
using PB = Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Model = Siemens.Welrator.Lang.Model;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common
{
    internal interface IMemberExtensionWrapper
    {
        /// <summary>
        /// Determines whether the specified line is an overlay.
        /// </summary>
        /// <param name="line">The line to check.</param>
        /// <returns><c>true</c> if the specified line is an overlay; otherwise, <c>false</c>.</returns>
        bool IsOverlay(ILine line);

        /// <summary>
        /// Determines whether the specified type data is elementary.
        /// </summary>
        /// <param name="typeData">The type data to check.</param>
        /// <returns><c>true</c> if the specified type data is elementary; otherwise, <c>false</c>.</returns>
        bool IsElementary(PB.ITypeData typeData);

        /// <summary>
        /// Tries to parse the specified section as an Idents section.
        /// </summary>
        /// <param name="section">The section to parse.</param>
        /// <returns>The parsed section.</returns>
        Model::Idents.Section TryParseSection(string section);

        /// <summary>
        /// Maps the specified Idents section to its corresponding value.
        /// </summary>
        /// <param name="section">The Idents section to map.</param>
        /// <returns>The mapped section value.</returns>
        uint MapSectionID(Model::Idents.Section section);
    }
}
