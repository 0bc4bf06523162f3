/*
 * Rebuilds a network for a compile unit from serialized XML and turns it into a tree prepared for
 * plus compilation. CreateNetForCompileUnit builds a Net with the default language and fills it
 * from the XML. CreateTreeFromNet calculates the net and converts it to STL when it is in another
 * language. It then recalculates and either completes the net's existing tree or builds a new one.
 * CreateTreeFromNet returns null whenever a calculation, the conversion or the tree build fails,
 * so callers must check for null.
 */
namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.CompileUnit
{
    using System;
    using System.Xml;

    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert;
    using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
    using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class CompileUnitNetProvider : ICompileUnitNetProvider
    {
        public IFLDNet CreateNetForCompileUnit(ICompileUnit compileUnit, XmlDocument xmlDocument)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            if (xmlDocument == null)
            {
                throw new ArgumentNullException(nameof(xmlDocument));
            }

            // The last two constructor arguments are null; ReadXml then loads the serialized
            // content into the new net.
            IFLDNet sourceNet = new Net(compileUnit, ProgrammingLanguage.DEFAULT, null, null);
            sourceNet.Serialization.ReadXml(xmlDocument);

            return sourceNet;
        }

        public IFLDTree CreateTreeFromNet(IFLDNet net, ICompileUnit compileUnit, XmlDocument xmlDocument)
        {
            if (net == null)
            {
                throw new ArgumentNullException(nameof(net));
            }

            if (compileUnit == null)
            {
                throw new ArgumentNullException(nameof(compileUnit));
            }

            if (xmlDocument == null)
            {
                throw new ArgumentNullException(nameof(xmlDocument));
            }

            bool success = true;
            bool success2 = true;
            // Calc runs on a net whose variables have been cleared, and a false result ends the
            // method with null before any conversion is tried.
            net.ClearVariables();
            if (Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.NetPlusCompileExtension.Calc(net) == default(bool))
            {
                return null;
            }

            // The language before conversion is recorded, so the net keeps what it was written in
            // even after it is turned into STL.
            net.OriginalPlusCompileLanguage = net.Language;
            if (net.Language != ProgrammingLanguage.STL)
            {
                // If conversion fails, the net is rebuilt from the same XML and recalculated, but
                // success2 stays false, so the method still returns null. The reassignment
                // replaces only the local reference, not the caller's net.
                success2 = NetLangConvertExtension.Convert(net, ProgrammingLanguage.STL, true);
                if (!success2)
                {
                    net = this.CreateNetForCompileUnit(compileUnit, xmlDocument);
                    net.OriginalPlusCompileLanguage = net.Language;
                    net.ClearVariables();
                }

                if (Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.NetPlusCompileExtension.Calc(net) == default(bool))
                {
                    success = false;
                }
            }

            // Both flags must hold. An existing tree is widened to a full tree when it supports
            // that and is marked as a plus target. Otherwise a new tree is created and asked to
            // build the plus compile tree.
            if (success && success2)
            {
                if (net.Tree != null)
                {
                    if (net.Tree is IFLDFldToTree)
                    {
                        ((IFLDFldToTree)net.Tree).ConvertCheckTreeToFullTree();
                    }

                    net.Tree.PlusTarget = true;
                    success = true;
                }
                else
                {
                    net.AccessHelper.GetNewFldToTree();
                    // The cast relies on GetNewFldToTree having left an IFLDFldToTree in net.Tree;
                    // a null or another type throws here instead of returning null.
                    if (((IFLDFldToTree)net.Tree).ToPlusCompileTree())
                    {
                        success = true;
                    }
                    else
                    {
                        success = false;
                    }
                }
            }
            else
            {
                success = false;
            }

            if (!success)
            {
                return null;
            }

            return net.Tree;
        }
    }
}
