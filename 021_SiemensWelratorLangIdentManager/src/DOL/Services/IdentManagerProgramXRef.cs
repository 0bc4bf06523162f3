/*
 * Exposes the program cross-reference queries: which objects use a block, instruction proxy, PLC
 * tag, constant or data block, whether tags or constants have usages, which blocks using a tag
 * changed after a time, and which instance data blocks of library elements are unreferenced. Every
 * public member passes its arguments unchanged to base.Implementation and returns that result
 * without further checks, so nulls, empty results and exceptions behave as the implementation
 * defines. The object behind base.Implementation is supplied to ProxyDlcBase through the
 * CreateImplementation override.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Services
{
   /// <summary>
   /// All behaviour lives in IdentManagerProgramXRefImpl; this class adds nothing between the
   /// IIdentManagerProgramXRef interface and that implementation.
   /// </summary>
   internal sealed class IdentManagerProgramXRef : ProxyDlcBase<IIdentManagerProgramXRef>, IIdentManagerProgramXRef
   {
      /// <summary>
      /// Returns a new IdentManagerProgramXRefImpl on each call; how often it is called, and
      /// whether the result is reused, is decided by ProxyDlcBase.
      /// </summary>
      protected override IIdentManagerProgramXRef CreateImplementation()
      {
         return (new IdentManagerProgramXRefImpl());
      }

      public IEnumerable<ICoreObject> DetermineUsagesOfBlock(ICoreObject sourceCoreObject)
      {
         return base.Implementation.DetermineUsagesOfBlock(sourceCoreObject);
      }

      public IEnumerable<ICoreObject> DetermineUsagesOfInstructionProxy(ICoreObject sourceCoreObject)
      {
         return base.Implementation.DetermineUsagesOfInstructionProxy(sourceCoreObject);
      }

      public IEnumerable<ICoreObject> DetermineUsagesOfPlcTagConstant(ICoreObject sourceCoreObject)
      {
         return base.Implementation.DetermineUsagesOfPlcTagConstant(sourceCoreObject);
      }

      public IEnumerable<ICoreObject> DetermineUsagesOfPlcTag(ICoreObject sourceCoreObject)
      {
         return base.Implementation.DetermineUsagesOfPlcTag(sourceCoreObject);
      }

      public bool PlcTagHasUsages(ICoreObject tag)
      {
         return base.Implementation.PlcTagHasUsages(tag);
      }

      /// <summary>
      /// The userTypeInfos overload hands the extra string sequence to the implementation as given;
      /// filtering or matching on it happens there.
      /// </summary>
      public bool PlcTagHasUsages(ICoreObject tag, IEnumerable<string> userTypeInfos)
      {
         return base.Implementation.PlcTagHasUsages(tag, userTypeInfos);
      }

      public bool PlcConstantHasUsages(ICoreObject constant)
      {
         return base.Implementation.PlcConstantHasUsages(constant);
      }

      public bool PlcConstantHasUsages(ICoreObject constant, IEnumerable<string> userTypeInfos)
      {
         return base.Implementation.PlcConstantHasUsages(constant, userTypeInfos);
      }

      /// <summary>
      /// The out value is set by the implementation; callers should read contextObject only when
      /// the method returns true.
      /// </summary>
      public bool TryGetContextObjectAfterIdentLinkChange(CoreObjectEventArgs eventArgs, out ICoreObject contextObject)
      {
         return base.Implementation.TryGetContextObjectAfterIdentLinkChange(eventArgs, out contextObject);
      }

      /// <summary>
      /// The kind list, timestamp and structured access array are passed on without validation, so
      /// empty or null collections behave as the implementation handles them.
      /// </summary>
      public bool AreBlocksUsingTagHavingKindChangedAfterTimestamp(ICoreObject tagCoreObject, IEnumerable<CrossRefAccessKind> kinds, DateTime checkForBlocksChangedAfter, Tuple<string, int[]>[] considerStructuredTagAccessesWithThisAccessObjects)
      {
         return base.Implementation.AreBlocksUsingTagHavingKindChangedAfterTimestamp(tagCoreObject, kinds, checkForBlocksChangedAfter, considerStructuredTagAccessesWithThisAccessObjects);
      }

      public IEnumerable<ICoreObject> GetBlocksUsingTagHavingKind(ICoreObject tagCoreObject, IEnumerable<CrossRefAccessKind> kinds, Tuple<string, int[]>[] considerStructuredTagAccessesWithThisAccessObjects)
      {
         return base.Implementation.GetBlocksUsingTagHavingKind(tagCoreObject, kinds, considerStructuredTagAccessesWithThisAccessObjects);
      }

      public IEnumerable<ICoreObject> GetAllBlocksUsingDatablock(ICoreObject db)
      {
         return base.Implementation.GetAllBlocksUsingDatablock(db);
      }

      /// <summary>
      /// Unlike the other queries, this takes VELVOTROInfo rather than an ICoreObject and returns
      /// an array rather than a lazy sequence.
      /// </summary>
      public ICoreObject[] GetAllUnreferencedIDBOfLibElements(VELVOTROInfo plc)
      {
         return base.Implementation.GetAllUnreferencedIDBOfLibElements(plc);
      }
   }
}
