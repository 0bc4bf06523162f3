using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.BuilderHelper;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.LADIecToLADClassic;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.LADClassicToFBDClassic
{
   internal class LADClassicToFBDClassicLanguageConvert : LangConvertBase
   {
      public LADClassicToFBDClassicLanguageConvert(IFLDNet net) : base(net) { }

      private void AddMissingOneArmANDForLongOperandWires()
      {
         IFLDList<IFLDWire> onlyOperandWires = TypedVector<IFLDWire>.Create();

         foreach (IFLDWire wire in Net.Wires.Values)
         {
            // More than two connections with a reference first means one operand feeds several
            // inputs directly; FBD needs a box between them.
            if (wire.AccessHelper.ConnectionCount > 2)
            {
               if (wire.Connections[0] is IFLDReference)
               {
                  onlyOperandWires.Add(wire);
               }
            }

         }

         // now create 1-arm-"AND" for each of this wire 
         foreach (IFLDWire wire in onlyOperandWires)
         {
            IFLDPart and = NetBuilder.CreatePartForBooleanLogic(null, GateTypeInternal.A, 1);
            IFLDWireConnection reference = wire.Connections[0];

            // connect the filling element to the left wire  
            UpdateConnection(wire, 0, and, cPidOut);

            // 2. create new Wire
            IFLDWire newWire = NetBuilder.CreateWire();
            // The reference, kept before the AND output replaced connection 0 of the old wire, is
            // moved onto the new wire, so the operand ends up feeding the AND input.
            reference.Wire = newWire;
            newWire.WireBuilder.AddConnection(reference);
            newWire.WireBuilder.AddConnection(and.SetConnection(cPidIn1, newWire));
         }

      }

      private void SortPartsByZIOrder(IFLDTreeToFup t2f)
      {
         if (ZIOrderSortingIsRequired(t2f))
         {
            var partToZIIndex = GetPartToZIIndexDictionary(t2f);
            Net.Parts.Sort((a, b) => ComparePartsByZIOrder(a, b, partToZIIndex));
         }
      }

      private bool ZIOrderSortingIsRequired(IFLDTreeToFup t2f)
      {
         // If sorting is not possible or if the net has one or no part, then don't sort
         if (t2f == null || Net.Parts.Count <= 1)
            return false;

         // Check, if there are SR, RS or NOP instructions which directly follow each other and need to be in ZI order
         foreach (IFLDInstructionPart instructionPart in Net.Parts.Values.Where(p => p?.AsInstructionPart != null).Select(p => p.AsInstructionPart)
            .Where(part => part.Kind == LREFState.Sequence))
         {
            var parameterNameList = instructionPart.GetLibraryParameterInfosAfterExpand()
               .Select(parameterInfo => parameterInfo.Name.ToLowerInvariant()).ToList();

            // Only instructions with predefined parameters (like R, S, RESET, SET, NOP) are candidates for that case
            if (parameterNameList.Count == 0)
               continue;

            var connectionNameList = instructionPart.Connections.Values
               .Select(con => (!string.IsNullOrWhiteSpace(con.Name) ? con.Name : con.UId.ToString()).ToLowerInvariant()).ToList();

            // Starts below -1 so that a parameter missing from the connections (IndexOf gives -1)
            // does not count as out of order on its own.
            int bestMatch = -2;

            foreach (string parameterName in parameterNameList)
            {
               var currentIndex = connectionNameList.IndexOf(parameterName);

               // A later library parameter found at an earlier connection index means the
               // connections are not in library order, so the parts must be sorted by ZI order.
               if (currentIndex < bestMatch)
                  return true;

               bestMatch = currentIndex;
            }
         }

         return false;
      }

      private IDictionary<IFLDPart, int> GetPartToZIIndexDictionary(IFLDTreeToFup t2f)
      {
         IList<int> orderedUIds = t2f.Root.GetZIOrder().GetUIdsOfPartsInZIOrder().ToList();

         IDictionary<IFLDPart, int> partToZIIndex = new Dictionary<IFLDPart, int>();
         foreach (int uid in orderedUIds)
         {
            // Every UId from the ZI order must exist in Net.Parts, and every part compared later
            // must be in this dictionary, or the lookups throw.
            IFLDPart correspondingPart = Net.Parts[uid];

            // IndexOf makes this quadratic in the number of UIds; with a duplicate UId, Add throws
            // because the part key is already present.
            int index = orderedUIds.IndexOf(uid);
            partToZIIndex.Add(correspondingPart, index);
         }

         return partToZIIndex;
      }

      private int ComparePartsByZIOrder(IFLDPart a, IFLDPart b, IDictionary<IFLDPart, int> partToZIIndex)
      {
         // Null parts compare as equal to everything, so the sort may leave them anywhere.
         if (a == null || b == null)
            return 0;

         int aZIIndex = partToZIIndex[a];
         int bZIIndex = partToZIIndex[b];

         // Subtraction cannot overflow here because both indices are non-negative list positions.
         int compareResult = aZIIndex - bZIIndex;

         return compareResult;
      }

      private bool DI_KopToFupDone()
      {
         bool result = true;
         if (Net.DebugUnitInformationCreator is IDebugInformationLangConvInsideFBD)
         {
            result = ((IDebugInformationLangConvInsideFBD)Net.DebugUnitInformationCreator).KopToFupDone();
         }
         return result;
      }

      private bool ReplaceOpenbranchAsFirstOutputOfTABInFBD()
      {
         return global::Siemens.Welrator.Lang.FLDiagram.DOL.ReplaceOpenbranchAsFirstOutputOfTABInFBD.Replace(Net.Wires.Values);
      }

      private void EnsureANDHasAtLeastOneInput()
      {
         foreach (IFLDPart and in GetAllANDsWithoutInput())
         {
            IFLDPartConnection connectionOut = and.Connections.Values[0];
            IFLDWire wire = connectionOut.Wire;
            // Connections are rebuilt by Expand after the cardinality is set to 1; the output wire
            // and its negation are saved first and reapplied.
            and.Connections.Clear();

            and.PartAttributes.SetTemplateValue(TemplateType.Card, and.PartAttributes.CardinalityTemplateDict.First().Key, 1.ToString());
            and.Expand();

            if (wire != null)
               UpdateConnection(wire, 0, and, connectionOut.UId);

            // After expansion index 1 is taken as the output and index 0 as the single input,
            // which gets a fresh reference and wire.
            and.Connections.Values[1].Negated = connectionOut.Negated;

            and.Connections.Values[0].ConnectionBuilder.AddReferenceAndWireToConnection(WireDirection.InformationFlowFromReferenceToWireToConnection);
         }
      }

      private IEnumerable<IFLDPart> GetAllANDsWithoutInput()
      {
         return Net.Parts.Values
            .Where(part => part.Gate.Type == GateTypeInternal.A)
            .Where(@and => @and.PartAttributes.GetCardinality(@and.PartAttributes.CardinalityTemplateDict.First().Key) == 0);
      }

      private bool LadIecToLadClassic(bool assumePlusTarget)
      {
         LADIecToLADClassicLanguageConvert t = new LADIecToLADClassicLanguageConvert(Net);
         return t.LADIecToLADClassic(assumePlusTarget);
      }

      private bool TreeContainsOpenbranch(IFLDTree tree)
      {
         bool result = false;
         if (tree != null && tree.Root != null)
         {
            result = NodeContainsOpenbranch(tree.Root);
         }

         return result;
      }

      private bool NodeContainsOpenbranch(IFLDNode node)
      {
         bool result = node != null && node.GateType == GateTypeInternal.Openbranch;
         if (node != null)
         {
            foreach (IFLDNode n in node.GetSonNodes())
            {
               result |= NodeContainsOpenbranch(n);
            }
         }

         return result;
      }

      private bool CheckForEncapsulatedPowerFlow()
      {
         var checker = new PowerFlowCheck(Net);
         
         return checker.CheckForEncapsulatedPowerFlow();
      }
      
      public bool LADClassicToFBDClassic(bool plusTargetForSanityCheck)
      {
         // An empty network succeeds without touching the tree; a single leftover wire is removed
         // so nothing dangles.
         if (Net.AccessHelper.IsEmpty())
         {
            // empty network is empty network, nothing to do ...
            // if there is exactly one wire, this wire have to be deleted
            if (Net.Wires.Count == 1)
            {
               Net.Wires.Delete(Net.Wires.Values[0]);
            }
            return true;
         }

         Net.Routed = false;
         if (Tree == null)
         {
            // Without a tree, the IEC form is first converted to classic, which is expected to set
            // Tree; if it does not, the check below returns false.
            LadIecToLadClassic(plusTargetForSanityCheck);
         }
         else
         {
            // Debug information for tree need to be updated because it is not used for lad iec to lad classic conversion
            UpdateDebugInformationTree(Tree);
         }

         if (Tree == null || Tree.Root == null)
         {
            return false;
         }

         // Encapsulate multi rungs are not supported
         if (Tree.Root.Gate.Type == GateTypeInternal.MultiRungRoot)
         {
            // Only multi-rung roots are checked for encapsulated power flow; such networks are
            // refused.
            if (CheckForEncapsulatedPowerFlow())
               return false;
         }

         // the tree should NOT contain openbranch gates!
         if (TreeContainsOpenbranch(Tree))
         {
            return false;
         }

         // Check for negated Or branch input
         CheckOrBranchContainsNegation negatedPowerFlow = new CheckOrBranchContainsNegation();
         // Networks with a negated input on an OR branch cannot be expressed in FBD and are
         // refused.
         if (negatedPowerFlow.CheckNegationInOrBranch(Tree, out int BranchLevelNPF))
         {
            return false;
         }


         if (Tree is IFLDFldToTree)
         {
            ((IFLDFldToTree)Tree).ConvertCheckTreeToFullTree();
         }

         // we have to create a new tree2fup
         bool plusTarget = Tree.PlusTarget;
         // These flags are read before Hijack because the new tree replaces the old one and must
         // carry them over.
         bool convertTree = Tree.ConvertTree;
         IFLDTree oldTree = Tree;
         IFLDTreeToFup newTreeToFup = Net.AccessHelper.GetNewTreeToFup();

         Tree = newTreeToFup.Hijack(oldTree.Root);
         Tree.PlusTarget = plusTarget;
         Tree.ConvertTree = convertTree;
         // The net is reset after the tree has taken over the root, so the parts and wires can be
         // rebuilt from the tree alone.
         Net.Reset(true);
         UpdateDebugInformationTree(Tree);

         bool ret = newTreeToFup.ToFup(plusTargetForSanityCheck);
         if (ret)
         {
            // Sorting uses the tree built by ToFup, so it only runs when that conversion
            // succeeded.
            SortPartsByZIOrder(newTreeToFup);
         }

         // These steps run even if ToFup failed; only the sorting depends on the result.
         AddMissingOneArmANDForLongOperandWires();

         DI_KopToFupDone();
         // Now we have a valid tree - sequence instructions are converted into ranges
         // and result wires for sequence instruction BOX ar drawn

         // replace openbranch with NOP0, if the wire represented by the openbranch HasOnlyOneConnection()
         if (ReplaceOpenbranchAsFirstOutputOfTABInFBD())
         {
            // Once open branches are replaced the net no longer matches the tree, so it is dropped
            // to keep later users from relying on it.
            Tree = null; // the tree is not valid any more
         }

         //right operand of AND must not be empty
         EnsureANDHasAtLeastOneInput();

         return ret;
      }

   }
}
