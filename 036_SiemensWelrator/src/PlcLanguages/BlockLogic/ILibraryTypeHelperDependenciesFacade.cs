using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.LibraryConformance;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface ILibraryTypeHelperDependenciesFacade
    {
        /// <summary>
        /// Gets the interface idents.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        IEnumerable<TypeLibElementDependency> GetInterfaceIdents(ICoreObject coreObject);

        /// <summary>
        /// Gets FB/FC/MFB/Type idents.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        IList<TypeLibElementDependency> GetFbFcMfbIdents(ICoreObject coreObject);
       
        /// <summary>
        /// Gets the call idents.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        IEnumerable<TypeLibElementDependency> GetCallIdents(ICoreObject coreObject);


        /// <summary>
        /// Gets the idents of type.
        /// </summary>
        /// <param name="identManager">The ident manager.</param>
        /// <param name="identType">Type of the ident.</param>
        /// <returns>Returns all idents of one ident type in a certain ident manager</returns>
        IEnumerable<IIdent> GetIdentsOfType(IIdentManager identManager, Type identType);

        /// <summary>
        /// Gets the instance object for ident if relevant for library types.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="ident">The ident.</param>
        /// <returns>null if the given block has no external version guid store. null otherwise.</returns>
        IInstanceObject GetInstanceObjectForIdentIfRelevantForLibraryTypes(ICoreObject coreObject, TypeLibElementDependency ident);


        /// <summary>
        /// Gets the usages in interface of callers.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        IEnumerable<ICoreObject> GetUsagesInInterfaceOfCallers(ICoreObject coreObject);


        /// <summary>
        /// Gets the usages in body of callers.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns></returns>
        IEnumerable<ICoreObject> GetUsagesInBodyOfCallers(ICoreObject coreObject);


        /// <summary>
        /// Gets the DBs related to core object.
        /// </summary>
        /// <param name="sourceCoreObject">The source core object.</param>
        /// <returns>returns a collection of core objects referring to DBs used by given blocks.</returns>
        ICoreObjectCollection GetRelatedDBs(ICoreObject sourceCoreObject);

        /// <summary>
        /// Gets the tags related to core object.
        /// </summary>
        /// <param name="sourceCoreObject">The source core object.</param>
        /// <returns>returns a collection of core objects referring to tags used by given blocks.</returns>
        ICoreObjectCollection GetRelatedTags(ICoreObject sourceCoreObject);

        /// <summary>
        /// Determines whether [is source linked to target with idents relevant for library type handling] [the specified source core object].
        /// </summary>
        /// <param name="sourceCoreObject">The source core object.</param>
        /// <param name="targetCoreObject">The target core object.</param>
        /// <returns></returns>
        bool IsSourceLinkedToTargetWithIdentsRelevantForLibraryTypeHandling(ICoreObject sourceCoreObject, ICoreObject targetCoreObject);

        /// <summary>
        /// Gets the type operand idents linked to specific object.
        /// </summary>
        /// <param name="identManager">The identification manager.</param>
        /// <param name="linkTarget">The link target.</param>
        /// <returns></returns>
        IEnumerable<IIdent> GetTypeOperandIdentsLinkedToSpecificObject(IIdentManager identManager, ICoreObject linkTarget);

        /// <summary>
        /// Determines whether [is ident relevant for library types] [the specified ident].
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <returns></returns>
        bool IsIdentRelevantForLibraryTypes(IIdent ident);


        /// <summary>
        /// Determines whether [is ident relevant for library types] [the specified ident].
        /// </summary>
        /// <param name="ident">The ident.</param>
        /// <returns></returns>
        bool IsIdentRelevantForLibraryTypes(TypeLibElementDependency ident);

        /// <summary>
        /// Relinks the type operands from source to target. 
        /// Looks for all idents relevant for library types in the source core object and replaces all references the source core objects with ones to the target core object. 
        /// This fixup is needed for all binary data which depends on the linked objects.
        /// </summary>
        /// <param name="sourceCoreObject">The source core object.</param>
        /// <param name="targetCoreObject">The target core object.</param>
        /// <param name="insideCopy">Determines if the relinking will be done inside the copy object</param>
        void RelinkTypeOperandsFromSourceToTarget(ICoreObject sourceCoreObject, ICoreObject targetCoreObject, bool insideCopy = false);

        /// <summary>
        /// Relinks the data blocks from source to target.
        /// Looks for all idents relevant for library types in the given collection objects and replaces all references the source core objects with ones to the target core object. 
        /// This fixup is needed for all binary data which depends on the linked objects.
        /// </summary>
        /// <param name="dataBlockCoreObjects">The data block core objects.</param>
        /// <param name="sourceCoreObject">The source core object.</param>
        /// <param name="targetCoreObject">The target core object.</param>
        void RelinkDataBlocksFromSourceToTarget(ICoreObjectCollection dataBlockCoreObjects, ICoreObject sourceCoreObject, ICoreObject targetCoreObject);
        
        /// <summary>
        /// Relinks the tags from source to target.
        /// Looks for all idents relevant for library types in the given collection objects and replaces all references the source core objects with ones to the target core object. 
        /// This fixup is needed for all binary data which depends on the linked objects.
        /// </summary>
        /// <param name="tagCoreObjects">The tag core objects.</param>
        /// <param name="sourceCoreObject">The source core object.</param>
        /// <param name="targetCoreObject">The target core object.</param>
        void RelinkTagsFromSourceToTarget(ICoreObjectCollection tagCoreObjects, ICoreObject sourceCoreObject, ICoreObject targetCoreObject);


        /// <summary>
        /// Tries the relink core object from source to target.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="sourceCoreObject">The source core object.</param>
        /// <param name="targetCoreObject">The target core object.</param>
        /// <param name="relationName">Name of the relation.</param>
        /// <returns></returns>
        bool TryRelinkCoreObjectFromSourceToTarget(ICoreObject coreObject, ICoreObject sourceCoreObject, ICoreObject targetCoreObject, string relationName);

        /// <summary>
        /// Tries the get structural change relevant dependents except immediate dependents recursive.
        /// </summary>
        /// <param name="blockCoreObject">The block core object.</param>
        /// <returns>List&lt;Siemens.Automation.CommonServices.Library.IVersionObject&gt;.</returns>
        List<IVersionObject> TryGetStructuralChangeRelevantDependentsExceptImmediateDependentsRecursive(ICoreObject blockCoreObject);

    }
}
