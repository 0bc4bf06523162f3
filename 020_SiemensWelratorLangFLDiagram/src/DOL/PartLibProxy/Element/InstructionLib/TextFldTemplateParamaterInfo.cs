using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.InstructionLib
{
    /// <summary>
    /// Defines the template parameter info that is need to set TextTypeName to ident by TextFldPartConnectionDetailsProcessor
    /// </summary>
    internal class TextFldTemplateParamaterInfo : ITextFldTemplateParameterInfo
    {   
        /// <summary>
        /// Gets the name of the template parameter.
        /// </summary>
        public string TemplateName { get; }
        
        /// <summary>
        /// Gets the value assigned to the template parameter.
        /// </summary>
        public string TemplateValue { get; }

        /// <summary>
        /// Initializes a new instance of the TextFldTemplateParamaterInfo class.
        /// </summary>
        /// <param name="templateName">The name of the template parameter.</param>
        /// <param name="templateValue">The value to assign to the template parameter.</param>
        public TextFldTemplateParamaterInfo(string templateName, string templateValue)
        {
    	// Both values are stored as given, with no check; the value may be the "???" marker when
    	// no single type could be chosen.
    	TemplateName = templateName;
TemplateValue = templateValue;
        }
    }
}
