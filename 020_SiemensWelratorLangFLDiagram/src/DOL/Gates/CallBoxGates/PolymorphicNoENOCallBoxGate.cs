using System;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.Internal.FLIODomain;
using PinDirection = Siemens.Welrator.Lang.FLDiagram.PinDirection;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CallBoxGates
{
   /// <summary>
   /// Gate for polymorphic call boxes that have no ENO output
   /// </summary>
   class PolymorphicNoENOCallBoxGate : PolymorphicCallBoxGate, IFLDPolymorphicNoENOCallBoxGate
   {
      /// <summary>
      /// Ctor
      /// </summary>
      /// <param name="family">Family to which this gate belongs</param>
      /// <param name="type">Gate type (Variable/Assignment/NetworkInterface)</param>
      /// <param name="equivInstructionGate">The equivalent Instruction-Gate (used for example by the FLAD graphical editor).
      /// If null then this CB doesn't really exist in the IL.
      /// Only IGs that represent "Stat.IList" supply an equivalent InstructionGate</param>
      public PolymorphicNoENOCallBoxGate(IFLDFamily family, GateTypeInternal type, IFLDGate equivInstructionGate)
         : base(family, type, equivInstructionGate)
      {}

      /// <summary>
      /// Returns the logical pin of a Box that is of type Out and of Type Void
      /// by using the generic interface. If no such exists it returns null.
      /// </summary>
      /// <param name="partAttributes">The Attributes of the current part</param>
      /// <returns>The logical pin of a Box that is of type Out and of type Void. If no such pin exists it returns null.</returns>
      private static IFLDPinInstance GetLineOutPinFromGenericInterface(IFLDPartAttributes partAttributes)
      {
         Pin linePin = null;
         if (partAttributes.GenericInterface != null)
         {
            // Each cardinality value must parse as a whole number; any other text makes
            // Int32.Parse throw instead of returning null.
            string[] resultOfTypeDeduction = partAttributes.CardinalityTemplateDict.Values.ToArray();
            int[] resultOfTypeDeductionAsNumber = new int[resultOfTypeDeduction.Length];
            int i = 0;
            foreach (string x in resultOfTypeDeduction)
            {
               resultOfTypeDeductionAsNumber[i++] = Int32.Parse(x);
            }
            // Keys and parsed values come from the same dictionary, so template names and their
            // numbers are passed in matching order.
            var lPInfos = partAttributes.GenericInterface.GetLibraryParameterInfosAfterExpand(
             partAttributes.GetTypeNamesList().ToArray(),
             partAttributes.GetTypesList().ToArray(),
             partAttributes.CardinalityTemplateDict.Keys.ToArray(),
             resultOfTypeDeductionAsNumber);

            if (lPInfos != null)
            {
               i = 0;
               foreach (var lPInfo in lPInfos)
               {
                  // Only the first Out parameter of type Void is used; the break skips any later
                  // ones.
                  if (lPInfo.Section == BlockInterface.DOLExternal.Section.Out && lPInfo.Type.TypeClass == Lang.Types.DOLExternal.TypeSystem.TypeClass.Void)
                  {
                     linePin = new Pin(new NumberedPinID(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.Q, i), true);
                     linePin.Card = Cardinality.ZeroOrOne;
                     linePin.Dir = PinDirection.Out;
                     linePin.Type = Lang.Types.DOLExternal.TypeSystem.TypeClass.Void;
                     break;
                  }
                  i++;
               }
            }
         }
         // Still null when there is no generic interface, the expansion returns null, or no Out
         // Void parameter exists.
         return linePin;
      }

      /// <summary>
      /// Returns the pin where the the normal outgoing line will take its source (logical)
      /// from. That is, the pin with usage line, the one that isn't eno.
      /// Is called by GetLineOutPin().
      /// </summary>
      /// <param name="targetType">The target architecture we are compiling to.</param>
      /// <param name="partAttributes">Attributes of the part (call box) to obtain the pin from.</param>
      /// <returns>The pin if found (either q or <b>null</b> if none found).</returns>
      /// <exception cref="System.NotImplementedException"/>
      protected override IFLDPinInstance GetLineOutParameterPin(TargetType targetType, IFLDPartAttributes partAttributes)
      {
         // Pin ids are only present when the box sits inside an LREF, so this lookup runs only in
         // that case.
         if(OuterGate.PinIds!=null)
         {
            //when boxgate is within LREF
            IFLDPartConnectionInternalUId id = OuterGate.GetLREFCallPinID("eno");
            // An eno pin on the LREF skips this block and falls through to the rules below.
            if (id == null)
            {
               if (EquivInstructionGate == null)
               {
                  id = partAttributes.GetOutPinID(targetType, this);
               }
               else
               {
                  // A null pin from the equivalent gate falls back to pin Q.
                  id = EquivInstructionGate.GetLineOutPin(targetType, partAttributes)?.UId ?? NetElement.PinID.Get(PlcLanguages.BlockLogic.FLDiagram.PinNames.Q);
                  // Numbered ids are kept as they are; named ids are mapped by name onto the LREF
                  // call pins.
                  if (!(id is NumberedPinID))
                  {
                     id = OuterGate.GetLREFCallPinID(id.ToString());
                  }
                  // Covers both a failed name lookup and a mapped id that came back null.
                  if (id == null)
                  {
                     id = OuterGate.GetLREFCallPinID("q");
                  }
               }
               return new Pin(id, false)
               {
                  Card = Cardinality.ZeroOrOne,
                  Dir = PinDirection.Output,
                  Type = Lang.Types.DOLExternal.TypeSystem.TypeClass.Void
               };
            }
         }

         // The equivalent gate wins over the ENO attribute, so an existing ENO value is ignored
         // when that gate is set.
         if (EquivInstructionGate != null)
         {
            return EquivInstructionGate.GetLineOutPin(targetType, partAttributes);
         }
         else if (partAttributes.ENO.HasValue)
         {
            // True gives the eno pin; false gives the first Out Void parameter, which may be null.
            return (partAttributes.ENO.Value)
                   ? GetLineEnoPin()
                   : GetLineOutPinFromGenericInterface(partAttributes);
         }
         // Thrown when there is neither an equivalent gate nor an ENO value.
         throw new System.NotImplementedException("can't determine line out pin");
      }

      /// <summary>
      /// Returns the connection of the first input pin
      /// </summary>
      /// <param name="targetType">The target architecture we are compiling to.</param>
      /// <param name="part">The part to which belongs the Gate</param>
      /// <returns>The connection of the first input pin.
      ///          <b> null </b> If has no input connections.
      /// </returns>
      public override IFLDPartConnection GetFirstInputConnection(TargetType targetType, IFLDPart part)
      {
         // Returning here avoids indexing an empty connection list.
         if (part.AccessHelper.ConnectionsCount == 0)
         return null; // no input-connection

         return part.Connections.Values[0];
      }

      /// <summary>
      /// Returns the number of input sons of a node
      /// by size and partAttributes
      /// </summary>
      /// <param name="size">Size for instructions with dynamic sized inputs; otherwise, <b>int.MinValue</b></param>
      /// <param name="partAttributes">Attributes of the part of the gate</param>
      /// <returns>Number of logical input sons</returns>
      /// <exception cref="ArgumentOutOfRangeException"/>
      public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
      {
         // int.MinValue marks an instruction with fixed-size inputs, which this gate rejects;
         // every other value, zero or negative included, is returned unchanged.
         if (size == int.MinValue)
            throw new ArgumentOutOfRangeException("size");

         return size;
      }

      /// <summary>
      /// Returns the requested SanityCheck of the node specified by the factory.
      /// </summary>
      /// <param name="factory">Factory from which to request the SanityCheck.</param>
      /// <returns>Node SanityCheck if exists, otherwise <b>null</b></returns>
      /// <exception cref="ArgumentNullException"/>
      public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
      {
         if (factory == null)
            throw new ArgumentNullException("factory");

         return factory.GetPolymorphicNoENOCallBoxGate();
      }

      /// <summary>
      /// Returns the pin where the incoming line will take its source (logical)
      /// from.
      /// </summary>
      /// <param name="targetType">Target architecture we are compiling to.</param>
      /// <returns>The numbered pin of the incoming line</returns>
      protected override IFLDPinInstance GetLineInParameterPin(TargetType targetType)
      {
         // The incoming line always uses numbered pin Q 1, whatever the target type.
         return new Pin(new NumberedPinID(PlcLanguages.BlockLogic.FLDiagram.PinNames.Q, 1), false);
      }

      /// <summary>
      /// Type of this gate as String
      /// </summary>
      public override string Name
      {
         // With an equivalent gate present, the name comes from that gate's type rather than this
         // gate's own type.
         get { return GateLib.Instance.GetXmlString(EquivInstructionGate != null ? EquivInstructionGate.Type : Type); }
      }
   }
}
