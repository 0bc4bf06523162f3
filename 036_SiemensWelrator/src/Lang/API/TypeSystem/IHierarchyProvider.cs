using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.API.TypeSystem
{
    /// <summary>
    /// Provides methods to query type hierarchy relations between types.
    /// </summary>
    /// <remarks>
    /// Type hierarchy relations are self described and applicable by contract.
    /// All methods must be thread safe.
    /// 
    /// The type hierarchy in ompiled code environments must satisfy certain requirements.
    /// e.g. Instances types must be known during image generation. Instances types are
    /// strict descendatns of the FB they are derived from. These requirements influence
    /// the design of the IHierarchyProvider interface.
    /// </remarks>
    public interface IHierarchyProvider
    {
        /// <summary>
        /// Gets a set of types, which are deriving from the specified type.
        /// </summary>
        /// <param name="plcInfo">Platform info object, indicating the platform the type should be provided for.</param>
        /// <param name="type">Type to find derivations for.</param>
        /// <returns>Set of types deriving from the specified type.
        /// The set may be empty if there are no types deriving from the specified type.</returns>
        IEnumerable<ISplSwType> GetAllDerivationsOfType(VELVOTROInfo plcInfo, ISplSwType type);
    }

    /// <summary>
    /// Defines he factory interface responsible to instanciate the IHierarchyProvider class matching the supplied type.
    /// </summary>
    public interface IHierarchyProviderFactory
    {
        /// <summary>
        /// Retrives a IHierarchyProvider, which supports a particular type or null, if the type is not supported.
        /// </summary>
        /// <param name="type">Type for which to provide a hierarchy provider.</param>
        /// <returns>Returns a new instance of IHierarchyProvider, which supports a particular type or null, if the type is not supported.</returns>
        IHierarchyProvider Create(ISplSwType type);
    }

    /// <summary>
    /// Defines a responsible IHierarchyProvider, which explores the derivation hierachy of a technology object or null if no derivation hierarchy for the technology if supported.
    /// </summary>
    public interface IResponsibleHierarchyProvider : IHierarchyProvider
    {
        /// <summary>
        /// Checks if the supplied type is supported.
        /// </summary>
        /// <param name="type">Type to check for.</param>
        /// <returns>True if the type is supported, false otherwise.</returns>
        bool IsResponsible(ISplSwType type);
    }
}
