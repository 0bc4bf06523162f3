/*
 * Wraps one core object so callers can query its attribute sets by interface type and follow its
 * relations. The constructor takes a list of attribute-set types, either passed in through
 * Initializer or read from the object's type metadata by GetAllAttributeSetTypes. It caches each
 * set the object actually provides. As and Has answer only from that cache, while link and expando
 * lookups go straight to the core object on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Types;
using Siemens.Automation.Utilities.Collections;

namespace Siemens.Welrator.Lang.IPI.BL
{
	internal class CoreObjectAdapter : ICoreObjectAdapter
	{
		 /// <summary>
		 /// Pairs the object with the attribute-set types to cache, so a caller can request a
		 /// chosen subset instead of every type declared for the object.
		 /// </summary>
		 internal struct Initializer
		 {
		 	public ICoreObject CoreObject { get; private set; }
		 	public List<Type> AttributeSetTypes { get; private set;}

		 	public Initializer(ICoreObject coreObject, List<Type> attributeSetTypes)
		 		: this()
		 	{
		 		CoreObject = coreObject;
		 		AttributeSetTypes = attributeSetTypes;
		 	}
		 }
		 
		private readonly ICoreObject m_CoreObject;
		private readonly Automation.ObjectFrame.ICoreContext m_CoreContext;
		private readonly IMetaInfo m_Meta;
		/// <summary>
		/// Keyed by the exact requested Type, so a lookup succeeds only for a type that was in the
		/// initializer list and was found on the object, not for a base interface of it.
		/// </summary>
		private readonly PEDictionary<Type, IAttributeSet> m_AttributeSets;

		public ICoreObject CoreObject { get { return m_CoreObject; } }
		public Automation.ObjectFrame.ICoreContext CoreContext { get { return m_CoreContext; } }
		public IMetaInfo Meta { get { return m_Meta; } }

		public CoreObjectAdapter(Initializer initializer)
		{
			m_CoreObject = initializer.CoreObject;
			m_CoreContext = m_CoreObject.Context;
			m_Meta = m_CoreContext.Meta;
			m_AttributeSets = new PEDictionary<Type, IAttributeSet>(initializer.AttributeSetTypes.Count);

			foreach (var type in initializer.AttributeSetTypes)
			{
				var attributeSet = m_CoreObject.GetAttributeSet(type, false);
				// Skips sets that the object lacks or whose instance does not implement the
				// requested type, which keeps the cast in As from failing.
				if (attributeSet != null && type.IsInstanceOfType(attributeSet))
				{
					m_AttributeSets.Add(type, attributeSet);
				}
			}
		}

		public CoreObjectAdapter(ICoreObject coreObject) 
			: this(new Initializer(coreObject, GetAllAttributeSetTypes(coreObject))){}

		public T As<T>() 
		{
			if (m_AttributeSets.ContainsKey(typeof(T)))
			{
				return (T) m_AttributeSets[typeof(T)];
			}

			// A set that is not cached yields default(T), which is null for reference types.
			return default(T);
		}

		public bool Has<T>()
		{
			return m_AttributeSets.ContainsKey(typeof (T));
		}

		public ICoreObject GetLinkedObject(RelationId relationId)
		{
			return m_CoreObject.GetLinkedObject(relationId);
		}

		public IList<ICoreObject> GetLinkObjectsOfType(RelationId relation, IObjectTypeInfo typeInfo)
		{
			return GetLinkObjectsOfType(relation, typeInfo, GetLinkedObjectsFlags.Parent | GetLinkedObjectsFlags.Child, co => true);
		}

		public IList<ICoreObject> GetLinkObjectsOfType(RelationId relation, IObjectTypeInfo typeInfo, GetLinkedObjectsFlags queryModes, Predicate<ICoreObject> predicate)
		{
			IList<ICoreObject> linkedObjects;
			// The results are copied into a list inside the using block because the collection is
			// disposed when the block ends.
			using (var collection = m_CoreObject.GetLinkedObjects(relation, typeInfo, queryModes) )
			{
				 linkedObjects = collection.Cast<ICoreObject>().Where(coreObject => predicate(coreObject)).ToList();
			}

			return linkedObjects;
		}

		public IGenericAttributeSet GetExpandoAttributes()
		{
			return m_CoreObject.GetAttributeSet(typeof (Automation.ObjectFrame.ICoreExpandoAttributes)) as IGenericAttributeSet;
		}

		public IGenericAttributeSet GetExpandoLinkAttributes()
		{
			return m_CoreObject.GetAttributeSet(typeof(Automation.ObjectFrame.ICoreExpandoLinkAttributes)) as IGenericAttributeSet;
		}

		private static List<Type> GetAllAttributeSetTypes( ICoreObject coreObject )
		{
			var objectTypeInfo = coreObject.GetObjectType();

			var attributeSetInfos = new List<IAttributeSetInfo>(objectTypeInfo.AttributeSets.Count);
			attributeSetInfos.AddRange(objectTypeInfo.AttributeSets.Cast<IAttributeSetInfo>());

			var attributeSetTypes = new List<Type>();
			foreach( var info in attributeSetInfos )
			{
				var interfaceAssembly = info.Package.InterfaceAssembly;
				// Builds an assembly-qualified name of the form "FullName, InterfaceAssembly" so
				// that Type.GetType resolves the interface from the package's interface assembly.
				var assemblyQualifiedName = info.FullName + ", " + interfaceAssembly;
				attributeSetTypes.Add(Type.GetType(assemblyQualifiedName));
			}

			return attributeSetTypes;
		}
	}
}
