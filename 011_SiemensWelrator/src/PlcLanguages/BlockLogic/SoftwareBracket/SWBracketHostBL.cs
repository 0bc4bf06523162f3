/*
 * Gives a software-bracket host core object its business logic. It lists the bracket-group objects
 * linked to the host, creates new ones tagged with an originator GUID and deletes them, raising
 * BracketItemsCollectionChanged after each create or delete. Every bracket it hands out comes from
 * its core object's service provider, is checked to implement ISWBracketImplementation and is then
 * initialized with this host. SWBracketModelDependencies holds the relation, type and
 * attribute-set identifiers used for this lookup and creation. The host also serves one lazily
 * created SWBracketHostOfflineOnlineStatus that aggregates the brackets' compare states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.SoftwareBracket;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.SoftwareBracket
{
	/// <summary>
	/// Some core-only dependencies.
	/// </summary>
	internal static class SWBracketModelDependencies
	{
		internal static readonly RelationId RelationIDBracketHostToBracketGroup = BracketGroupForSWObjectsBase.InRelations.BracketOwnerToBracketGroupForSWObjects;
		internal static readonly RelationId RelationIDBracketToBracketElements = BracketGroupForSWObjects.BracketGroupForSWObjectsToBracketChildren;
		internal static readonly TypeId BracketGroupTypeID = BracketGroupForSWObjects.TypeId;
		internal static readonly Type AttributeSetBracketGroupConfigurationData = typeof(IBracketGroupConfigurationData);

		/// <summary>
		/// Reads OriginatorId from the object's bracket-group configuration attribute set; if
		/// GetAttributeSet returns null, the property access throws NullReferenceException.
		/// </summary>
		internal static Guid BracketOriginatorID(ICoreObject coreObject)
		{
			var cfgData = GetAttributeSet<IBracketGroupConfigurationData>(coreObject);
			return cfgData.OriginatorId;
		}

		/// <summary>
		/// A direct cast, so an attribute set of another type throws InvalidCastException while
		/// null passes through as null.
		/// </summary>
		private static T GetAttributeSet<T>(ICoreObject coreObject)
		{
			return (T)coreObject.GetAttributeSet(typeof(T));
		}
	}

	/// <summary>
	/// This class allows for execution of core logic the <see cref="SWBracketModelCO2BL"/> can't do.
	/// </summary>
	internal sealed class SWBracketHostBL : IBusinessLogicObject, IServiceProvider, ISWBracketHost
	{
		#region Constructors

		/// <summary>
		/// The core object is fixed for the lifetime of this instance because the CoreObject setter
		/// throws.
		/// </summary>
		public SWBracketHostBL(ICoreObject coreObject, int serviceCookie)
		{
			this.coreObject = coreObject;
			this.serviceCookie = serviceCookie;
		}

		#endregion

		#region IBusinessLogicObject Member

		ICoreObject IBusinessLogicObject.CoreObject
		{
			get { return coreObject; }
			set { throw new NotSupportedException(); }
		}

		#endregion

		#region IServiceProvider Member

		/// <summary>
		/// Answers only for this object's own interfaces and for the shared status object; any
		/// other type yields null and is not forwarded to the core object.
		/// </summary>
		object IServiceProvider.GetService(Type serviceType)
		{
			if (serviceType == typeof(IBusinessLogicObject))
				return this;

			if (serviceType == typeof (ISWBracketHost))
				return this;

			if (serviceType == typeof (ISWBracketHostOfflineOnlineStatus))
				return GetOrCreateBracketHostOfflineOnlineStatus();

			return null;
		}

		private ISWBracketHostOfflineOnlineStatus GetOrCreateBracketHostOfflineOnlineStatus()
		{
			// Created on the first request and then cached, so every caller gets the same status
			// instance and its subscriptions on this host persist across requests.
			return m_SwBracketHostOfflineOnlineStatus ?? (m_SwBracketHostOfflineOnlineStatus = new SWBracketHostOfflineOnlineStatus(this));
		}

		#endregion

		#region ISWBracketHost Member

		event EventHandler<EventArgs> ISWBracketHost.BracketItemsCollectionChanged
		{
			// Null handlers are ignored; the private event below is raised directly after each
			// create or delete.
			add { if (value != null) BracketItemsCollectionChanged += value; }
			remove { if (value != null) BracketItemsCollectionChanged -= value; }
		}

		private event EventHandler<EventArgs> BracketItemsCollectionChanged;

		IEnumerable<ISWBracket> ISWBracketHost.Brackets
		{
			get
			{
				// Because this is an iterator, the deletion check and the link lookup run on the
				// first MoveNext, not when the property is read; a host being deleted yields an
				// empty sequence.
				if (coreObject.IsDeleting || coreObject.IsDeleted )
				{
					yield break;
				}

				// The using block disposes the linked-object enumerable when enumeration finishes
				// or the enumerator is disposed early; linked objects already deleted are filtered
				// out.
				using ( var swBracketLinkedEnumerable = coreObject.GetLinkedObjects (SWBracketModelDependencies.RelationIDBracketHostToBracketGroup) )
				{
					var swBracketObjects = from a in swBracketLinkedEnumerable .Cast<ICoreObject>()
					                       where !a.IsDeleted
					                       select a;

					foreach (var swBracketCoreObject in swBracketObjects )
					{
						// Initialize runs for every bracket on every enumeration, not only once
						// per bracket.
						var bracket = SWBracketFromCoreObject( swBracketCoreObject, this );
						yield return bracket;
					}
				}
			}
		}

		ISWBracket ISWBracketHost.CreateBracket(Guid originatorId)
		{
			// Looks up the bracket-group type in the metadata and creates an instance, passing
			// this host's core object and the initial configuration data. It then wraps the
			// instance like the enumerated brackets before announcing the change.
			var bracketType = coreObject.Context.Meta.GetObjectType(SWBracketModelDependencies.BracketGroupTypeID);
			var creationParameters = CreateCreationParameters(originatorId);

			var newBracket = SWBracketFromCoreObject(coreObject.Context.CreateInstance(bracketType, coreObject, creationParameters), this);

			if (BracketItemsCollectionChanged != null)
				BracketItemsCollectionChanged(this, EventArgs.Empty);

			return newBracket;
		}

		void ISWBracketHost.DeleteBracket(Guid originatorId)
		{
			// This deletion implementation has a complexity of N with respect to the number of bracket items, N is the number of brackets to delete (N is the number of software bracket bodies).
			var bracketsToDelete = ( (ISWBracketHost)this ).Brackets.Where (a => a.OriginatorId == originatorId).Cast<ISWBracketImplementation>().ToList();

			// ToList materializes the matches first, so the deletions do not run while the lazy
			// Brackets enumeration and its linked-object enumerable are open. If no bracket
			// matches, nothing is deleted but the event still fires.
			foreach (var bracket in bracketsToDelete)
				bracket.Delete();

			if (BracketItemsCollectionChanged != null)
				BracketItemsCollectionChanged(this, EventArgs.Empty);
		}

		void ISWBracketHost.DeleteBracket(ISWBracket bracketToDelete)
		{
			// The cast must succeed before the ownership check. A bracket whose Host is another
			// object, compared by reference, is rejected with ArgumentException before anything is
			// deleted.
			var bracket = bracketToDelete as ISWBracketImplementation;

			if (bracket == null)
				throw new InvalidOperationException("The software-bracket does not implement the required implementation interface!");

			if (bracketToDelete.Host != this)
				throw new ArgumentException("The software bracket passed does not belong to the current bracket host!");

			bracket.Delete();

			if (BracketItemsCollectionChanged != null)
				BracketItemsCollectionChanged(this, EventArgs.Empty);
		}

		#endregion

		// -----------------------------------------------------------------------------

		private static ISWBracket SWBracketFromCoreObject(ICoreObject swBracketCoreObject, ISWBracketHost bracketHost)
		{
			// The cast throws InvalidCastException if the core object is not a service provider; a
			// null ISWBracket service fails the implementation check below and throws
			// InvalidOperationException.
			var swBracketObjectService = (IServiceProvider)swBracketCoreObject;

			var swBracket = (ISWBracket)swBracketObjectService.GetService(typeof(ISWBracket));

			CheckSWBracketImplementationOrThrow(swBracket);

			( (ISWBracketImplementation)swBracket ).Initialize (bracketHost);

			return swBracket;
		}

		// -----------------------------------------------------------------------------

		private static CreateParams CreateCreationParameters(Guid originatorId )
		{
			// Initializer maps an attribute-set type to property-name/value pairs; only the
			// configuration data set is seeded here.
			var creationParameters = new CreateParams()
			                         {
				                         Initializer = new Dictionary<Type, Dictionary<string, object>>()
			                         };

			var bracketGroupConfigurationDataAttributeSetContent = new Dictionary<string, object>();
			bracketGroupConfigurationDataAttributeSetContent.Add("OriginatorId", originatorId);
			// The cast boxes DataStoreDataVersion as a long rather than an int, starting it at
			// zero.
			bracketGroupConfigurationDataAttributeSetContent.Add("DataStoreDataVersion", (long)0);

			creationParameters.Initializer.Add(SWBracketModelDependencies.AttributeSetBracketGroupConfigurationData, bracketGroupConfigurationDataAttributeSetContent);

			return creationParameters;
		}

		// -----------------------------------------------------------------------------

		private static void CheckSWBracketImplementationOrThrow(ISWBracket bracketToCheck)
		{
			if ( !(bracketToCheck is ISWBracketImplementation) )
				throw new InvalidOperationException("The software-bracket does not implement the required implementation interface!");
		}

		#region Fields

		private readonly ICoreObject coreObject;
		private int serviceCookie;
		/// <summary>
		/// Null until the first ISWBracketHostOfflineOnlineStatus request.
		/// </summary>
		private ISWBracketHostOfflineOnlineStatus m_SwBracketHostOfflineOnlineStatus;

		#endregion
	}
}
