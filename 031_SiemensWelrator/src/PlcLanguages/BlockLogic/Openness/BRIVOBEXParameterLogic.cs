/*
 * Exports parameter nodes as a structured "Parameter" element when ParameterOpns.CanExport allows
 * it for the given flags. Its Import entry point reads nothing and throws for BRIVOBEX.
 */
using System;
using System.Xml;

using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Parameter strategy: export is skipped when CanExport rejects the flags; BRIVOBEX import is
    /// refused here.
    /// </summary>
    internal class BRIVOBEXParameterLogic : ICalculateInterface
    {
        #region ICalculateInterface Members

        public void Export(IOpnsClass opns, XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            // When CanExport returns false nothing is written at all, not even an empty element.
            // The cast requires a ParameterOpns.
            if (((ParameterOpns)opns).CanExport(flags))
                StructuredOpnsClass.Export("Parameter", null, xmlWriter, flags, (ParameterOpns)opns);
        }
        #endregion

        public void Import(IOpnsClass opns,
                            XmlReader xmlReader,
                            ProgrammingLanguage language,
                            string parentUId,
                            object extraParams
                            )
        {
            if ((object)xmlReader == (object)opns) throw new ArgumentNullException("opns");
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");

            // For other languages the method returns without reading from xmlReader.
            if (language == ProgrammingLanguage.BRIVOBEX)
            {
                throw new BlockLogicException("Import method does not supported in BRIVOBEX language!");
            }
        }
    }
}
