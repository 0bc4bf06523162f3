/*
 * Represents a selectable instance identified by a namespace and an entity name, built either from
 * the two strings or from a namespace entity. Equality needs both parts to match, and the hash
 * code XORs their string hashes. DisplayName formats both parts through NamespaceUtilities, while
 * ToString yields only the entity name.
 */
using System;
using Siemens.Welrator.Lang.Platform.DOLExternal.Namespaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.Namespaces;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
	public class SelectableSingleInstance : ISelectableInstance
	{
		#region Construction

		/// <summary>
		/// A null entity passes null for both parts, so the other constructor throws for
		/// entityName.
		/// </summary>
		public SelectableSingleInstance(INamespaceEntity namespaceEntity)
			: this(namespaceEntity != null ? namespaceEntity.Namespace : null, namespaceEntity != null ? namespaceEntity.EntityName : null)
		{
		}

		public SelectableSingleInstance(string namespaceValue, string entityName)
		{
			if(string.IsNullOrEmpty(entityName))
				throw new ArgumentNullException("entityName");

			// The namespace may be empty but not null; only the entity name must be non-empty.
			if(namespaceValue == null)
				throw new ArgumentNullException("namespaceValue");

			Namespace = namespaceValue;
			EntityName = entityName;
		}

		#endregion

		#region INamespaceEntity Member

		public string Namespace { get; internal set; }

		public string EntityName { get; internal set; }

		#endregion

		#region ISelectableInstance Member

		public string DisplayName
		{
			get { return NamespaceUtilities.GetNameWithNamespacesInBrackets(Namespace, EntityName); }
		}

		public override string ToString()
		{
			return EntityName;
		}

		public override bool Equals(object obj)
		{
			var otherInstance = obj as SelectableSingleInstance;
			return otherInstance != null && otherInstance.Namespace.Equals(Namespace) && otherInstance.EntityName.Equals(EntityName);
		}

		public override int GetHashCode()
		{
			int hashCodeNamespaceValue = Namespace.GetHashCode();
			int hashCodeEntityName = EntityName.GetHashCode();
			return hashCodeNamespaceValue ^ hashCodeEntityName;
		}

		#endregion
	}
}
