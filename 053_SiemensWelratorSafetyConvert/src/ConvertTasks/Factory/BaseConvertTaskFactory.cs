/*
 * Builds convert tasks from a registry of creators, each keyed by one convert phase and one
 * from-version, and leaves the creation of convert contexts to derived factories. Derived
 * factories fill the registry in InitTaskCreators by calling AddTaskCreator. The registry is
 * created lazily on first access, so InitTaskCreators runs once, the first time tasks are
 * registered or looked up. A lookup returns the output of the first matching creator, or an empty
 * sequence when none matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Lang.Upgrade.DOL;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Convert.Interfaces;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.Factory
{
   internal abstract class BaseConvertTaskFactory : IConvertTaskFactory
   {
      protected ICoreContext CoreContext { get; }

      private IList<Tuple<Func<ConvertPhase, ConvertFromVersion, Boolean>, Func<IEnumerable<IConvertTask>>>> TasksList
      {
         get
         {
            // The storage is assigned before InitTaskCreators runs, so the AddTaskCreator calls
            // made inside it add to this list instead of starting the initialisation again.
            if (m_TasksListStorage == null)
            {
               m_TasksListStorage = new List<Tuple<Func<ConvertPhase, ConvertFromVersion, Boolean>, Func<IEnumerable<IConvertTask>>>>();
               InitTaskCreators();
            }

            return m_TasksListStorage;
         }
      }

      private IList<Tuple<Func<ConvertPhase, ConvertFromVersion, Boolean>, Func<IEnumerable<IConvertTask>>>> m_TasksListStorage;

      protected BaseConvertTaskFactory(ICoreContext coreContext)
      {
         if (coreContext == null)
         {
            throw new ArgumentNullException(nameof(coreContext));
         }

         CoreContext = coreContext;
      }

      protected abstract void InitTaskCreators();

      public abstract IConvertContext GetConvertContext(IUnspecificCpu cpu, IConvertInfo convertInfo);

      /// <summary>
      /// Derived factories that support upgrade logs override this; the base version always throws.
      /// </summary>
      public virtual IConvertContext GetConvertContext(IUnspecificCpu cpu, IUpgradeLog upgradeLog)
      {
         throw new NotSupportedException($"Creating a convert context with upgrade log is not supported for {GetType().FullName}. Cpu is '{cpu.Name}'.");
      }

      public IEnumerable<IConvertTask> GetConvertTasks(ConvertPhase phase, ConvertFromVersion fromVersion)
      {
         return GetTasks(phase, fromVersion);
      }

      protected IObjectCollector GetObjectCollector()
      {
         return new ObjectCollector(CoreContext);
      }

      protected void AddTaskCreator(ConvertPhase phase, ConvertFromVersion fromVersion, Func<IEnumerable<IConvertTask>> taskCreatorFunc)
      {
         // The predicate captures this call's phase and version, so a creator registered for (P,
         // V) matches only a later lookup for exactly P and V.
         TasksList.Add(new Tuple<Func<ConvertPhase, ConvertFromVersion, Boolean>, Func<IEnumerable<IConvertTask>>>(
                          (selphase, selVersion) => (selphase == phase) && (selVersion == fromVersion), taskCreatorFunc));
      }

      protected IEnumerable<IConvertTask> GetTasks(ConvertPhase phase, ConvertFromVersion fromVersion)
      {
         // Creators are checked in registration order and only the first match is used, so a later
         // creator for the same pair is never reached; the matching creator is invoked again on
         // each lookup.
         foreach (Tuple<Func<ConvertPhase, ConvertFromVersion, Boolean>, Func<IEnumerable<IConvertTask>>> tuple in TasksList)
         {
            if (tuple.Item1(phase, fromVersion))
               return tuple.Item2();
         }

         return Enumerable.Empty<IConvertTask>();
      }
   }
}
