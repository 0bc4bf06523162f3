using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    /// <summary>
    /// Factory service for calculation of Offsets.  
    /// </summary>
    internal interface IOffsetCalculatorFactory
    {
        /// <summary>
        /// Creates the appropriate instance of the <see cref="INewOffsetCalculation"/> interface based on the current device configuration (full mode or migration mode),
        /// and the <paramref name="rootPart"/> type. Stores datas into the <paramref name="rootPart"/>
        /// </summary>
        /// <param name="rootPart">It is either a DeclarationData or an external Type of the IDeclaration.</param>
        /// <returns>The calculator created.</returns>
        INewOffsetCalculation Create(IXmlPartRoot rootPart, bool calculateRoot = false);

        /// <summary>
        /// Creates a new Offset calculator. Stores datas into the <paramref name="part"/>
        /// </summary>
        INewOffsetCalculation Create(XmlStructurePart part, bool calcAlways = false);

        /// <summary>
        /// Creates a calculator to calculate only Extension Memory offsets.
        /// </summary>
        /// <param name="decl">The declaration which Extension memory offsets should be calculated</param>
        /// <returns>The calculator to calculate Extension Memory offsets only.</returns>
        /// <remarks>Cannot return INewOffsetCalculation because IExtensionMemoryOffsetCalculator has an additional method.</remarks>
        IExtensionMemoryOffsetCalculator CreateExtensionMemoryCalculator(IDeclaration decl);
        /// <summary>
        /// Calculates offsets for the whole declaration, and the result is optional.
        /// </summary>
        void CalculateOffsets(IDeclaration decl, CompileResult result = null);

        /// <summary>
        /// With recalculateAll left false, only what needs recalculation is calculated.
        /// </summary>
        void Calculate(IXmlPartRoot root, bool recalculateAll = false);
        void Calculate(ILine line);
        /// <summary>
        /// Runs a calculator that was obtained from Create.
        /// </summary>
        void Calculate(INewOffsetCalculation calculator);

        /// <summary>
        /// Also resets the offset timestamp unless told otherwise, which forces a later
        /// recalculation. With resetModeOnly only the root's offsets mode is cleared.
        /// </summary>
        void ResetBaseOffsets(IDeclaration decl, bool resetOffsetTimestamp = true, bool resetModeOnly = false);
    }
}
