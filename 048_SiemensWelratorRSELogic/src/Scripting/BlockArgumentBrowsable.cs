using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using System;

namespace Siemens.Welrator.Rse.Logic.Scripting
{
	/// <summary>
	/// Represents the browsable of the "block argument" object.
	/// </summary>
	internal class BlockArgumentBrowsable : IBrowsable, IServiceProvider
	{
		/// <summary>
		/// The "block argument".
		/// </summary>
		private IPropertyContainer m_BlockArgument;

		/// <summary>
		/// Initializes a new instance of the BlockArgumentBrowsable class.
		/// </summary>
		internal BlockArgumentBrowsable(IPropertyContainer blockArgument)
		{
			// The container is stored as given, without a null check, so GetService can hand back
			// null for IPropertyContainer.
			m_BlockArgument = blockArgument;
		}

		/// <summary>
		/// Determines, whether the object is a link and, therefore, can participate in multi-relation queries.
		/// </summary>
		/// <value>True, if it is a link; otherwise, false.</value>
		/// <remarks>Scripting</remarks>
		public bool IsLink
		{
			// A block argument is never a link, so it takes part in single-relation queries only.
			get { return false; }
		}

		/// <summary>
		/// Determines, whether the object supports multi-relation queries, i.e. it's either a link or a browsable traversal object.
		/// </summary>
		/// <value>True, if multi-relation queries are supported; otherwise, false.</value>
		/// <remarks>Scripting</remarks>
		public bool SupportsMultiRelationQuery
		{
			// Fixed false, matching IsLink and GetRelatedObjects, which never yields related
			// objects.
			get { return false; }
		}

		/// <summary>
		/// Gets the browsable type.
		/// </summary>
		/// <returns>The browsable type.</returns>
		/// <remarks>Scripting</remarks>
		public IBrowsableTypeInfo GetBrowsableType()
		{
			// For now always return the same type, because there is only one UDP.
			return new BlockArgumentBrowsableTypeInfo("Siemens.Simatic.Rse.Scripting.UserBlockBlockArgument");
		}

		/// <summary>
		/// Gets the related Browsable objects.
		/// </summary>
		/// <param name="relationNames">The names of the relation attributes to query the related objects. The parameter must not be null. The related objects are retrieved through these relations.</param>
		/// <param name="filter">Filter to be applied to the related objects. May be null.</param>
		/// <param name="sorter">Sorter to be applied to the related objects. May be null.</param>
		/// <param name="preloadAttributes">Names of the attributes to be preloaded for each returned object. May be null.</param>
		/// <param name="collectionBehavior">Collection behavior.</param>		
		/// <returns>The related Browsable objects.</returns>
		/// <remarks>Scripting</remarks>
		public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
		{
			// The null check runs first, so a missing relation list throws before the null result
			// is returned.
			if (relationNames == null)
			{
				throw new ArgumentNullException("relationNames");
			}

			// No related objects are provided for any relation.
			return null;
		}

		/// <summary>
		/// True if current object has been deleted by the automation kernel.
		/// </summary>
		/// <value>The deleted state of the object.</value>
		public bool IsDeleted
		{
			// The object is built around a property container and has no deleted state of its own,
			// so it always reports not deleted.
			get { return false; }
		}
		
		/// <summary>
		/// Gets the service object of the specified type.
		/// </summary>
		/// <param name="serviceType">An object that specifies the type of service object to get.</param>
		/// <returns>A service object of type serviceType.</returns>
		public object GetService(Type serviceType)
		{
			// Only two service types are answered; callers get the browsable itself or the wrapped
			// property container.
			if (serviceType == typeof(IBrowsable))
			{
				return this;
			}

			if (serviceType == typeof(IPropertyContainer))
			{
				return m_BlockArgument;
			}

			// Every other service type yields null rather than an exception, so callers must check
			// the result.
			return null;
		}
	}
}
