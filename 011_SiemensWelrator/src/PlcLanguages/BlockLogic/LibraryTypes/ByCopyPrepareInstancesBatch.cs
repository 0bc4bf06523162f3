/*
 * Prepares by-copy library instances by compiling them through the consistency-check helper before
 * they are processed further. Prepare clears the messages of the compile output context.
 * PerformExecute then either marks every queued instance as prepared outright (CompileSilent), or
 * compiles the queue and, through DoCompile, the wider set reached by dependencies. After that it
 * asks each queued instance, and each extra dependent, to prepare itself. Only queued instances
 * are marked as prepared, and the message list views are shown when any step fails.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.BusinessLogic;
using Siemens.Automation.DomainServices.UI.CompileService;
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
	public class ByCopyPrepareInstancesBatch : PrepareInstancesBatch
	{
		public ByCopyPrepareInstancesBatch(IEnumerable<IByCopyInstanceObject> instances, MultilingualText description,
			 ICommandProcessor commandProcessor, ICompileViewLogic compileViewLogic, IFeedbackContext compileOutputViewFeedbackContext, IFeedbackService feedbackService, IConsistencyCheckHelper consistencyCheckHelper) :
			 base(instances, description)
		{
			if(instances == null)
			{
				throw new ArgumentNullException("instances");
			}
			if(description == null)
			{
				throw new ArgumentNullException("description");
			}
			if(commandProcessor == null)
			{
				throw new ArgumentNullException("commandProcessor");
			}
			if(compileViewLogic == null)
			{
				throw new ArgumentNullException("compileViewLogic");
			}
			if(compileOutputViewFeedbackContext == null)
			{
				throw new ArgumentNullException("compileOutputViewFeedbackContext");
			}
			if(feedbackService == null)
			{
				throw new ArgumentNullException("feedbackService");
			}

			m_CommandProcessor = commandProcessor;
			m_CompileViewLogic = compileViewLogic;
			m_CompileOutputViewFeedbackContext = compileOutputViewFeedbackContext;
			m_FeedbackService = feedbackService;
         // StopCheckSilent is the default; callers can switch modes through the public setter
         // before the batch runs.
         ConsistencyCheckMode = ConsistencyCheckMode.StopCheckSilent;
         ConsistencyCheckHelper = consistencyCheckHelper;
      }

      public ConsistencyCheckMode ConsistencyCheckMode { get; set; }
      private IConsistencyCheckHelper ConsistencyCheckHelper { get; }

      #region PrepareInstancesBatch members

      protected override void Prepare(IBatchProgress progress, IBatchLogger logger)
		{
         // Clear all msgs from TiaIOutput list
         ConsistencyCheckHelper.CheckConsistency_ClearFeedbackMessages(m_CompileOutputViewFeedbackContext);
      }

		protected override void PerformExecute(IBatchProgress progress, IBatchLogger logger)
		{
			if(progress == null)
			{
				throw new ArgumentNullException("progress");
			}

			IEnumerable<IByCopyInstanceObject> instancesNotInProcessingQueue;

         // In CompileSilent mode nothing is compiled here; the queue is copied first so the loop
         // enumerates a snapshot while marking may change the queue.
         if (ConsistencyCheckMode == ConsistencyCheckMode.CompileSilent)
			{
				// Compile was performed before ByCopy operation, so mark all instances as prepared
				List<IByCopyInstanceObject> allInstancesToCheck = ProcessingQueue.ToList();
				foreach(IByCopyInstanceObject instance in allInstancesToCheck)
				{
					MarkInstanceAsPrepared(instance);
				}

				return;
			}
         // In interactive mode the message lists are shown up front; in every other mode they are
         // shown only on failure (see the check at the end).
         if (ConsistencyCheckMode == ConsistencyCheckMode.StopCheckInteractive)
         {
            m_CompileOutputViewFeedbackContext.MakeMessageListViewsVisible();
         }
         
         if (m_FeedbackService != null && m_FeedbackService.DefaultContext != null)
         {
            m_FeedbackService.DefaultContext.SetTitle("BL_LIBRARY_UTC_CHECKCONSISTENCY_TITLE", typeof(FeedbackBlocklogic));
         }


         // Compile all instances
         // Receive all instances which are not part of ProcessingQueue but have to be prepared, too.
         // This is the case if the library type is used as instance in another unit
         instancesNotInProcessingQueue = null;
			// If the compile fails, no instance is prepared or marked and the method falls through
			// to showing the message lists.
			Boolean result = DoCompile(out instancesNotInProcessingQueue);
			if(result)
			{
				// Compile all other instances in processing queue
				IByCopyInstanceObject instance;
				// The loop re-reads the first queued instance each pass, so it ends only when
				// marking takes the instance out of the queue, the queue is empty, cancel is
				// requested, or a PrepareInstance call fails; a failed instance stays unmarked.
				while(!progress.IsCancelRequested && result && ((instance = ProcessingQueue.FirstOrDefault()) != null))
				{
               if (((IConsistencyCheckable)instance).PrepareInstance(ConsistencyCheckMode))
					{
						MarkInstanceAsPrepared(instance);
					}
					else
					{
						result = false;
					}
				}
				// Dependents outside the queue are prepared but never marked, because
				// MarkInstanceAsPrepared is only used for queue members; the first failure stops
				// the rest.
				if(result && !progress.IsCancelRequested)
				{
					// Compile all instances which are uses of the instances in processing queue
					foreach(var unusedInstance in instancesNotInProcessingQueue)
					{
                  if (!((IConsistencyCheckable)unusedInstance).PrepareInstance(ConsistencyCheckMode))
						{
							result = false;
							break;
						}
					}
				}
			}
			if(ConsistencyCheckMode != ConsistencyCheckMode.StopCheckInteractive && result == false)
			{
				m_CompileOutputViewFeedbackContext.MakeMessageListViewsVisible();
			}
		}

		/// <summary>
		/// Compiles the queued core objects; on success it refreshes each dependency cache so the
		/// following lookup sees post-compile data, then collects each instance plus its recursive
		/// by-copy dependencies, de-duplicated by Union. Example: queue A, B where A depends on C
		/// gives 3 &gt; 2, so A, B, C are compiled again and C is returned in the out list. When no
		/// extra instance turns up, the out list stays empty and the first result stands.
		/// </summary>
		private Boolean DoCompile(out IEnumerable<IByCopyInstanceObject> instancesNotInProcessingQueue)
		{
			instancesNotInProcessingQueue = new List<IByCopyInstanceObject>();

			var instancesToCheck = ProcessingQueue.Select(instance => instance.CoreObject).ToList();
			var result = ConsistencyCheckHelper.CheckConsistency_Compile(instancesToCheck, m_CommandProcessor, m_CompileViewLogic, m_CompileOutputViewFeedbackContext, m_FeedbackService);
			if(result)
			{
				foreach(var instance in ProcessingQueue)
				{
					instance.GetDependencyProvider().RefreshCacheIfActive();
				}

				// receive all instances which have to be compiled, too
				IEnumerable<IByCopyInstanceObject> allInstancesToCheck = new List<IByCopyInstanceObject>();
				foreach(var instance in ProcessingQueue)
				{
					var instanceAndAllParents = new List<IByCopyInstanceObject>() { instance };
					instanceAndAllParents.AddRange(instance.GetDependencyProvider().GetDependenciesRecursiveDistinct().OfType<IByCopyInstanceObject>());

					allInstancesToCheck = allInstancesToCheck.Union(instanceAndAllParents);
				}
				int numberOfAffectedInstances = instancesToCheck.Count;
				int numberOfAllInstancesToCheck = allInstancesToCheck.Count();
				if(numberOfAllInstancesToCheck > numberOfAffectedInstances)
				{
					instancesToCheck = allInstancesToCheck.Select(instance => instance.CoreObject).ToList();
					result = ConsistencyCheckHelper.CheckConsistency_Compile(instancesToCheck, m_CommandProcessor, m_CompileViewLogic, m_CompileOutputViewFeedbackContext, m_FeedbackService);
					// Except removes the queued instances, leaving only the extra dependents that
					// PerformExecute prepares afterwards.
					instancesNotInProcessingQueue = allInstancesToCheck.Except(ProcessingQueue).ToList();
				}
			}
			return result;
		}
      #endregion

      /// <summary>
      /// Collaborators handed to the helper's compile call; the null checks in the constructor
      /// cover these four fields.
      /// </summary>
      private ICommandProcessor m_CommandProcessor;
		private ICompileViewLogic m_CompileViewLogic;
		private IFeedbackContext m_CompileOutputViewFeedbackContext;
		private IFeedbackService m_FeedbackService;
   }
}
