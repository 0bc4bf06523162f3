/*
 * Wraps an instruction so that callers can reach its usages through external UIds that stand for
 * internal ones, as inserting subnets requires. Almost every member forwards straight to the
 * wrapped instruction. Only GetInstructionUsageForLocation translates the UId, and AddLocation
 * copies template values from the internal usage to the external one when a mapping exists.
 * Mappings are registered through AddUIdMapping, which returns the decorator for chaining, and
 * UIdMapper holds them in a forward dictionary and a reverse dictionary of lists. Unmapped UIds
 * pass through unchanged, so a decorator without mappings behaves like the wrapped instruction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.Block.DOLExternal.CodeGeneration;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator.InstructionDecorator
{
    /// <summary>
    /// Decorates an instruction object, with an "external -> internal" UId Mapping. This is
    /// required for inserting subnets.
    /// </summary>
    internal class InstructionDecoratorUIdMapper : IInstructionInternal
    {
        /// <summary>
        /// The wrapped instruction; every member that does not translate a UId forwards to it, and
        /// it is fixed for the decorator's lifetime.
        /// </summary>
        private readonly IInstructionInternal m_DecoratedInstruction;
        /// <summary>
        /// Each decorator creates its own mapper, so mappings added to one decorator do not affect
        /// another.
        /// </summary>
        private readonly UIdMapper m_UidMapper;

        public InstructionDecoratorUIdMapper(IInstructionInternal decoratedInstruction)
        {
            if (null == decoratedInstruction)
                throw new ArgumentNullException("decoratedInstruction");

            m_DecoratedInstruction = decoratedInstruction;
            m_UidMapper = new UIdMapper();
        }

        /// <summary>
        /// The decorated instruction
        /// </summary>
        public IInstructionInternal DecoratedInstruction
        {
            get { return m_DecoratedInstruction; }
        }

        #region Decoration with UId mapping

        public Siemens.Welrator.Lang.PlcLibrary.DOLExternal.PlcLibElementVersionId VersionId
        {
            get { return m_DecoratedInstruction.VersionId; }
        }

        public Siemens.Welrator.Lang.PlcLibrary.DOLExternal.PlcLibElementTypeId LibraryObjectId
        {
            get { return m_DecoratedInstruction.LibraryObjectId; }
        }

        public TemplateParameter[] TemplateParameterInfo
        {
            get { return m_DecoratedInstruction.TemplateParameterInfo; }
        }

        public ILibraryParameterInfo[] LibraryParameterInfo
        {
            get { return m_DecoratedInstruction.LibraryParameterInfo; }
        }

        public bool CanInstanceBeLocal()
        {
            return m_DecoratedInstruction.CanInstanceBeLocal();
        }

        public bool CanInstanceBeGlobal()
        {
            return m_DecoratedInstruction.CanInstanceBeGlobal();
        }

        public bool NeedsInstance()
        {
            return m_DecoratedInstruction.NeedsInstance();
        }

        public ISplSwType GetSoftwareType(string s)
        {
            return m_DecoratedInstruction.GetSoftwareType(s);
        }

        public TypeOfCodeGeneration GetTypeOfCodeGeneration(IList<string> paramName, IList<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler)
        {
            // Always throws, so this interface member cannot be used through the decorator.
            throw new NotImplementedException("Please use IInstruction.Implementation.GetTypeOfCodeGenerationForLocation() instead.");
        }

        public ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand(string[] paramName, ISplSwType[] paramType, string[] cardinalityName, int[] cardinalityValue)
        {
            return m_DecoratedInstruction.GetLibraryParameterInfosAfterExpand(paramName, paramType, cardinalityName, cardinalityValue);
        }

        /// <summary>
        /// Explicit implementation for the IInstruction view; the IInstructionInternal view further
        /// down has its own explicit implementation, and both read the property of the wrapped
        /// instruction.
        /// </summary>
        ILibraryElementServices IInstruction.LibraryElementServices
        {
            get { return m_DecoratedInstruction.LibraryElementServices; }
        }

        /// <summary>
        /// The only lookup that translates. With a mapping 12 → 5, asking for UId 12 returns the
        /// wrapped instruction's usage for UId 5 in the same net; unmapped UIds are used as given.
        /// </summary>
        public IInstructionUsage GetInstructionUsageForLocation(int netId, int uId)
        {
            return m_DecoratedInstruction.GetInstructionUsageForLocation(netId, m_UidMapper.GetInternalFromExternalUId(uId));
        }

        #endregion

        #region 1:1 decoration only

        ILibraryElementServicesInternal IInstructionInternal.LibraryElementServices
        {
            get { return m_DecoratedInstruction.LibraryElementServices; }
        }


        public ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand(string[] paramName, TypeClass[] paramType, string[] cardinalityName, int[] cardinalityValue)
        {
            return m_DecoratedInstruction.GetLibraryParameterInfosAfterExpand(paramName, paramType, cardinalityName, cardinalityValue);
        }

        public OperandScope Scope
        {
            get { return m_DecoratedInstruction.Scope; }
        }

        public string Name
        {
            get { return m_DecoratedInstruction.Name; }
        }

        public int RefId
        {
            get { return m_DecoratedInstruction.RefId; }
        }


        public IdentStates IdentState
        {
            get { return m_DecoratedInstruction.IdentState; }
        }

        /// <summary>
        /// Calls IsValid through the IIdent interface of the wrapped instruction.
        /// </summary>
        public bool IsValid()
        {
            return ((IIdent)m_DecoratedInstruction).IsValid();
        }

        public int NumLocations
        {
            get { return m_DecoratedInstruction.NumLocations; }
        }

        public IEnumerable<CrossRefLocation> Locations
        {
            get { return m_DecoratedInstruction.Locations; }
        }

        public void AddLocation(CrossRefLocation xrefLocation)
        {
            // Routes to the two-argument overload with exchangeXref false, so the template value
            // copy there also applies to this overload.
            this.AddLocation(xrefLocation, false);
        }

        /// <summary>
        /// internal for subnet insertion. This method has an additional parameter for exchanging cross reference
        /// informations, as requested by the insert subnet use case.
        /// </summary>
        public void AddLocation(CrossRefLocation xrefLocation, bool exchangeXref)
        {
            // The location is passed on with its external UId unchanged; the internal UId is
            // looked up only to decide whether template values must be copied.
            int externalUid = xrefLocation.UId;
            int internalUid = m_UidMapper.GetInternalFromExternalUId(externalUid);

            m_DecoratedInstruction.AddLocation(xrefLocation, exchangeXref);
            // Example: with a mapping 12 → 5, adding a location with UId 12 in net 3 registers it
            // under 12 and then gives usage (3, 12) the template values of usage (3, 5). The copy
            // runs after the wrapped instruction has registered the location. Both lookups go to
            // the wrapped instruction directly, so 12 is not translated to 5 here.
            if (externalUid != internalUid)
            {
                // if uids are mapped, we make sure, that also the template values are the same.
                int netId = xrefLocation.NetId;
                m_DecoratedInstruction.GetInstructionUsageForLocation(netId, externalUid).TemplateValueHandler.SetTemplateValues(
                    m_DecoratedInstruction.GetInstructionUsageForLocation(netId, internalUid).TemplateValueHandler.GetTemplateValues());
            }
        }

        /// <summary>
        /// Unlike GetInstructionUsageForLocation, the location query, update and delete members
        /// pass the UId on without mapping.
        /// </summary>
        public IIdentXRefLookupResult GetLocations(int netID, int uid)
        {
            return m_DecoratedInstruction.GetLocations(netID, uid);
        }

        public bool UpdateLocation(CrossRefLocation xrefLocation)
        {
            return m_DecoratedInstruction.UpdateLocation(xrefLocation);
        }

        public void DeleteLocation(int netId, int uid)
        {
            m_DecoratedInstruction.DeleteLocation(netId, uid);
        }

        public void CleanLocations()
        {
            m_DecoratedInstruction.CleanLocations();
        }

        public bool Used
        {
            get { return m_DecoratedInstruction.Used; }
            set { m_DecoratedInstruction.Used = value; }
        }

        public string Display()
        {
            return m_DecoratedInstruction.Display();
        }

        public bool FailSafe
        {
            get { return m_DecoratedInstruction.FailSafe; }
        }

        public Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IBaseIdentManager IdentManager
        {
            get { return m_DecoratedInstruction.IdentManager; }
        }

        public void AddReference()
        {
            m_DecoratedInstruction.AddReference();
        }

        public void DeleteReference()
        {
            m_DecoratedInstruction.DeleteReference();
        }

        public bool IsDeleted
        {
            get { return m_DecoratedInstruction.IsDeleted; }
        }

        public string GetDefaultName()
        {
            return m_DecoratedInstruction.GetDefaultName();
        }

        public ILibraryParameterInfo CreateNewLibraryParameterInfo(ILibraryParameterInfo libraryParameterInfo, string newName)
        {
            return m_DecoratedInstruction.CreateNewLibraryParameterInfo(libraryParameterInfo, newName);
        }

        public bool VersionConflictInfo(out string name, out string reqVersion)
        {
            return m_DecoratedInstruction.VersionConflictInfo(out name, out reqVersion);
        }

        public bool IsSymbolInformationPathRequired
        {
            get { return m_DecoratedInstruction.IsSymbolInformationPathRequired; }
        }

        public bool IsSymbolInformationRequired
        {
            get { return m_DecoratedInstruction.IsSymbolInformationRequired; }
        }

        public Automation.ObjectFrame.ICoreObject GetLinkedLibraryProxy()
        {
            return m_DecoratedInstruction.GetLinkedLibraryProxy();
        }

        public Automation.ObjectFrame.ICoreObject GetProjectLibraryInstruction()
        {
            return m_DecoratedInstruction.GetProjectLibraryInstruction();
        }

        public bool IsTempBuiltInInstruction
        {
            get { return m_DecoratedInstruction.IsTempBuiltInInstruction; }
        }


        #endregion

        /// <summary>
        /// Registers one mapping and returns this decorator, so several calls can be chained right
        /// after construction. A repeated external UId throws, as described in UIdMapper.
        /// </summary>
        public InstructionDecoratorUIdMapper AddUIdMapping(int externalUId, int internalUId)
        {
            m_UidMapper.AddUIdMapping(externalUId, internalUId);
            return this;
        }
    }


    /// <summary>
    /// Class handles Uids mapping between external and internal Uids.
    /// </summary>
    internal class UIdMapper {
        /// <summary>
        /// Forward map: each external UId maps to exactly one internal UId.
        /// </summary>
        private IDictionary<int, int> m_ExternalToInternalUId = new Dictionary<int, int>();
        /// <summary>
        /// Reverse map: an internal UId can collect several external UIds, kept in the order they
        /// were added.
        /// </summary>
        private IDictionary<int, IList<int>> m_InternalExternalUId = new Dictionary<int, IList<int>> ();

        /// <summary>
        /// Adds UId Mappings. If an internal mapped uid is assigned to multiple external uids, in 
        /// getExternalFromInternalUId the first added Uid is returned.
        /// </summary>
        /// <param name="externalUId"></param>
        /// <param name="internalUId"></param>
        public void AddUIdMapping(int externalUId, int internalUId)
        {
            // Dictionary.Add throws ArgumentException when the external UId is already mapped.
            // Because this runs before the reverse map is touched, a rejected call leaves both
            // maps unchanged.
            m_ExternalToInternalUId.Add(externalUId, internalUId);

            // The first external UId for an internal one creates the list and later ones are
            // appended, so index 0 holds the one added first.
            if (m_InternalExternalUId.ContainsKey(internalUId))
                m_InternalExternalUId[internalUId].Add(externalUId);
            else
                m_InternalExternalUId.Add(internalUId, new List<int>(new int[] {externalUId}));

        }

        /// <summary>
        /// Returns the internal, associated Uid of an external Uid. If not exists the external uid itself is returned.
        /// </summary>
        /// <param name="externalUId"></param>
        /// <returns></returns>
        public int GetInternalFromExternalUId(int externalUId)
        {
            if (m_ExternalToInternalUId.ContainsKey(externalUId))
                return m_ExternalToInternalUId[externalUId];

            // An unmapped UId maps to itself, so callers need no separate existence check.
            return externalUId;
        }

        /// <summary>
        /// Returns a list of external Uids (usually one) associated with an internal Uid.If not exists the internal uid itself is returned.
        /// </summary>
        /// <param name="internalUId"></param>
        /// <returns></returns>
        public IList<int> GetExternalFromInternalUId(int internalUId)
        {
            // Returns the stored list itself, so a caller that changes it also changes the
            // mapping. For an unmapped UId, a fresh one-element list holding the given UId is
            // returned instead. Example: after mapping 12 → 5 and 14 → 5, asking for 5 gives [12,
            // 14], and asking for 7 gives [7].
            if (m_InternalExternalUId.ContainsKey(internalUId))
                return m_InternalExternalUId[internalUId];

            return new [] {internalUId}.ToList<int>();
        }
    }
}
