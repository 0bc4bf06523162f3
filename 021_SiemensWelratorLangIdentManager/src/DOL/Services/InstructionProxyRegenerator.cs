/*
 * Repairs the library proxy links of all instruction idents held in the ident storage.
 * RegenerateProxies reads the cross-target copy flag on the ident container, checks each
 * instruction ident, then sets the flag again if it was set before. Each ident has its external
 * link reloaded first; an ident with no linked proxy, or whose proxy reports IsTRef, gets a new
 * proxy copied from the library by its version id. The new proxy replaces the old one through the
 * ident manager's relink operation, and an ident is left as it was when the library has no match.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.IdentManager.DOL.Services
{
   internal sealed class InstructionProxyRegenerator : IInstructionProxyRegenerator
   {
      /// <summary>
      /// Used to reach the ident container through BaseIdentManager, to supply the target for
      /// library copies, and to relink idents through IIdentManagerTypeLibrary.
      /// </summary>
      private readonly IIdentManager m_IdentManager;
      private readonly VELVOTROLibraryService m_LibraryService;
      private readonly IIdentStorageRepository m_IdentRepository;

      /// <summary>
      /// Work runs in three steps: capture the copy flag, repair every instruction ident, restore
      /// the flag.
      /// </summary>
      public void RegenerateProxies()
      {
         // The true argument is passed through to IdentsByType; every result is cast to
         // IInstructionInternal, so a returned ident of another type would throw during
         // enumeration.
         var idents = m_IdentRepository.IdentsByType(typeof (IInstruction), true).Cast<IInstructionInternal>();

         // The as cast yields null when the manager is not a BaseIdentManager; the flag helpers
         // then skip the container.
         var baseIdentManager = m_IdentManager as BaseIdentManager;
         // Captured before the repairs so a flag that was set can be put back afterwards.
         var prevstate = GetCurrentCrossTargetCopyState(baseIdentManager);

         foreach (IInstructionInternal instructionIdent in idents)
            CheckAndRepairProxy(instructionIdent);

         ResetCurrentCrossTargetCopyState(prevstate, baseIdentManager);
      }

      private static void ResetCurrentCrossTargetCopyState(CrossTargetCopyState xpersistencecopy,
                                                           BaseIdentManager baseIdentManager)
      {
         // Only a flag that was set is written back, and only as true; NotDetermined or any other
         // state leaves the container untouched, which also avoids dereferencing a null manager.
         if (xpersistencecopy == CrossTargetCopyState.IdentContainerWasCopiedCrossingTargets)
            IdentManagerCrossTargetCopy.SetCrossTargetCopyFlag_OnIdentContainer(
               baseIdentManager.Context.IdentManagerRoot, true);
      }

      private static CrossTargetCopyState GetCurrentCrossTargetCopyState(BaseIdentManager baseIdentManager)
      {
         return baseIdentManager == null
                   ? CrossTargetCopyState.NotDetermined
                   : IdentManagerCrossTargetCopy.GetCrossTargetCopyFlag_OnIdentContainer(
                      baseIdentManager.Context.IdentManagerRoot);
      }

      /// <summary>
      /// The link is reloaded before it is read so that the null and IsTRef checks see the current
      /// linked object, not a cached one.
      /// </summary>
      private void CheckAndRepairProxy(IInstructionInternal instructionIdent)
      {
         ((IIdentPrivate) instructionIdent).ReloadLink_ToExternalObject();

         var linkedProxy = instructionIdent.GetLinkedLibraryProxy();
         if (linkedProxy == null || linkedProxy.IsTRef)
            RegenerateProxy(instructionIdent);
      }

      /// <summary>
      /// All three dependencies are required; a null argument throws ArgumentNullException naming
      /// it.
      /// </summary>
      public InstructionProxyRegenerator(IIdentManager identManager, VELVOTROLibraryService libService,
                                         IIdentStorageRepository identRepository)
      {
         if (identManager == null)
            throw new ArgumentNullException("identManager");
         if (libService == null)
            throw new ArgumentNullException("libService");
         if (identRepository == null)
            throw new ArgumentNullException("identRepository");

         m_IdentManager = identManager;
         m_LibraryService = libService;
         m_IdentRepository = identRepository;
      }

      private void RegenerateProxy(IInstructionInternal instructionIdent)
      {
         // The lookup key is the version id with a VGUID prefix, the same key format used for
         // library types.
         string elementIdentString = "VGUID:" + instructionIdent.VersionId; //TIAstyle key!
         // The false argument is passed through to FindAndCopyLibraryType; the copy is made for
         // the ident manager's target in the instruction namespace.
         var proxy = m_LibraryService.FindAndCopyLibraryType(elementIdentString,
                                                             m_IdentManager.Target,
                                                             LibraryElementNamespace.Instruction, false);
         // No library match means the ident keeps its current, possibly missing, link.
         if (proxy == null) return;

         LinkIdentToProxy(instructionIdent, proxy);
      }

      private void LinkIdentToProxy(IInstructionInternal instructionIdent, ICoreObject proxy)
      {
         var oldProxy = instructionIdent.GetLinkedLibraryProxy();
         // Reference equality with the proxy already linked means no relink is needed.
         if (oldProxy == proxy) return; // is already/still linked

         ((IIdentManagerTypeLibrary) m_IdentManager).TryRelinkIdentFromSourceToTarget(instructionIdent as IIdent,
                                                                                      oldProxy, proxy);
      }
   }
}
