/*
 * Prepares a network for conversion from IEC FBD to classic FBD. It first runs the
 * AlternativePathes check with the network's language string. If the check returns true, the
 * result is false and the supplied insertion step is skipped; otherwise the step runs. Then each
 * wire whose first or last connection is a reference stores that reference in its client data. A
 * reference in first position also moves its wire onto the reference's element layer.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.FBDIecToFBDClassic
{
    class FBDIecToFBDClassicLanguageConvert : LangConvertBase
    {
        /// <summary>
        /// Required to be non-null; its integer result is not used here.
        /// </summary>
        private Func<int> m_InsertSingleInputANDBetweenRefAndTab;

        public FBDIecToFBDClassicLanguageConvert(IFLDNet net, Func<int> insertSingleInputANDBetweenRefAndTab) : base(net)
        {
            if (insertSingleInputANDBetweenRefAndTab is null)
            {
                throw new ArgumentNullException(nameof(insertSingleInputANDBetweenRefAndTab));
            }

            m_InsertSingleInputANDBetweenRefAndTab = insertSingleInputANDBetweenRefAndTab;
        }

        private int InsertSingleInputANDBetweenRefAndTab()
        {
            return m_InsertSingleInputANDBetweenRefAndTab();
        }

        private bool AlternativePathes()
        {
            AlternativePathes alternativePathes = new AlternativePathes(Net);
            return alternativePathes.RunCheck(LanguageString);
        }

        public bool FBDIecToFBDClassic()
        {
            bool result = true;
            if (AlternativePathes())
            {
                result = false;
            }
            else
            {
                InsertSingleInputANDBetweenRefAndTab();
            }

            // The reference and layer updates run whether or not the check passed.
            foreach (IFLDWire wire in Net.Wires.Values)
            {
                if (wire.Connections.Count > 0)
                {
                    // ClientData must implement IPlusGeneratorWireData or the cast throws. When
                    // the first connection is a reference, the last connection is not checked.
                    if (wire.Connections[0] is IFLDReference) // in references will be moved to outputs
                    {
                        IFLDReference reference = wire.Connections[0].AsReference;
                        ((IPlusGeneratorWireData)wire.ClientData).Reference = reference;
                        if (reference.Wire != null)
                        {
                            reference.Wire.Layer.ElementLayer = reference.Layer.ElementLayer; // hack auf IS-A Ebene 
                        }
                    }
                    else if (wire.Connections[wire.AccessHelper.ConnectionCount - 1] is IFLDReference) // out references stay at tab
                    {
                        IFLDReference reference = wire.Connections[wire.AccessHelper.ConnectionCount - 1].AsReference;
                        ((IPlusGeneratorWireData)wire.ClientData).Reference = reference;
                    }
                }
            }
            return result;
        }
    }
}
