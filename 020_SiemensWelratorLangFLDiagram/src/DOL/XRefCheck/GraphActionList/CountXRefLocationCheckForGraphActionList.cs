/*
 * Runs the detailed cross-reference location check for a Graph Action List compile unit and turns
 * its results into a message. Check validates its inputs and runs
 * GraphActionListLocationContentCheck with the repair flag. It then hands the check and repair
 * result containers to GraphActionListLocationContentCheckMessageGenerator and returns that
 * generator's boolean and text.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.LocationDetailsCheck;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.XRefCheckCache.XRefCheckCacheSpecified;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Consistency.XRef;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.GraphActionList
{
  internal class CountXRefLocationCheckForGraphActionList : ICountXRefLocationCheckForGraphActionList
  {
    public bool Check(ICompileUnit compileUnit, global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IBlockLogicExtractionInterface blockLogicExtractionInterface, IXRefOwner xRefOwner, bool blockRequiresCompile, bool repair, out string message)
    {
      if (compileUnit == null)
        throw new ArgumentNullException(nameof (compileUnit));
      if (identManager == null)
        throw new ArgumentNullException(nameof (identManager));
      if (xRefOwner == null)
        throw new ArgumentNullException(nameof (xRefOwner));
       if (blockLogicExtractionInterface == null)
        throw new ArgumentNullException("blockLogicExtractionInterface");
      // The check is driven through its IFLDLocationContentCheckForCUC view, whose result
      // containers have the type the message generator accepts.
      IFLDLocationContentCheckForCUC locationContentCheckForCuc = (IFLDLocationContentCheckForCUC) new GraphActionListLocationContentCheck(xRefOwner, compileUnit.Parent, identManager, compileUnit.RefID, blockLogicExtractionInterface);
      // Must run before the containers are read, because the check object that holds them is
      // created inside this call.
      locationContentCheckForCuc.CheckLocationDetails(repair);
      GraphActionListLocationContentCheckMessageGenerator contentCheckMessageGenerator = new GraphActionListLocationContentCheckMessageGenerator(blockLogicExtractionInterface);
      return contentCheckMessageGenerator.GetMessage(compileUnit, repair, blockRequiresCompile, locationContentCheckForCuc.CheckResultContainer, locationContentCheckForCuc.RepairResultContainer, out message);
    }
  }
}
