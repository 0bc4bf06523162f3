/*
 * Answers browsing and find requests for block interface members and hands the actual work to a
 * new MemberBrowsableCollectionProvider on each call. GetChildren returns one interface browsable
 * when the first relation name contains "Interface"; otherwise it returns every member of the
 * block interface, nested ones included. Find takes the value of the first attribute entry as a
 * member path and returns the single matching MemberBrowsable, or an empty list. Attach must run
 * before WorkingContext returns anything but null.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   
   using Siemens.Automation.Basics;
   using Siemens.Automation.Basics.Browsing;
   using Siemens.Automation.CommonServices;
   using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
   using Siemens.Automation.ObjectFrame;
   using Siemens.Automation.Openness.ObjectModel;

   internal class MemberBrowsableProvider : IDlc, Automation.CommonServices.CommonObjectIdService.Provider.IStrongCommonObjectIdResolver, IGenericBrowserBrowsingExtension, IServiceProvider, IFindExtensionDlc
   {
      #region IDlc

      /// <summary>
      /// Stores the context for later reads through IDlc.WorkingContext. A null context is rejected
      /// before anything is stored.
      /// </summary>
      bool IDlc.Attach(IWorkingContext workingContext)
      {
         if (workingContext == null)
         {
            throw new ArgumentNullException("workingContext");
         }
         this.m_WorkingContext = workingContext;
         return true;
      }


      void IDlc.PostAttach()
      {
      } // no op

      void IDlc.PreDetach()
      {
      } // no op

      PreDetachResults IDlc.CanUnload
      {
         get { return PreDetachResults.Ok; }
      }

      void IDlc.Detach()
      {
      } // no op

      /// <summary>
      /// The argument is checked, but null is returned instead of a copy bound to the new context.
      /// </summary>
      IDlc IDlc.Clone(IWorkingContext workingContext)
      {
         if (workingContext == null)
         {
            throw new ArgumentNullException("workingContext");
         }
         return null;
      }

      string IDlc.ClassName
      {
         get { return this.GetType().Name; }
      }

      IWorkingContext IDlc.WorkingContext
      {
         get { return this.m_WorkingContext; }
      }
      #endregion

      #region IGenericBrowserBrowsingExtension
      /// <summary>
      /// Ignores every argument and returns a new empty collection, so this extension adds no
      /// children beyond those from GetChildren.
      /// </summary>
      IBrowsableCollection IGenericBrowserBrowsingExtension.GetAdditionalChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
                                                                                               IBrowsableCollection targetCollection)
      {
         return new BrowsableCollection();
      }

      /// <summary>
      /// Filter and sorter are not applied. Only relationNames[0] is inspected, so the array must
      /// hold at least one entry.
      /// </summary>
      IBrowsableCollection IGenericBrowserBrowsingExtension.GetChildren(IBrowsable parent, string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter,
                                                                                     BrowsableCollectionBehavior collectionBehavior)
      {
         MemberBrowsableCollectionProvider provider = new MemberBrowsableCollectionProvider();
         return provider.GetMemberBrowsableCollection(parent, relationNames, collectionBehavior);
      }

      /// <summary>
      /// Reports false; GetChildren only ever looks at the first relation name in any case.
      /// </summary>
      bool IGenericBrowserBrowsingExtension.SupportsMultiRelationQuery   //Flag: to enable api with relationnames array;
      {
         get
         {
            return false;
         }
      }

      #endregion

      #region IStrongCommonObjectIdResolver

      /// <summary>
      /// Ignores both the reader and the parent, and returns a MemberBrowsable built by its
      /// parameterless constructor.
      /// </summary>
      object IStrongCommonObjectIdResolver.Resolve(ICommonObjectIdReader reader, object parent)
      {
         return new MemberBrowsable();
      }

      /// <summary>
      /// Tries a direct cast first and then asks the object as an IServiceProvider. The result is
      /// null when neither works or when browsableObject is null.
      /// </summary>
      public static ICoreObject GetInterface(IBrowsable browsableObject)
      {
         ICoreObject coreObject = browsableObject as ICoreObject;
         if (coreObject == null)
         {
            IServiceProvider serviceProvider = browsableObject as IServiceProvider;
            if (serviceProvider != null)
            {
               coreObject = serviceProvider.GetService(typeof(ICoreObject)) as ICoreObject;
            }
         }

         return coreObject;
      }

      /// <summary>
      /// Returns this instance for any type it implements, for example IFindExtensionDlc or IDlc,
      /// and null for all other types.
      /// </summary>
      public object GetService(Type serviceType)
      {
         if (serviceType == null)
         {
            throw new ArgumentNullException("serviceType");
         }
         if (!serviceType.IsInstanceOfType(this))
         {
            return null;
         }
         return this;
      }

      #endregion

      #region IFindExtensionDlc Members

      /// <summary>
      /// relationName, browsingFilter and support are ignored. Only the first attribute's value is
      /// used and its key is never checked, so {Name: "Motor.Speed"} and {X: "Motor.Speed"} behave
      /// the same. A RecoverableException thrown during lookup yields an empty list instead of
      /// propagating.
      /// </summary>
      public IList<IBrowsable> Find(IBrowsable parent, string relationName, IBrowsingFilter browsingFilter, IDictionary<IAttribute, object> attributes, IFindExtensionSupport support)
      {
         try
         {
            MemberBrowsableCollectionProvider provider = new MemberBrowsableCollectionProvider();
            if (attributes != null && attributes.Count > 0)
            {
               IList<IBrowsable> browsableList = null;
               // A null value gives a null name, and that falls through to the empty result below.
               string memberName = attributes.First().Value != null ? attributes.First().Value.ToString() : null;
               if (!string.IsNullOrEmpty(memberName))
               {
                  browsableList = provider.GetMemberBrowsableByMemberName(parent, attributes.First().Value.ToString());
                  return browsableList;
               }
            }
            return new List<IBrowsable>();
         }
         catch (RecoverableException)
         {
            return new List<IBrowsable>();
         }
      }

      #endregion

      /// <summary>
      /// Set only by Attach; it stays null until then.
      /// </summary>
      private IWorkingContext m_WorkingContext;
   }
}
