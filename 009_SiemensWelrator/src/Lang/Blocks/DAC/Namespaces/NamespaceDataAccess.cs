/*
 * Reads and writes a block's entity name and namespace, which are stored together as one dotted
 * core-object name plus a HasNamespace flag. When the flag is set, the getters split that name at
 * its last dot; for deleted objects they report a fixed placeholder. SetFullyQualifiedName joins
 * the parts again, writes the name and flag unless the object is being deleted, and then
 * invalidates the General fingerprint.
 */
using System;
using System.Linq;

using Siemens.Welrator.Lang.Blocks.DAC.DAOMapping;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.DACPrivate.Namespaces;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Blocks.DAC.Namespaces {
	internal class NamespaceDataAccess : INamespaceDataAccess {
		
		ICoreObject m_EntityCoreObject;

		/// <summary>
		/// Returned for both the entity name and the namespace once the object is deleted, in place
		/// of any attribute read.
		/// </summary>
		internal const string c_CoreObjectDeletedString = "<object was deleted>";

		public NamespaceDataAccess(ICoreObject entityCoreObject) {
			m_EntityCoreObject = entityCoreObject ?? throw new ArgumentNullException("entityCoreObject");
   if (entityCoreObject.IsTRef) {
				throw new ArgumentException("Given entityCoreObject is a TREF", "entityCoreObject");
			}
		}
		
		public string EntityName {
			get {
				GetData(out var name, out _);
				return name;
			}
		}

		public string Namespace {
			get {
				GetData(out _, out var namespaceValue);
				return namespaceValue;
			}
		}

		public void SetFullyQualifiedName(string entityName, string namespaceName) {
			if (entityName == null) {
				throw new ArgumentNullException("entityName");
			}
			if (string.IsNullOrEmpty(entityName)) {
				throw new ArgumentException("Given entity name is empty", "entityName");
			}
			if (namespaceName == null) {
				throw new ArgumentNullException("namespaceName");
			}
			// For example, ("Motor", "Line.Cell") gives "Line.Cell.Motor" with the flag set, and
			// an empty namespace gives just "Motor" with the flag cleared.
			string fullyQualifiedName = entityName;
			bool hasNamespace = false;
			if (!string.IsNullOrEmpty(namespaceName)) {
				fullyQualifiedName = namespaceName + "." + entityName;
				hasNamespace = true;
			}
			SetData(fullyQualifiedName, hasNamespace);
			// This runs after SetData whether or not SetData was able to write.
			m_EntityCoreObject.InvalidateFingerprint(FingerprintId.General);
		}

		void GetData(out string entityName, out string namespaceValue) {
			if (IsCoreObjectDeleted()) {
				entityName = c_CoreObjectDeletedString;
				namespaceValue = c_CoreObjectDeletedString;
			} else {
				string fullyQualifiedName = m_EntityCoreObject.GetName();
				INamespaceElementAttributes namespaceElementAttributes = m_EntityCoreObject.GetAttributeSet(typeof(INamespaceElementAttributes)) as INamespaceElementAttributes;
				if (namespaceElementAttributes == null || !namespaceElementAttributes.HasNamespace) {
					entityName = fullyQualifiedName;
					namespaceValue = string.Empty;				
				} else {
					// Only the last segment is the entity name. For "Line.Cell.Motor", entityName
					// is "Motor"; ".Motor" is found last at index 9, and Remove(9) leaves
					// "Line.Cell".
					string[] nameComponents = fullyQualifiedName.Split('.');
					entityName = nameComponents.Last();
					int indexOfPrefix = fullyQualifiedName.LastIndexOf("." + entityName, StringComparison.InvariantCulture);
					namespaceValue = fullyQualifiedName.Remove(indexOfPrefix);
				}
			}
		}
		
		void SetData(string fullyQualifiedName, bool hasNamespace) {
			// Objects that are being deleted or are deleted are left unchanged, and no error is
			// raised.
			if (CanCoreObjectBeWritten()) {
				INamespaceElementAttributes namespaceElementAttributes = m_EntityCoreObject.GetAttributeSet(typeof(INamespaceElementAttributes)) as INamespaceElementAttributes;
				// Without this attribute set only the name is written, so a later read treats the
				// whole dotted name as the entity name.
				if (namespaceElementAttributes != null) {
					namespaceElementAttributes.HasNamespace = hasNamespace;
				}
				m_EntityCoreObject.SetName(fullyQualifiedName);
			}
		}
		
		bool IsCoreObjectDeleted() {
			return m_EntityCoreObject.IsDeleted;
		}
		
		bool CanCoreObjectBeWritten() {
			return !m_EntityCoreObject.IsDeleting && !m_EntityCoreObject.IsDeleted;
		}
	}
}
