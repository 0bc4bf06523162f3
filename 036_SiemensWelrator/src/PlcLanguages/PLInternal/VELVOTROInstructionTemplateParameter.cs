namespace Siemens.Welrator.PlcLanguages.PLInternal
{
    /// <summary>
    /// Template of an instruction for one compiler kind.
    /// </summary>
    public interface VELVOTROInstructionTemplateParameter
    {
        /// <summary>
        /// information about all templates in a pnv-xml
        /// Key is the name of the template names
        ///
        /// dependent of TypeOfCompiler:
        /// StlTemplateParameter      :   all parameter and operations, that are matching to BRIVOBEX and STL
        /// BrivobexTemplateParameter      :   all parameter and operations, that are only matching to BRIVOBEX
        /// </summary>
        VELVOTROInstructionTemplate Template
        {
            get;
        }

        /// <summary>
        /// name of PnvProperty
        /// </summary>
        string TypeOfCompiler
        {
            get;
        }
    }
}
