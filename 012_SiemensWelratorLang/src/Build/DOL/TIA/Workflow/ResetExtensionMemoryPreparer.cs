using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake;
// The interface state of an object's make data (ICoreObjectAccess.GetInterfaceState).
using ObjectInterfaceState = Siemens.Welrator.Lang.Model.Structures.InterfaceState;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.Workflow
{
   /// <summary>
   /// See DOLTIA.MakeWorkflow.SplMakeStateProvider.LoadStateFromConsistentStorage for details
   /// </summary>
   internal class ResetExtensionMemoryPreparer {

      /// <summary>
      /// Sets the make level to Interface for every block in scope that uses extension memory, then
      /// propagates that level through its make dependencies so those blocks are rebuilt.
      /// </summary>
      public void SetMakeLevelInterfaceAndStartMakeLevelPropagation(IEnumerable<IIECPLObject> objectsInScope) {
         var coreObjectAccess = TIA.ParallelMake.CoreObjectAccess.Instance;
         // Only blocks whose interface is at least Loaded are considered, because the cast reads
         // IsExtensionMemoryUsed from the block interface.
         var blocksWithExtMemory = objectsInScope.Where(iecplObject => iecplObject is IBlock && 
         coreObjectAccess.GetInterfaceState(iecplObject) >= ObjectInterfaceState.Loaded &&  
         (((IBLBlockInterfaceInternal)iecplObject.BlockInterface).IsExtensionMemoryUsed));

         // Returning early also keeps First() below from running on an empty scope.
         if(!blocksWithExtMemory.Any()) {
            return;
         }

         // hacky, we can't see the autoptr in sharedcore make, but the workflow object is available for sure...
         var workingContext = objectsInScope.First().GetWorkingContext();
         var idFactory = workingContext.DlcResolver.Get<Automation.DomainObject.IDomainEntityIdFactory>();
         var makeDependencyProvider = workingContext.DlcResolver.Get<Automation.DomainObject.IDomainObjectProvider>("Siemens.Simatic.Lang.Build.DOL.SplMakeDependencyProviderDlc");
         var makeStatePropagator = workingContext.DlcResolver.Get<IMakeStatePropagator>();
         foreach (var iecplObject in blocksWithExtMemory) {
            coreObjectAccess.SetMakeLevel(iecplObject, MakeLevel.Interface);
            
            var makeStateProviderId = idFactory.Create(workingContext, "Siemens.Simatic.Lang.Build.DOL.SplMakeStateProviderDlc", ((IBusinessLogicObject)iecplObject).CoreObject.Id.ToByteArray());
            // TryGet may not find a dependency; the as cast then passes null to
            // PropagateMakeLevel.
            var makeState = makeDependencyProvider.TryGet(typeof(Build.DOLInternal.ISplMakeDependency), makeStateProviderId);
            makeStatePropagator.PropagateMakeLevel(makeState as Build.DOLInternal.ISplMakeDependency);
         }
      }
   }
}
