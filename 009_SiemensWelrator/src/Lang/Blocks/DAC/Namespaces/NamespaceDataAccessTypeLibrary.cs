/*
 * Namespace access for blocks inside a type library, where the namespace comes from the library
 * type and not from the block's own name. Reads resolve the type core object of the visible part
 * and take its name and its type's namespace. When there is no such object, they fall back to the
 * object's own name with an empty namespace. Writes only rename the object and reject any
 * namespace.
 */
using System;

using Siemens.Welrator.Lang.Blocks.DAC.DAOMapping;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.Blocks.DACPrivate.Namespaces;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using ExecutionContext = Siemens.Welrator.PlcLanguages.PLInternal.OperationContext;

namespace Siemens.Welrator.Lang.Blocks.DAC.Namespaces {
	
	internal class NamespaceDataAccessTypeLibrary : INamespaceDataAccess {
		
		readonly ICoreObject m_EntityCoreObject;

		internal const string s_CoreObjectDeletedString = "<object was deleted>";

		public NamespaceDataAccessTypeLibrary(ICoreObject entityCoreObject) {
			m_EntityCoreObject = entityCoreObject ?? 
				throw new ArgumentNullException(nameof(entityCoreObject));
			if (entityCoreObject.IsTRef) {
				throw new ArgumentException("Given entityCoreObject is a TRef", nameof(entityCoreObject));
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
			if (GlobalContext.CurrentContext != ExecutionContext.IecPLibrary) {
				// only allow calls originating from blocks within type libraries
				throw new InvalidOperationException("not allowed to change fully qualified name inside type library");
			}
			// no namespace can be set inside a type library.
			if (!string.IsNullOrEmpty(namespaceName)) {
				throw new ArgumentException("cannot set namespace on blocks inside library", nameof(namespaceName));
			}
			// Only the name is written; unlike NamespaceDataAccess, no HasNamespace flag is set
			// and no fingerprint is invalidated.
			m_EntityCoreObject.SetName(entityName);
		}

		void GetData(out string entityName, out string namespaceValue) {
			if (IsCoreObjectDeleted()) {
				// Both outputs get the same placeholder text that NamespaceDataAccess uses.
				entityName = namespaceValue = s_CoreObjectDeletedString;
			}
			else {
				var isTypeMember = true;
				var typeObject = m_EntityCoreObject.GetTypeCoreObjectOfVisiblePart();
				if (typeObject == null) {
					// Not a type member, just take the original object
					typeObject = m_EntityCoreObject;
					isTypeMember = false;
				}
				entityName = typeObject.GetName();
				if (isTypeMember) {
					var type = typeObject.GetTypeObjectFromTypeCoreObject();
					// A namespace for which IsNotEmpty is false is reported as string.Empty.
					namespaceValue = type.Namespace.IsNotEmpty() ? type.Namespace : string.Empty;
				}
				else {
					namespaceValue = string.Empty;
				}
			}
		}

		bool IsCoreObjectDeleted() => m_EntityCoreObject.IsDeleted;
	}
}
