/*
 * Supplies text FLD network importers. Clone makes a new instance and attaches it to the given
 * working context. GetTextFldNetworkImporter builds a fresh TextFldNetworkImporter on each call
 * for the given object and language.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLD.Text.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IIECPLObject = Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Dlc
{
    internal class TextFldNetworkSupportDlc : DlcBase, ITextFldNetworkSupportDlc
    {
        /// <summary>
        /// A null context throws ArgumentNullException before any instance is created.
        /// </summary>
        protected override IDlc Clone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            TextFldNetworkSupportDlc objDlc = new TextFldNetworkSupportDlc();
            ((IDlc)objDlc).Attach(workingContext);
            return objDlc;
        }

        public ITextFldNetworkImporter GetTextFldNetworkImporter(IIECPLObject iecplObject, string language)
        {
            return new TextFldNetworkImporter(iecplObject, language);
        }
    }
}
