/*
 * Reports whether the network has no flag parts and copies the element layer of each wire's
 * leading reference onto the wire that reference points to. The flag scan stops at the first flag
 * it finds, and the layer copy runs whatever the scan returned.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.Base;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.LADClassicToLADIec
{
   internal class LADClassicToLADIecLanguageConvert : LangConvertBase
   {
      public LADClassicToLADIecLanguageConvert(IFLDNet net) : base(net) { }

      private bool IsFlag(IFLDPart part)
      {
         bool isFlag = false;
         if (part != null && part.GateFacade.FamilyFacade.FamilyType == FamilyType.Flag)
         {
            isFlag = true;
         }
         return isFlag;

      }

      /// <summary>
      /// Returns true when no part is in the flag family, including when the net has no parts, and
      /// false otherwise.
      /// </summary>
      public bool LADClassicToLADIec()
      {
         bool noFlag = true;
         foreach (IFLDPart part in Net.Parts.Values)
         {
            if (IsFlag(part))
            {
               noFlag = false;
               break;
            }
         }

         foreach (IFLDWire wire in Net.Wires.Values)
         {
            if (wire.Connections.Count > 0)
            {
               // Only connection 0 of each wire is checked for a reference.
               if (wire.Connections[0] is IFLDReference)
               {
                  IFLDReference reference = wire.Connections[0] as IFLDReference;
                  if (reference.Wire != null)
                  {
                     reference.Wire.Layer.ElementLayer = reference.Layer.ElementLayer;
                  }
               }
            }
         }
         return noFlag;
      }

   }
}
