using System;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    #region Interface

    /// <summary>
    /// Specifies how an ident should be exported.
    /// </summary>
    public enum IdentDisplayStringStrategies
    {
        /// <summary>
        /// Undefined identifier for strategy. 
        /// </summary>
        Undef = 0,

        /// <summary>
        /// SYMBOLICNAME_ABSOLUTE / SYMBOLICNAME_RELATIVE
        /// </summary>
        /// <remarks>Used by create datablock dialog, stddatablock.dll, monitor & modify dialog</remarks>
        Legacy = 1,

        /// <summary>
        /// ABSOLUTE (this includes the scope identifier e.g.  \"tAAA\", #ccc, #Params.nBBB and %i0.0)
        /// </summary>
        FullyQualified = 2,

        /// <summary>
        /// FullyQualifiedWithoutScopeIdentifier, ideally this one would be called "fully qualified" (this includes the structure path, but excludes the \"tAAA\" and #ccc)
        /// </summary>
        FullyQualifiedWithoutScopeIdentifier = 3,

        /// <summary>
        /// What is actually usually used in code (i.e. as relative as possible; without decoration)
        /// </summary>
        Relative = 4,

        /// <summary>
        /// Use this one to show relative names, knowing about namespaces
        /// </summary>
        /// <remarks>Used for compile errors with DataBlocksGlobal addon and LoadOnlyParentNamespaces addon</remarks>       
        RelativeForNamespaces = 5,

        /// <summary>
        /// Use this one to show fully qualified names, knowing about namespaces
        /// </summary>
        /// <remarks>Used for compile errors (not all though) and in instruction repair dialog</remarks>
        FullyQualifiedForNamespaces = 6,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BitlessValue = 7,
        ClassicWithAttributesNoQuotes = 8,
        Default = 9,
        FullQualifiedLegacyWithGlobalIdentifier = 10,
        FullyQualifiedClassic = 11,
        FullyQualifiedWithoutStructureInfo = 12,
        NonaliasValue = 13,
        Recursive = 14,
        RelativeFullyQualified = 15,
        Simple = 16,
        Verbatim = 17,
        Writable = 18,
        XRef = 19,
    }

    /// <summary>
    /// This interface encapsulates the ability to export idents for different purposes.
    /// </summary>
    public interface IIdentDisplayStringProvider
    {
        /// <summary>
        /// Gets the export string for an ident.
        /// </summary>
        /// <param name="ident">ident</param>
        /// <param name="identStringConfiguration">configuration</param>
        /// <returns>textual representation of the ident</returns>
        string GetDisplayString(IIdent ident, IdentStringConfiguration identStringConfiguration);

        /// <summary>
        /// Gets the export string for an ident.
        /// </summary>
        /// <param name="ident">ident</param>
        /// <param name="mnemonic">mnemonic</param>
        /// <param name="identStringConfiguration">configuration</param>
        /// <returns>textual representation of the ident</returns>
        string GetDisplayString(IIdent ident, IMnemonicConstants mnemonic, IdentStringConfiguration identStringConfiguration);

        /// <summary>
        /// Gets the export string for an complex ident.
        /// </summary>
        /// <param name="ident">ident</param>
        /// <param name="scope">Additional escaping required outside of an interface</param>
        /// <param name="modifier">access modifier</param>
        /// <returns>textual representation of the ident</returns>
        string GetDisplayStringForComplexIdent(ISimaticStorage ident, OperandScope scope, AccessModifier modifier);

        /// <summary>
        /// Gets the export string for an complex ident.
        /// </summary>
        /// <param name="ident">ident</param>
        /// <param name="mnemonic">mnemonic</param>
        /// <param name="scope">Additional escaping required outside of an interface</param>
        /// <param name="modifier">access modifier</param>
        /// <returns>textual representation of the ident</returns>
        string GetDisplayStringForComplexIdent(ISimaticStorage ident, IMnemonicConstants mnemonic, OperandScope scope, AccessModifier modifier);

        /// <summary>
        /// Append array indices (if any)
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="indexRefIds"></param>
        /// <param name="identManager"></param>
        void AppendIndexString(StringBuilder sb, int[] indexRefIds, IBaseIdentManager identManager);

        /// <summary>
        /// Append array indices (if any)
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="indexRefIds"></param>
        /// <param name="identManager"></param>
        /// <param name="mnemonic"></param>
        void AppendIndexString(StringBuilder sb, int[] indexRefIds, IBaseIdentManager identManager, IMnemonicConstants mnemonic);
    }

    /// <summary>
    /// This interface provides delayed ctrom creation from mnemonic knowledge.
    /// </summary>
    public interface IIdentDisplayStringProviderFactory
    {
        /// <summary>
        /// Create Ident Display String Provider according to current mnemonic.
        /// </summary>
        /// <returns>ident display string provider instance</returns>
        IIdentDisplayStringProvider CreateIdentDisplayStringProvider();

        /// <summary>
        /// Create Ident Display String Provider according to mnemonic of constant parsing logic.
        /// </summary>
        /// <param name="constantParsingLogic">base for parsing logic mnemonic</param>
        /// <param name="strategy">ident display string strategy</param>
        /// <returns>ident display string provider instance</returns>
        IIdentDisplayStringProvider CreateIdentDisplayStringProvider(IParseConstants constantParsingLogic, IdentDisplayStringStrategies strategy);

        /// <summary>
        /// Create Ident Display String Provider according to current mnemonic.
        /// </summary>
        /// <param name="strategy">ident display string strategy</param>
        /// <returns>ident display string provider instance</returns>
        IIdentDisplayStringProvider CreateIdentDisplayStringProvider(IdentDisplayStringStrategies strategy);
    }
    #endregion

}
