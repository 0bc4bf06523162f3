/*
 * Collects the core objects that idents under the ident manager root point to, such as blocks and
 * types, tags, tag constants and instruction proxies, and maps an external object back to the
 * RefIds of the idents that refer to it. Blocks and tags come from two sources in turn: a query
 * built by CreateQueryExpression over the root's ident core objects, then the root's linked
 * objects for one relation. Every public method is a lazy iterator, so no query runs and no
 * registration is made until the first MoveNext. Collections, enumerators and the ident manager
 * registration are released when enumeration ends or the caller disposes the enumerator.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage {
    using Automation.DomainModel;
    using Automation.DomainServices;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Filter;
    using DOL.Context.Interfaces;
    using DOL.Utilities;
    using DOLExternal.DependencyStructures;
    using DOLExternal.Factory;
    using DOLExternal.Utilities;
    using DOLExternal.Workflow;
    using DOLInternal.Ident;
    using Model.Blocks;
    using Model.Idents;
    using PlcLanguages.Extensions;
    using PlcLanguages.Utilities.Toolbox;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Automation.ObjectFrame.Core;
    using DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Utilities;

    /// <summary>
    /// Holds no state besides the context and its root, so each call runs its queries again from
    /// scratch.
    /// </summary>
    internal sealed class IdentManagerExternalReferenceAccess : IIdentManagerExternalReferenceAccess {
        internal IdentManagerExternalReferenceAccess(IIdentManagerContextInternal context) {
            if(context == null) {
                throw new ArgumentNullException("context");
            }
            this.m_Context = context;
            // The root is cached once here, and every query uses it as the context object, so the
            // root must not change for the life of this instance.
            this.m_IdentCoreObjectParent = context.IdentManagerRoot;
        }

        public IEnumerable<ICoreObject> GetReferencedBlocksAndTypes() {
            IQueryExpression queryExpression = this.CreateQueryExpression("TypeOperandData", "TypeOperandToProgramObject", this.m_IdentCoreObjectParent);
            // The query collection is disposed only after its last item has been yielded, or when
            // the caller disposes the enumerator early.
            using(ICoreObjectCollection referencedObject = this.m_IdentCoreObjectParent.Context.GetCoreObjectCollection(queryExpression, new ICoreObject[] { this.m_IdentCoreObjectParent}, CollectionFlag.None)) {
                foreach(ICoreObject coreObject in referencedObject) {
                    yield return coreObject;
                }
            }
            // Linked objects follow the query results with no removal of duplicates, so an object
            // reached both ways is yielded twice.
            using(IEnumerator<ICoreObject> enumerator2 = this.m_Context.IdentManagerRoot.EnumerateLinkedObjects_ThenDispose(IdentContainerData.TypeOperandToProgramObj).GetEnumerator()) {
                while(enumerator2.MoveNext()) {
                    yield return enumerator2.Current;
                }
            }
        }

        public IEnumerable<ICoreObject> GetReferencedTags() {
            // The same two-step pattern as for blocks, here following simple access idents to
            // their tag data.
            IQueryExpression queryExpression = this.CreateQueryExpression("SimpleAccData", "SimpleAccDataToTagData", this.m_IdentCoreObjectParent);
            using(ICoreObjectCollection referencedObject = this.m_IdentCoreObjectParent.Context.GetCoreObjectCollection(queryExpression, new ICoreObject[] { this.m_IdentCoreObjectParent}, CollectionFlag.None)) {
                foreach(ICoreObject coreObject in referencedObject) {
                    yield return coreObject;
                }
            }
            using(IEnumerator<ICoreObject> enumerator2 = this.m_Context.IdentManagerRoot.EnumerateLinkedObjects_ThenDispose(IdentContainerData.SimpleAccessDataToTagData).GetEnumerator()) {
                while(enumerator2.MoveNext()) {
                    yield return enumerator2.Current;
                }
            }
        }

        /// <summary>
        /// Tag constants come only from the root's link relation; no query is run for them.
        /// </summary>
        public IEnumerable<ICoreObject> GetReferencedTagContants() {
            using(IEnumerator<ICoreObject> enumerator = this.m_Context.IdentManagerRoot.EnumerateLinkedObjects_ThenDispose(IdentContainerData.GlobalConstDataToTagData).GetEnumerator()) {
                while(enumerator.MoveNext()) {
                    yield return enumerator.Current;
                }
            }
        }

        public IEnumerable<ICoreObject> GetReferencedInstructionProxies() {
            using(IEnumerator<ICoreObject> enumerator = this.m_Context.IdentManagerRoot.EnumerateLinkedObjects_ThenDispose(IdentContainerData.InstructionToInstrProxy).GetEnumerator()) {
                while(enumerator.MoveNext()) {
                    yield return enumerator.Current;
                }
            }
        }

        /// <summary>
        /// The null check sits inside an iterator, so the ArgumentNullException is raised on the
        /// first MoveNext, not when the method is called.
        /// </summary>
        public IEnumerable<int> GetIdentRefIds_ForExternalObject(ICoreObject externalObject) {
            if(externalObject == null) {
                throw new ArgumentNullException("externalObject");
            }
            IIdentManagerFactory identManagerFactory = externalObject.LoadIdentManagerFactory();
            IIdentManagerExternal identManager = identManagerFactory.GetBusinessLogicIdentManager(this.m_Context.ContextObject, this.m_Context.ExternalContext.ContextProviderGuid);
            // The registration stays in place until enumeration finishes or is disposed, so a
            // caller that stops early must dispose the enumerator to release it.
            using(identManager.Register(IdentManagerRegisterMode.ExternalGui)) {
                // The type checks are independent ifs rather than else-ifs, so an object that
                // passes more than one check gets the ids from each matching branch, in the order
                // written.
                if(externalObject.IsTypeOf(typeof(SimaticConstantTagData))) {
                    IEnumerable<IConstant> identsByType = from i in identManager.GetIdentsByType(typeof(IGlobalConstant), false, IdentSearchMode.GlobalContext)
                                                           select (IConstant)i;
                    foreach(IConstant identInstance in identsByType) {
                        if(identInstance.TagRef == externalObject) {
                            yield return identInstance.RefId;
                        }
                    }
                }
                if(externalObject.IsTypeOf(typeof(EAMTZTagData))) {
                    IEnumerable<ISimpleAccess> simpleAccesses = from i in identManager.GetIdentsByType(typeof(ISimpleAccess), false,IdentSearchMode.GlobalContext)
                                                                         select (ISimpleAccess)i;
                    foreach(ISimpleAccess identInstance2 in simpleAccesses) {
                        // Idents with no TagBL are skipped, because null is compared with the
                        // external object instead of calling GetCoreObject.
                        if(((identInstance2.TagBL != null) ? identInstance2.TagBL.GetCoreObject() : null) == externalObject) {
                            yield return identInstance2.RefId;
                        }
                    }
                    // Structured tag accesses are checked after simple accesses, so their RefIds
                    // come later in the sequence for the same tag.
                    IEnumerable<IStructuredTagAccess> identsByType = from i in identManager.GetIdentsByType(typeof(IStructuredTagAccess), false, IdentSearchMode.GlobalContext)
                                                                         select (IStructuredTagAccess)i;
                    foreach(IStructuredTagAccess identInstance3 in identsByType) {
                        if(((identInstance3.TagBL != null) ? identInstance3.TagBL.GetCoreObject() : null) == externalObject) {
                            yield return identInstance3.RefId;
                        }
                    }
                }
                // An exact type match is used here, while data blocks below match any derived type
                // through IsTypeOf.
                if(externalObject.IsExactTypeOf(CodeBlockData.TypeId)) {
                    IEnumerable<IFBBlock> identsByType = from i in identManager.GetIdentsByType(typeof(IFBBlock), false, IdentSearchMode.GlobalContext)
                                                                select (IFBBlock)i;
                    foreach(IFBBlock identInstance4 in identsByType) {
                        if(identInstance4.GetBlock() == externalObject) {
                            yield return identInstance4.RefId;
                        }
                    }
                    IEnumerable<IFCBlock> identsByType2 = from i in identManager.GetIdentsByType(typeof(IFCBlock), false, IdentSearchMode.GlobalContext)
                                                                select (IFCBlock)i;
                    foreach(IFCBlock identInstance5 in identsByType2) {
                        if(identInstance5.GetBlock() == externalObject) {
                            yield return identInstance5.RefId;
                        }
                    }
                }
                if(externalObject.IsTypeOf(typeof(DataBlockData))) {
                    IEnumerable<IAufDBBlock> identsByType3 = from i in identManager.GetIdentsByType(typeof(IAufDBBlock), false, IdentSearchMode.GlobalContext)
                                                                         select (IAufDBBlock)i;
                    foreach(IAufDBBlock identInstance6 in identsByType3) {
                        if(identInstance6.GetBlock() == externalObject) {
                            yield return identInstance6.RefId;
                        }
                    }
                    IEnumerable<IDepDBBlock> identsByType4 = from i in identManager.GetIdentsByType(typeof(IDepDBBlock), false, IdentSearchMode.GlobalContext)
                                                                                  select (IDepDBBlock)i;
                    foreach(IDepDBBlock identInstance7 in identsByType4) {
                        if(identInstance7.GetBlock() == externalObject) {
                            yield return identInstance7.RefId;
                        }
                    }
                }
                if(externalObject.IsExactTypeOf(UserTypeData.TypeId)) {
                    IEnumerable<IDataTypeBlock> identsByType5 = from i in identManager.GetIdentsByType(typeof(IDataTypeBlock), false, IdentSearchMode.GlobalContext)
                                                                         select (IDataTypeBlock)i;
                    foreach(IDataTypeBlock identInstance8 in identsByType5) {
                        if(identInstance8.GetBlock() == externalObject) {
                            yield return identInstance8.RefId;
                        }
                    }
                }
                if(externalObject.IsExactTypeOf(IECPLInstructionProxyData.TypeId)) {
                    IEnumerable<IInstruction> identsByType6 = from i in identManager.GetIdentsByType(typeof(IInstruction), false, IdentSearchMode.GlobalContext)
                                                                     select (IInstruction)i;
                    foreach(IInstruction identInstance9 in identsByType6) {
                        // Every IInstruction returned must also implement IInstructionInternal, or
                        // this cast throws InvalidCastException in the middle of enumeration.
                        IInstructionInternal instructionInternal = (IInstructionInternal)identInstance9;
                        if(instructionInternal.GetLinkedLibraryProxy() == externalObject) {
                            yield return identInstance9.RefId;
                        }
                    }
                }
            }
            yield break;
        }

        /// <summary>
        /// Adds the namespace imports at the start of the query so that type names in its later
        /// clauses can be written unqualified; each part ends with a space so the clauses stay
        /// apart.
        /// </summary>
        private void AppendUsingsToQueryString(StringBuilder queryString) {
            queryString.Append("USING Siemens.Automation.DomainModel ");
            queryString.Append("USING Siemens.Automation.ObjectFrame ");
            queryString.Append("USING Siemens.Automation.ObjectFrame.Core ");
            queryString.Append("USING Siemens.Simatic.Lang.Model.Blocks ");
            queryString.Append("USING Siemens.Simatic.Lang.Model.Idents ");
            queryString.Append("USING Siemens.Automation.DomainServices.CommonTypeSystem ");
        }

        /// <summary>
        /// Builds a query that starts at the given parent, typed by its full type name, steps to
        /// its ident core objects filtered by identTypeFilter, follows identRelation and selects
        /// the objects reached. For example, ("SimpleAccData", "SimpleAccDataToTagData", root)
        /// gives the imports, then "SELECT referencedObject.OBJECTS FROM OBJECTS (&lt;root
        /// type&gt;) contextObject, contextObject-&gt;IdentCoreObjects&lt;SimpleAccData&gt; ident,
        /// ident-&gt;SimpleAccDataToTagData referencedObject".
        /// </summary>
        private IQueryExpression CreateQueryExpression(string identTypeFilter, string identRelation, ICoreObject identCoreObjectParent) {
            StringBuilder stringBuilder = new StringBuilder();
            this.AppendUsingsToQueryString(stringBuilder);
            stringBuilder.AppendFormat("SELECT referencedObject.OBJECTS FROM OBJECTS ({0}) contextObject, ", identCoreObjectParent.GetObjectType().FullName);
            stringBuilder.AppendFormat("contextObject->IdentCoreObjects<{0}> ident, ", identTypeFilter);
            stringBuilder.AppendFormat("ident->{0} referencedObject", identRelation);
            // The query is created on the cached root's context; both callers pass that same root
            // as identCoreObjectParent.
            return this.m_IdentCoreObjectParent.Context.CreateQuery(stringBuilder.ToString());
        }

        private readonly IIdentManagerContextInternal m_Context;
        private readonly ICoreObject m_IdentCoreObjectParent;
    }
}
