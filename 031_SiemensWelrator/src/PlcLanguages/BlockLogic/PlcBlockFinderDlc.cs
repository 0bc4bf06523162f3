/*
 * Adds a find extension for PLC blocks that passes every Find call unchanged to a new
 * FindExtension, which does all the matching. Attach only stores the working context, the other
 * lifecycle hooks do nothing, and Clone returns null. GetService returns this instance for any
 * interface it implements.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Openness.ObjectModel;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   using Siemens.Welrator.Lang.BlockLogic.Openness;

   internal class PlcBlockFinderDlc : IDlc, IServiceProvider, IFindExtensionDlc
   {
      private const string NameAttribute = "Name";
      private const string NamespaceAttribute = "Namespace";
      private IWorkingContext m_WorkingContext;

      PreDetachResults IDlc.CanUnload
      {
         get
         {
            return PreDetachResults.Ok;
         }
      }

      string IDlc.ClassName
      {
         get
         {
            return this.GetType().Name;
         }
      }

      IWorkingContext IDlc.WorkingContext
      {
         get
         {
            return this.m_WorkingContext;
         }
      }

      bool IDlc.Attach(IWorkingContext workingContext)
      {
         if (workingContext == null)
         {
            throw new ArgumentNullException("workingContext");
         }
         m_WorkingContext = workingContext;
         return true;
      }

      /// <summary>
      /// The argument is validated, but no clone is produced.
      /// </summary>
      IDlc IDlc.Clone(IWorkingContext workingContext)
      {
         if (workingContext == null)
         {
            throw new ArgumentNullException("workingContext");
         }
         return null;
      }

      void IDlc.Detach()
      {
      }

      void IDlc.PostAttach()
      {
      }

      void IDlc.PreDetach()
      {
      }

      /// <summary>
      /// A new FindExtension is created on every call, so no state is carried from one find to the
      /// next.
      /// </summary>
      IList<IBrowsable> IFindExtensionDlc.Find(IBrowsable parent, string relationName, IBrowsingFilter browsingFilter, IDictionary<IAttribute, object> attributes, IFindExtensionSupport support)
      {
         var findExtension = new FindExtension();
         return findExtension.Find(parent, relationName, browsingFilter, attributes, support);
      }

      /// <summary>
      /// A null type throws; for any type this instance implements, the instance itself is
      /// returned.
      /// </summary>
      object IServiceProvider.GetService(Type serviceType)
      {
         if (serviceType == null)
         {
            throw new ArgumentNullException("serviceType");
         }
         if (serviceType.IsInstanceOfType(this))
         {
            return this;
         }
         return null;
      }
   }
}
