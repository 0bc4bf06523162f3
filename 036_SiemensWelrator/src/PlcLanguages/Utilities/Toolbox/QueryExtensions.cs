/*
 * Builds query-language text and runs it against a controller target's object context to find
 * blocks, instruction proxies, folders and targets, and offers relation-walking alternatives that
 * need no query text. On the string path, SelectBlocks composes a SELECT over the target's
 * SWObjectsBelongingToMe relation filtered by type names, and RunQuery compiles it in the target's
 * context and copies the results into an array. The VELVOTROInfo overloads check and unwrap
 * ControllerTarget, delegate to the ICoreObject overloads, and convert results with ToIECPLObject.
 * Target discovery queries derived ControllerTargetData objects, optionally joined to folders of
 * given subtypes, then deduplicates and filters them. Folder lookups run through GetIepclFolder,
 * FindBySubType and Find, which scan non-deleted linked objects; no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.IPI.Core.Model;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    /// <summary>
    /// Queries core objects
    /// </summary>
    public static class QueryExtensions
    {
        /// <summary>
        /// Query prefix that imports only the ObjectFrame namespace; EnumerateAllTargets pairs it
        /// with a fully qualified type name. Every prefix constant ends with a space, so a SELECT
        /// clause can be appended directly.
        /// </summary>
        public const string UseCoreModel = 
            "USING Siemens.Automation.ObjectFrame ";

        /// <summary>
        /// Prefix used by both SelectBlocks overloads, whose type filters name block types such as
        /// CodeBlockData without a namespace.
        /// </summary>
        public const string UseIecplModel = 
            "USING Siemens.Automation.ObjectFrame " +
            " USING Siemens.Simatic.Lang.Model.Blocks" +
            " USING Siemens.Simatic.Lang.Model.Idents" +
            " USING Siemens.Simatic.Lang.Model.Structures" +
            " USING Siemens.Simatic.Lang.Model.OOP ";

        /// <summary>
        /// The same clauses as UseIecplModel, followed by the DomainModel namespace.
        /// </summary>
        public const string UseDomainModel = 
            "USING Siemens.Automation.ObjectFrame " +
            " USING Siemens.Simatic.Lang.Model.Blocks" +
            " USING Siemens.Simatic.Lang.Model.Idents" +
            " USING Siemens.Simatic.Lang.Model.Structures" +
            " USING Siemens.Simatic.Lang.Model.OOP" +
            " USING Siemens.Automation.DomainModel ";

        /// <summary>
        /// The same clauses as UseDomainModel, followed by the HwConfiguration.Model namespace.
        /// </summary>
        public const string UseAllModels = 
            "USING Siemens.Automation.ObjectFrame " +
            " USING Siemens.Simatic.Lang.Model.Blocks" +
            " USING Siemens.Simatic.Lang.Model.Idents" +
            " USING Siemens.Simatic.Lang.Model.Structures" +
            " USING Siemens.Simatic.Lang.Model.OOP" +
            " USING Siemens.Automation.DomainModel" +
            " USING Siemens.Simatic.HwConfiguration.Model ";

        /// <summary>
        /// Runs query against a target
        /// </summary>
        /// <param name="queryTarget"></param>
        /// <param name="queryText"></param>
        /// <returns></returns>
        public static IEnumerable<ICoreObject> RunQuery(this ICoreObject queryTarget, string queryText)
        {
            // Checked before Context is dereferenced, so a null target raises
            // ArgumentNullException instead of NullReferenceException.
            if (queryTarget == null)
                throw new ArgumentNullException(nameof(queryTarget));

            // The text is compiled in the target's own context and then passed to the expression
            // overload, so each call with a string builds a new query.
            var query = queryTarget.Context.CreateQuery(queryText);
            return RunQuery(queryTarget, query);
        }

        /// <summary>
        /// Runs query against a target
        /// </summary>
        /// <param name="queryTarget"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public static IEnumerable<ICoreObject> RunQuery(this ICoreObject queryTarget, IQueryExpression query)
        {
            // The same null rule as the string overload, since this overload is also called
            // directly with a prepared expression.
            if (queryTarget == null)
                throw new ArgumentNullException(nameof(queryTarget));

            // The enumerator is disposed when this method returns, so the results are copied
            // before that and callers iterate the copy.
            using (var enumerator = queryTarget.Context.GetQueryEnumerator(query, new[] { queryTarget }))
            {
                // ToArray reads every element while the enumerator is still open.
                return enumerator.Cast<ICoreObject>().ToArray();
            }
        }


        /// <summary>
        /// Selects all blocks recursively relative to the controller target
        /// </summary>
        /// <param name="controllerTarget"></param>
        /// <returns></returns>
        public static string SelectAllBlocks(this ICoreObject controllerTarget)
        {
            // Passes three type names, which SelectBlocks joins into the filter
            // <UserTypeData,DataBlockData,CodeBlockData>.
            return SelectBlocks(controllerTarget, 
                "UserTypeData", "DataBlockData", "CodeBlockData");
        }

        /// <summary>
        /// Selects all blocks which can have an tasks assignment
        /// </summary>
        /// <param name="controllerTarget"></param>
        /// <returns></returns>
        public static string SelectCodeBlocks(this ICoreObject controllerTarget)
        {
            // With no type names, SelectBlocks falls back to CodeBlockData only.
            return SelectBlocks(controllerTarget);
        }

        /// <summary>
        /// Selects blocks recursively
        /// </summary>
        /// <param name="controllerTarget"></param>
        /// <param name="types"></param>
        /// <returns></returns>
        public static string SelectBlocks(this ICoreObject controllerTarget,
            params string[] types)
        {
            if (controllerTarget == null)
                throw new ArgumentNullException(nameof(controllerTarget));

            // A null or empty params array defaults to CodeBlockData; otherwise names are joined
            // with commas and no spaces. For example, ("DataBlockData", "UserTypeData") gives
            // "DataBlockData,UserTypeData", and a single already-joined string passes through
            // unchanged.
            var typesString = types == null || types.Length == 0 ? 
                "CodeBlockData" : string.Join(",", types);

            // Example result: UseIecplModel + "SELECT block.OBJECTS FROM OBJECTS (<target type
            // full name>) ta,  ta->SWObjectsBelongingToMe<CodeBlockData> block". The target's
            // runtime type is written into the FROM clause, and RunQuery supplies the target
            // itself as the start object of the enumerator.
            var select =  UseIecplModel
                          + "SELECT block.OBJECTS FROM OBJECTS ("+ controllerTarget.GetObjectType().FullName + ") ta, "
                          + " ta->SWObjectsBelongingToMe" +
                          $"<{typesString}> block";
            return select;
        }

        /// <summary>
        /// Runs query and returns blocks recursively
        /// </summary>
        /// <param name="controllerTarget"></param>
        /// <param name="types"></param>
        /// <returns></returns>
        public static IEnumerable<ICoreObject> QueryBlocks(this ICoreObject controllerTarget,
            params string[] types)
        {
            // Builds the text and runs it in one step; because the string overload is used, the
            // query is created again on every call.
            return RunQuery(controllerTarget, SelectBlocks(controllerTarget, types));
        }

        /// <summary>
        /// Selects blocks linked underneath any folder
        /// </summary>
        /// <typeparam name="T">Select the minimum type which are relevant</typeparam>
        /// <param name="plc"></param>
        /// <param name="includeSdtFbt"></param>
        /// <returns></returns>
        public static string SelectBlocks<T>(this VELVOTROInfo plc, bool includeSdtFbt = false)
            where T : IIECPLObject
        {
            // A null plc and a plc with a null ControllerTarget both raise ArgumentNullException
            // naming plc.
            if (plc?.ControllerTarget == null)
                throw new ArgumentNullException(nameof(plc));

            // Uses the same mapping from T as QueryBlocks<T>, so this text selects what
            // QueryBlocks<T> runs.
            var typesString = BuildTypeFilter<T>(includeSdtFbt);
            
            var miniModel = UseIecplModel;
            // Differs from the non-generic SelectBlocks only in that the type filter comes from T
            // and includeSdtFbt instead of a params list.
            var select = miniModel + $"SELECT block.OBJECTS FROM OBJECTS ({plc.ControllerTarget.GetObjectType().FullName}) ta, " +
                         $" ta->SWObjectsBelongingToMe<{typesString}> block";
            return select;
        }

        /// <summary>
        /// Creates a query in the context of the controller target
        /// </summary>
        /// <param name="plc"></param>
        /// <param name="queryText"></param>
        /// <param name="prepareQuery"></param>
        /// <returns></returns>
        public static IQueryExpression CreateQuery(this VELVOTROInfo plc, string queryText, bool prepareQuery = false)
        {
            // The query is created in ControllerTarget's context, which the RunQuery overloads for
            // plc also use when they execute it.
            if (plc?.ControllerTarget == null)
                throw new ArgumentNullException(nameof(plc));

            var context = plc.ControllerTarget.Context;
            var query = context.CreateQuery(queryText);
            // PrepareQuery is called on the same context only when requested; otherwise the
            // expression is returned exactly as CreateQuery built it.
            if (prepareQuery)
            {
                context.PrepareQuery(query);
            }

            return query;
        }

        /// <summary>
        /// Runs query against a target
        /// </summary>
        /// <param name="plc"></param>
        /// <param name="queryText"></param>
        /// <returns></returns>
        public static IEnumerable<IIECPLObject> RunQuery(this VELVOTROInfo plc, string queryText)
        {
            if (plc?.ControllerTarget == null)
                throw new ArgumentNullException(nameof(plc));

            // The ICoreObject overload has already copied the results into an array; ToIECPLObject
            // converts those core objects.
            return plc.ControllerTarget.RunQuery(queryText).ToIECPLObject();
        }

        /// <summary>
        /// Runs query against a target
        /// </summary>
        /// <param name="plc"></param>
        /// <param name="query"></param>
        /// <returns></returns>
        public static IEnumerable<IIECPLObject> RunQuery(this VELVOTROInfo plc, IQueryExpression query)
        {
            if (plc?.ControllerTarget == null)
                throw new ArgumentNullException(nameof(plc));

            // Same as the string overload, but a caller can reuse an expression built once with
            // CreateQuery.
            return plc.ControllerTarget.RunQuery(query).ToIECPLObject();
        }


        /// <summary>
        /// Runs query and returns blocks linked underneath any folder
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="plc"></param>
        /// <param name="includeSdtFbt"></param>
        /// <returns></returns>
        public static IEnumerable<T> QueryBlocks<T>(
            this VELVOTROInfo plc, bool includeSdtFbt = false)
            where T : IIECPLObject
        {
            // Validated here as well, because ControllerTarget is dereferenced before any nested
            // check runs.
            if (plc?.ControllerTarget == null)
                throw new ArgumentNullException(nameof(plc));

            var typesString = BuildTypeFilter<T>(includeSdtFbt);
            // The joined filter goes in as one params element, which SelectBlocks leaves
            // unchanged. OfType<T> then drops converted objects that are not T. For example, with
            // T = IPlusDataBlock the query returns every DataBlockData object, and only those
            // implementing IPlusDataBlock are kept.
            return plc.ControllerTarget.QueryBlocks(typesString).ToIECPLObject().OfType<T>();
        }

        /// <summary>
        /// Compares T by exact type equality, so an interface not listed here, even one derived
        /// from IBlock, falls to the CodeBlockData default. includeSdtFbt only has an effect when T
        /// is IIECPLObject itself.
        /// </summary>
        private static string BuildTypeFilter<T>(bool includeSdtFbt) where T : IIECPLObject
        {
            string typesString;
            var type = typeof(T);
            if (type == typeof(IIECPLObject))
            {
                typesString =
                    "CodeBlockData" +
                    ",DataBlockData" +
                    ",UserTypeData";
                // Adds SystemDatatypeData and FunctionBlockTemplateData, giving five type names in
                // total.
                if (includeSdtFbt)
                {
                    typesString +=
                        ",SystemDatatypeData" +
                        ",FunctionBlockTemplateData";
                }
            }
            else if (type == typeof(IBlock))
            {
                // Code and data blocks only; user types are left out.
                typesString = "CodeBlockData,DataBlockData";
            }
            else if (type == typeof(IDataBlock) || type == typeof(IPlusDataBlock))
            {
                // Both data block interfaces share one stored type; QueryBlocks<T> then tells them
                // apart with OfType.
                typesString = "DataBlockData";
            }
            else if (type == typeof(IUserDataType))
            {
                typesString = "UserTypeData";
            }
            else
            {
                // Default for any other T, including specific code-block interfaces.
                typesString = "CodeBlockData";
            }

            return typesString;
        }

        /// <summary>
        /// Selects the same object types as QueryBlocks&lt;T&gt; for the same T. Instead of
        /// building query text, it follows the SWObjectsBelongingToMe relation directly with
        /// object-type infos, and then converts and filters the results by T in the same way.
        /// </summary>
        public static IEnumerable<T> EnumerateBlocks<T>(
            this VELVOTROInfo plc, bool includeSdtFbt = false)
            where T : IIECPLObject
        {
            var controllerTarget = plc?.ControllerTarget;
            if (controllerTarget == null)
                throw new ArgumentNullException(nameof(plc));

            // Type infos are resolved from the controller target's own metadata, so they belong to
            // the same context as the objects being walked.
            var objectTypes = BuildObjectTypeFilter<T>(controllerTarget.Context.Meta, includeSdtFbt);
            return CoreExtensions.EnumerateLinkedObjects(controllerTarget, BaseTargetData.SWObjectsBelongingToMe, objectTypes)
                .ToIECPLObject()
                .OfType<T>();
        }

        /// <summary>
        /// Each branch mirrors BuildTypeFilter, which keeps the query path and the relation path in
        /// agreement. A type added to one method must be added to the other, or
        /// QueryBlocks&lt;T&gt; and EnumerateBlocks&lt;T&gt; will return different sets.
        /// </summary>
        private static IObjectTypeInfo[] BuildObjectTypeFilter<T>(IMetaInfo meta, bool includeSdtFbt) where T : IIECPLObject
        {
            IObjectTypeInfo[] objectTypes;
            var type = typeof(T);

            if (type == typeof(IIECPLObject))
            {
                // Five type infos with includeSdtFbt, and three without it, in the same order as
                // the query filter.
                objectTypes = includeSdtFbt?
                    new IObjectTypeInfo[]
                    {
                        meta.GetObjectType(CodeBlockData.TypeId),
                        meta.GetObjectType(DataBlockData.TypeId),
                        meta.GetObjectType(UserTypeData.TypeId),
                        meta.GetObjectType(SystemDatatypeData.TypeId),
                        meta.GetObjectType(FunctionBlockTemplateData.TypeId)
                    }:
                    new IObjectTypeInfo[]
                    {
                        meta.GetObjectType(CodeBlockData.TypeId),
                        meta.GetObjectType(DataBlockData.TypeId),
                        meta.GetObjectType(UserTypeData.TypeId)
                    };
            }
            else if (type == typeof(IBlock))
            {
                objectTypes = new IObjectTypeInfo[]
                    {
                        meta.GetObjectType(CodeBlockData.TypeId),
                        meta.GetObjectType(DataBlockData.TypeId),
                    };
            }
            else if (type == typeof(IDataBlock) || type == typeof(IPlusDataBlock))
            {
                objectTypes = new IObjectTypeInfo[]
                    {
                        meta.GetObjectType(DataBlockData.TypeId)
                    };
            }
            else if (type == typeof(IUserDataType))
            {
                objectTypes = new IObjectTypeInfo[]
                    {
                        meta.GetObjectType(UserTypeData.TypeId)
                    };
            }
            else
            {
                objectTypes = new IObjectTypeInfo[]
                    {
                        meta.GetObjectType(CodeBlockData.TypeId)
                    };
            }

            return objectTypes;
        }

        /// <summary>
        /// Select all controller instruction proxies for a controller target
        /// </summary>
        /// <param name="controllerTarget"></param>
        /// <returns></returns>
        public static ICoreObject[] QueryInstructionProxies(this ICoreObject controllerTarget)
        {
            // The only check; a target without a program blocks folder fails later, inside
            // GetProgramBlocksFolder.
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }

            // Type info for the instruction proxy type, taken from the target context's metadata.
            var It = controllerTarget.Context.Meta.GetObjectType(IECPLInstructionProxyData.TypeId);
            var relation = CoreObject.Children;
            
            // Proxies are read only as direct Children of the program blocks folder, with an exact
            // type match and deleted objects excluded. GetProgramBlocksFolder throws
            // InvalidOperationException if that folder is missing.
            using (ICoreObjectCollection result =
                controllerTarget.GetProgramBlocksFolder()
                    .GetLinkedObjects(relation, It, 
                        GetLinkedObjectsFlags.TypesMatchExactly | GetLinkedObjectsFlags.ExcludeDeleted))
            {
                // Copies the proxies into an array before the collection is disposed.
                return result.ToArray();
            }
        }
        
        /// <summary>
        /// Query all controller targets and mobile targets
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static IEnumerable<ICoreObject> EnumerateAllTargets(this ICoreContext context)
        {
            // Because this is an iterator method, the null check runs only when enumeration
            // begins, not when the method is called.
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // DERIVED also matches subtypes of S7ControllerTargetData. The type is fully qualified
            // because UseCoreModel imports only the ObjectFrame namespace.
            const string select = UseCoreModel +
                                  "SELECT target.OBJECTS " +
                                  "FROM DERIVED(Siemens.Simatic.HwConfiguration.Model.S7ControllerTargetData) target";
            IQueryExpression q = context.CreateQuery(select);
            // Results are yielded lazily. The collection stays open until enumeration finishes or
            // the caller disposes the enumerator, so the context must stay usable while iterating.
            using (var targetCollection = context.GetCoreObjectCollection(q))
            {
                foreach (var target in targetCollection)
                {
                    yield return target;
                }
            }
        }

        /// <summary>
        /// Query all Controller targets and Mobile4Target targets of a given persistence
        /// </summary>
        /// <param name="persistence"></param>
        /// <returns></returns>
        public static ICoreObject[] GetAllSplInitializedTargetsInProjectAndLibrary(this ICorePersistence persistence)
        {
            if (persistence == null)
                throw new ArgumentNullException(nameof(persistence));

            var meta = persistence.Meta;

            // A target qualifies when any of its folders has one of these six subtypes, the same
            // list that IsSplInitializedTarget checks.
            string whereClause = "WHERE folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'ProgramBlocksFolder' " +
                                 "OR folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'ControllerDataTypeFolder' " +
                                 "OR folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'TechnologicalParamFolder' " +
                                 "OR folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'WatchtablesFolder' " +
                                 "OR folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'ControllerTagsFolder' " +
                                 "OR folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'ProgramUnitsFolder' ";
            
            // The join yields one row per matching folder, so a target with, for example, both a
            // ProgramBlocksFolder and a WatchtablesFolder appears twice before Distinct.
            var select = "SELECT target.OBJECTS FROM DERIVED(" + ControllerTargetData.FullName + ") target, " +
                         "target->" + meta.GetRelation(Siemens.Automation.DomainModel.TargetData.Folders).FullName + " folder " + 
                         whereClause;
            
            // Created through the persistence but executed through its ProjectContext.
            IQueryExpression q = persistence.CreateQuery(select);

            using (var targetCollection = persistence.ProjectContext.GetCoreObjectCollection(q))
            {
                // Distinct collapses the duplicates from the folder join. The filter then removes
                // IECPL-disabled targets and IPIControllerTargetData targets, matching the rules
                // in IsSplInitializedTarget.
                return targetCollection
                    .Cast<ICoreObject>()
                    .Distinct()
                    .Where(t => !t.IsIECPLDisabled() && !t.IsTypeOf(typeof(IPIControllerTargetData)))
                    .ToArray();
            }
        }

        /// <summary>
        /// Query all Controller targets and Mobile4Target targets of a given persistence
        /// </summary>
        /// <param name="persistence"></param>
        /// <returns></returns>
        public static ICoreObject[] GetAllTargetsInProjectAndLibrary(this ICorePersistence persistence)
        {
            if (persistence == null)
                throw new ArgumentNullException(nameof(persistence));

            var meta = persistence.Meta;

            string whereClause =
                "WHERE folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'ProgramBlocksFolder' " +
                "OR folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'ControllerDataTypeFolder' " +
                "OR folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'TechnologicalParamFolder' " +
                "OR folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'WatchtablesFolder' " +
                "OR folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'ControllerTagsFolder' " +
                "OR folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'ProgramUnitsFolder' ";

            var select = "SELECT target.OBJECTS FROM DERIVED(" + ControllerTargetData.FullName + ") target, " +
                         "target->" + meta.GetRelation(Siemens.Automation.DomainModel.TargetData.Folders).FullName + " folder " + whereClause;

            IQueryExpression q = persistence.CreateQuery(select);

            using (var targetCollection = persistence.ProjectContext.GetCoreObjectCollection(q))
            {
                // Deduplicated only: unlike the method above, disabled and IPIControllerTargetData
                // targets are kept.
                return targetCollection.Cast<ICoreObject>().Distinct().ToArray();
            }
        }

        /// <summary>
        /// Query all Unit targets of a given persistence
        /// </summary>
        /// <param name="persistence"></param>
        /// <returns></returns>
        [Obsolete("The management of groups of unit targets is discontinued, you can use GetAllSplInitializedTargetsInProjectAndLibrary instead")]
        public static ICoreObject[] GetAllSplInitializedUnitTargetsInProject(this ICorePersistence persistence)
        {
            if (persistence == null)
                throw new ArgumentNullException(nameof(persistence));

            var meta = persistence.Meta;
            
            // Only targets with a ProgramUnitsFolder qualify; the later filters are the same as in
            // GetAllSplInitializedTargetsInProjectAndLibrary.
            string whereClause =
                "WHERE folder." + typeof(ICoreAttributes).FullName + ".Subtype = 'ProgramUnitsFolder' ";

            var select = "SELECT target.OBJECTS FROM DERIVED(" + ControllerTargetData.FullName + ") target, " +
                         "target->" + meta.GetRelation(Siemens.Automation.DomainModel.TargetData.Folders).FullName + " folder " + whereClause;

            // This query is created on ProjectContext, the same context that executes it.
            IQueryExpression q = persistence.ProjectContext.CreateQuery(select);

            using (var targetCollection = persistence.ProjectContext.GetCoreObjectCollection(q))
            {
                return targetCollection
                    .Cast<ICoreObject>()
                    .Distinct()
                    .Where(t=>!t.IsIECPLDisabled() && !t.IsTypeOf(typeof(IPIControllerTargetData)))
                    .ToArray();
            }
        }

        /// <summary>
        /// Returns true if the core object is an initialized ControllerTarget or Mobile4Target
        /// </summary>
        /// <param name="coreObject"></param>
        /// <returns></returns>
        public static bool IsSplInitializedTarget(this ICoreObject coreObject)
        {
            // Cheap type checks run first, so the folder scan only happens for controller targets
            // that are not IPIControllerTargetData.
            if (coreObject == null || !coreObject.IsTypeOf(typeof(ControllerTargetData)) ||
                coreObject.IsTypeOf(typeof(IPIControllerTargetData)))
            {
                return false;
            }

            // If target does not have PLC structure folder, then it is not initialized or compatible target
            if (!HasAnyFolder(coreObject,
                "ProgramBlocksFolder",
                "ControllerDataTypeFolder",
                "TechnologicalParamFolder",
                "WatchtablesFolder",
                "ControllerTagsFolder",
                "ProgramUnitsFolder"))
            {
                return false;
            }

            // Checked last; a target with the right folders can still be rejected here.
            if (coreObject.IsIECPLDisabled())
                return false;

            return true;
        }

        /// <summary>
        /// Returns true when at least one folder linked through TargetData.Folders has a Subtype
        /// equal, case-sensitively, to one of the given names. No folders or no names gives false.
        /// The Subtype is read through the ICoreAttributes attribute set, the same attribute the
        /// target queries filter on.
        /// </summary>
        private static bool HasAnyFolder(ICoreObject coreObject, params string[] folderSubtypes)
        {
            using (var folders = coreObject.GetLinkedObjects(Siemens.Automation.DomainModel.TargetData.Folders))
            {
                // Any stops at the first matching folder; the folder collection is disposed after
                // the answer is known.
                return folders.Cast<ICoreObject>()
                    .Any(folder => folderSubtypes
                        .Any(subType => subType == folder.GetAttributeSet<ICoreAttributes>().Subtype));
            }
        }

        /// <summary>
        /// Queries every derived ControllerTargetData without a folder join and keeps those
        /// IsMddCacheRelevantTarget accepts. Unlike the Spl methods, targets are not required to
        /// have any PLC folders.
        /// </summary>
        public static ICoreObject[] GetAllMddCacheRelevantTargetsInProjectAndLibrary(this ICorePersistence persistence)
        {
            if (persistence == null)
                throw new ArgumentNullException(nameof(persistence));

            string select = "SELECT target.OBJECTS " +
                            $"FROM DERIVED({ControllerTargetData.FullName}) target";
            IQueryExpression q = persistence.CreateQuery(select);
            using (var targetCollection = persistence.ProjectContext.GetCoreObjectCollection(q))
            {
                return targetCollection.Cast<ICoreObject>()
                    .Where(coreObject => coreObject.IsMddCacheRelevantTarget())
                    .ToArray();
            }
        }

        /// <summary>
        /// Returns true if the core object is an enabled ControllerTarget relevant for the MDD cache
        /// </summary>
        /// <param name="coreObject"></param>
        /// <returns></returns>
        public static bool IsMddCacheRelevantTarget(this ICoreObject coreObject)
        {
            // The same rules as IsSplInitializedTarget without the folder check: null,
            // non-controller, IPIControllerTargetData and IECPL-disabled objects are rejected.
            if (coreObject == null)
            {
                return false;
            }

            if (!coreObject.IsTypeOf(typeof(ControllerTargetData)))
            {
                return false;
            }

            if (coreObject.IsTypeOf(typeof(IPIControllerTargetData)))
            {
                return false;
            }

            if (coreObject.IsIECPLDisabled())
                return false;

            return true;
        }
        
        /// <summary>
        /// Defaults to throwing when the folder is missing.
        /// </summary>
        public static ICoreObject GetProgramBlocksFolder(this ICoreObject folderParentCoreObject)
        {
            return folderParentCoreObject.GetProgramBlocksFolder(true);
        }

        public static ICoreObject GetProgramBlocksFolder(this ICoreObject folderParentCoreObject, bool throwOnError)
        {
            return folderParentCoreObject.GetIepclFolder("ProgramBlocksFolder", throwOnError);
        }

        /// <summary>
        /// Uses the default throwOnError, so a target without this folder raises
        /// InvalidOperationException.
        /// </summary>
        public static ICoreObject GetPlcDataTypesFolder(this ICoreObject folderParentCoreObject)
        {
            return folderParentCoreObject.GetIepclFolder("ControllerDataTypeFolder");
        }

        /// <summary>
        /// Also throws when the folder is missing.
        /// </summary>
        public static ICoreObject GetPlcTagTablesFolder(this ICoreObject folderParentCoreObject)
        {
            return folderParentCoreObject.GetIepclFolder("ControllerTagsFolder");
        }

        public static ICoreObject GetProgramUnitsFolder(this ICoreObject folderParentCoreObject)
        {
            // Returns null instead of throwing, since this folder may be absent.
            return folderParentCoreObject.GetIepclFolder("ProgramUnitsFolder", false);
        }

        /// <summary>
        /// Looks up the folder among the FolderParentData.Folders links by core subtype. When
        /// nothing matches, it throws InvalidOperationException with the subtype and target name,
        /// or returns null when throwOnError is false.
        /// </summary>
        public static ICoreObject GetIepclFolder(this ICoreObject controllerTarget, string iepclSystemFolderIdentifier, bool throwOnError = true)
        {
            if (controllerTarget == null)
                throw new ArgumentNullException(nameof(controllerTarget));

            var coreObject = controllerTarget.FindBySubType(FolderParentData.Folders, iepclSystemFolderIdentifier);
            if (coreObject == null && throwOnError)
            {
                throw new InvalidOperationException($"Cannot found {iepclSystemFolderIdentifier} below {controllerTarget.GetName()}");
            }

            return coreObject;
        }

        /// <summary>
        /// Finds the first core object matching the relation, type and predicate
        /// </summary>
        /// <param name="coreObject"></param>
        /// <param name="relation"></param>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public static ICoreObject Find(this ICoreObject coreObject, RelationId relation, Func<ICoreObject, bool> predicate)
        {
            // A null object gives null rather than an exception, so FindByName and FindBySubType
            // also return null for a null start object.
            if (coreObject == null)
                return null;

            // Deleted objects are excluded. The predicate runs while the collection is still open,
            // and FirstOrDefault gives null when nothing matches.
            using (var children = coreObject.GetLinkedObjects(relation, GetLinkedObjectsFlags.ExcludeDeleted))
            {
                return children.Cast<ICoreObject>().FirstOrDefault
                    (predicate);
            }
        }

        /// <summary>
        /// Finds the first core object matching a given name
        /// </summary>
        /// <param name="coreObject"></param>
        /// <param name="relation"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static ICoreObject FindByName(this ICoreObject coreObject, RelationId relation, string name)
        {
            // String equality is ordinal and case-sensitive, so "Main" does not match "main".
            return coreObject.Find
                (relation, co => co.GetName() == name);
        }

        /// <summary>
        /// Finds the first core object matching a given Subtype  
        /// Note: The property name User.Subtype is shadowed by the extension property User.CoreSubtype, 
        ///       because the extension containing domain class in available in Siemens.Automation.DomainModel only
        /// </summary>
        /// <param name="coreObject"></param>
        /// <param name="relation"></param>
        /// <param name="subType"></param>
        /// <returns></returns>
        public static ICoreObject FindBySubType(this ICoreObject coreObject, RelationId relation, string subType)
        {
            // Compares against GetCoreSubtype; GetIepclFolder relies on this to match folder
            // identifiers such as "ProgramBlocksFolder".
            return coreObject.Find
                (relation, co => co.GetCoreSubtype() == subType);
        }
        
    }
}
