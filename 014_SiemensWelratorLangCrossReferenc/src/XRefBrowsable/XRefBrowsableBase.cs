/*
 * Common base for the cross-reference browsables that wrap a core object; it serves as its own
 * type info and working-context provider. The constructor requires both the root object and its
 * target, caches the target, and throws if either is missing. Derived classes supply TypeName and
 * may override GetIcon, GetRelatedObjects and GetService. The base versions give no icon, no
 * related objects, and only the IWorkingContextProvider service.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Attributes;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	abstract class XRefBrowsableBase : IBrowsable, IBrowsableTypeInfo, IWorkingContextProvider
	{
		private readonly ICoreObject m_ControllerTarget;
		private readonly ICoreObject m_RootObject;

		public abstract string TypeName
		{
			get;
		}

		public XRefBrowsableBase(ICoreObject rootObject)
		{
			if (rootObject == null)
			{
				throw new ArgumentNullException("rootObject");
			}
			m_RootObject = rootObject;
			m_ControllerTarget = rootObject.GetTarget();
			if (m_ControllerTarget == null)
			{
				throw new IECPL_XRefException("Controller target of CoreObjectrootObject must not be null!");
			}
		}

		public IBrowsableTypeInfo GetBrowsableType()
		{
			return this;
		}

		public virtual IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			return null;
		}

		public ICoreObject RootObject
		{
			get
			{
				return m_RootObject;
			}
		}

		public ICoreObject ControllerTarget
		{
			get
			{
				return m_ControllerTarget;
			}
		}

		public bool IsDeleted
		{
			get
			{
				// Deletion state is read from the root object on each access, not stored.
				return m_RootObject.IsDeleted;
			}
		}

		public bool IsLink
		{
			get
			{
				return false;
			}
		}

		public bool SupportsMultiRelationQuery
		{
			get
			{
				return false;
			}
		}

		public IBrowsableTypeInfo[] GetBaseTypes()
		{
			return null;
		}

		public virtual ImageResource GetIcon()
		{
			return null;
		}

		public MultiLanguageString GetLocalizedAttributeName(string attributeName)
		{
			return null;
		}

		public MultiLanguageString GetLocalizedTypeName(bool plural)
		{
			return null;
		}

		public string GetNameOfNameAttribute()
		{
			// This matches the "Name" property served by VariableTagMemberAccessXRefBrowsable.
			return "Name";
		}

		public IWorkingContext WorkingContext
		{
			get
			{
				// Resolved on each access from the root object's IWorkingContextProvider service,
				// unlike the controller target, which is fixed at construction.
				return RootObject.GetService<IWorkingContextProvider>().WorkingContext;
			}
		}

		public virtual object GetService(Type serviceType)
		{
			if (serviceType == typeof(IWorkingContextProvider))
			{
				return this;
			}

			return null;
		}
	}
}
