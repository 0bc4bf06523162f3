using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces
{
    /// <summary>
    /// Defines methods that pragma clients can implement. It is expected that BrivoBex pragma clients (example, SiVArc, IxsaLor Analyze) implement this interface.
    /// This interface is meant to be used with the BrivobexPragmaDlc. This is the only supported way of using this interface.
    /// </summary>
    public interface IBrivobexPragmaClient
    {
        /// <summary>
        /// Identifier of the pragma. This string will be used to compare with pragmas in BrivoBex source. For example, in BrivoBex "{SiVArcNode T1}" this
        /// would return "SiVArcNode". Therefore, clients of IBrivobexPragmaClient would only be receiving calls for pragmas starting with "SiVArcNode".
        /// This property will be cached and never changed, so clients should always return the same identifier.
        /// </summary>
        string PragmaIdentifier { get; }

        /// <remarks>
        /// This method is where clients should grab sync operands to use for looking up descendant pragmas.
        /// </remarks>
        bool SetContext(ICompileUnit compileUnit);

        /// <summary>
        /// Called when the LVS tree iterator class is refreshing hierarchical list that was created using <see cref="IBrivobexTreeIterationSelector"/>.
        /// </summary>
        /// <remarks>
        /// A pragma w/o body like "{Pragma ID1 ID2 ID3}" may have multiple pragma instances stemming from it, if ID1, ID2, and ID3 have different
        /// identifiers registered with IBrivobexPragmaClient class. The hierarchicalParamLists will have one IEnumerable per plan. In the above example,
        /// there would be 3 plans, one starting at ID1, one starting at ID2 and one starting at ID3. For example, if ID2 was not registered as a client,
        /// but ID1 and ID3 were, there would be 2 plans, one starting at ID1, one starting at ID3.
        /// 
        /// Note that this method will be called often and will likely have many unchanged pragmas. Valid operations by client code include:
        /// * Getting inner pragmas (BrivobexPragmaData.InnerParameters)
        /// * Deferring propagating to compile unit (<see cref="ICompileUnit.SetDirty">ICompileUnit.SetDirty</see>) until consuming the set of top level pragmas
        /// In other words, operations like SetPragmaData will properly propagate the pragma changes to the compile unit, but client hosts likely consumers
        /// only the top level pragmas (thus all descendants will be covered recursively)
        /// 
        /// The structure of the hierarchicalParamLists parameter is useful when trying to link "parent" pragmas with "children" pragmas. It is guaranteed
        /// that any entries inside IBrivobexPragmaData.InnerParameters collection will appear later in the hierarchicalParamLists collections.
        /// </remarks>
        /// <param name="hierarchycalParamLists">Collection of plans, one plan per identifier</param>
        void OnCurrentPragmaHierarchyChanged(IEnumerable<IBrivobexPragmaData> hierarchycalParamLists);

        /// <summary>
        /// Called when the pragma data is being modified due either to another client (using a different identifier), or by the user typing in the pragma editing surface.
        /// </summary>
        /// <param name="oldParam">The old pragma data. Will be null If the pragma was not present before</param>
        /// <param name="newParam">The new pragma data being set. Will be null if the pragma is being deleted</param>
        void OnPragmaModified(IBrivobexPragmaData oldParam, IBrivobexPragmaData newParam);

        /// <summary>
        /// Called whenever the compile unit is being validated.
        /// </summary>
        /// <remarks>
        /// When this notification is invoked, one is supposed to remove any cached statements that represent a pragma that was previously valid, but is not valid anymore.
        /// </remarks>
        void UpdateValidPragmas(IEnumerable<IBrivobexPragmaData> existingPragmas);

        /// <summary>
        /// Gets pragma data for a given pragma IBrivobexPragmaData.
        /// Returns data containing a well formed xml document.
        /// </summary>
        string GetPragmaData(IBrivobexPragmaData param);

        /// <summary>
        /// Sets the pragmaXml string data to a given pragma.
        /// </summary>
        void SetPragmaData(IBrivobexPragmaData param, string pragmaXml);
    }

    #region IBrivobexPragmaNode info
    /// <summary>
    /// Interface for pragma nodes returned indicating the beginning of a pragma with body
    /// </summary>
    public interface IBrivobexPragmaBeginNodeInfo : IBrivobexPragmaNodeInfo
    {
        IBrivobexPragmaData Pragma
        {
            get;
        }
    }

    /// <summary>
    /// Interface for pragma nodes returned indicating the end of a pragma with body
    /// </summary>
    public interface IBrivobexPragmaEndNodeInfo : IBrivobexPragmaNodeInfo
    {
        IBrivobexPragmaData Pragma
        {
            get;
        }
    }
    #endregion

    #region IBrivobexTreeIterationSelector
    /// <summary>
    /// Used by the BRIVOBEX language manager when asking for nodes in a given section. This interface defines the Init methods. The iteration interface will be <see cref="IEnumerable"/>, which contains a method <see cref="IEnumerable.GetEnumerator()"/>. This method will be
    /// called to iterate the tree.
    /// </summary>
    public interface IBrivobexTreeIterationSelector : IEnumerable, IDlc
    {
        void Init(ICompileUnit compileUnit, string pragmaIdentifier);
        void Init(ICompileUnit compileUnit, IBrivobexPragmaData pragma);
    }
    #endregion
}
