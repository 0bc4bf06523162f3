/*
 * Prepares a network for conversion from classic FBD to IEC FBD. It returns false when any part
 * belongs to the Flag family. In every case, each wire whose first connection is a reference is
 * moved onto that reference's element layer.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using System.Linq;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.FBDClassicToFBDIec
{
    class FBDClassicToFBDIecLanguageConvert : LangConvertBase
    {
        public FBDClassicToFBDIecLanguageConvert(IFLDNet net) : base(net)
        {
        }
      
        public bool FBDClassicToFBDIec()
        {
            bool result = true;

            // The Flag check only sets the result; the layer update below still runs.
            if (Net.Parts.Values.Any(p => p.GateFacade.FamilyFacade.FamilyType == FamilyType.Flag))
            {
                result = false;
            }

            foreach (IFLDWire wire in Net.Wires.Values)
            {
                if (wire.AccessHelper.ConnectionCount > 0 && wire.Connections[0] is IFLDReference) // moved to outputs
                {
                    IFLDReference reference = wire.Connections[0].AsReference; 
                    if (reference.Wire != null)
                    {
                        reference.Wire.Layer.ElementLayer = reference.Layer.ElementLayer;
                    }
                }
            }
            return result;
        }
    }
}
