/*
 * Adds a required working context to the browsable base and exposes it through
 * IWorkingContextProvider, while the abstract overrides make each concrete service supply its type
 * name, resolver id and parent relation name.
 */
using Siemens.Automation.Basics.Browsing;
using System;
using Siemens.Automation.Basics;


namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
   internal abstract class ServiceBase : OpnsBrowsableBase, IWorkingContextProvider
   {
      protected abstract override string ParentRelationName { get; }
      public abstract override string ResolverDlcId { get; }
      public abstract override string TypeName { get; }

      protected ServiceBase(IBrowsable parent, IWorkingContext workingContext)
         : base(parent)
      {
         // Runs after the base constructor, so a null parent is reported before a null working
         // context.
         if (Equals(workingContext, null))
         {
            throw new ArgumentNullException("workingContext");
         }

         WorkingContext = workingContext;
      }

      /// <summary>
      /// Gets the working context.
      /// </summary>
      public IWorkingContext WorkingContext { get; }
   }
}
