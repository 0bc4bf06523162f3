/*
 * Narrows folder change events to folders that hold failsafe blocks. Both overrides reject a null
 * argument with ArgumentNullException before doing anything else. Relevance is decided entirely by
 * one FolderBasedEventFilter instance. A match needs three things: that helper matches, the
 * changed raw object converts into an IFolder, and that folder has at least one entry in
 * FailsafeBlocksDeep.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia.AccessControl.EventFilter
{
   public class FolderBasedUsedFBlocksEventFilter : EventFilter<IFailsafeCoreObjectChangedEventArgs> 
   {
       private readonly FolderBasedEventFilter m_BasedEventFilter = new FolderBasedEventFilter();

       protected override bool FilterPredicate(IEventFilterContext eventFilterContext,
                                                            IFailsafeCoreObjectChangedEventArgs eventArgs )
       {
           if (eventFilterContext == null)
           {
               throw new ArgumentNullException(nameof(eventFilterContext));
           }

           if (eventArgs == null)
           {
               throw new ArgumentNullException(nameof(eventArgs));
           }

           return m_BasedEventFilter.IsFilterRelevant(eventFilterContext, eventArgs);
       }


       protected override bool CheckForMatches(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
       {
           if (eventFilterContext == null)
           {
               throw new ArgumentNullException(nameof(eventFilterContext));
           }

           if (eventArgs == null)
           {
               throw new ArgumentNullException(nameof(eventArgs));
           }

           // The && chain short-circuits, so TryCreate runs only after the folder filter matches,
           // and folder is read only when TryCreate succeeded. A raw object that cannot be created
           // as an IFolder therefore yields false.
           return m_BasedEventFilter.Matches(eventFilterContext, eventArgs) &&
                  eventFilterContext.FailsafeObjectFactory.TryCreate(eventArgs.ChangedRawObject, out IFolder folder)
                  && folder.FailsafeBlocksDeep.Any();
       }

   }
}
