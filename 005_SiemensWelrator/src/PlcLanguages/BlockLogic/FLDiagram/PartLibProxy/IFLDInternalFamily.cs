using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    /// <summary>
    /// Gates that share a family name, such as ADD, share these template and library parameter
    /// descriptions.
    /// </summary>
    public interface IFLDInternalFamily
    {
        #region get#properties
        /// <summary>
        /// Gets the name of the family.
        /// 
        /// For instance: ADD, SR.
        /// </summary>
        string FamilyName
        {
            get;
        }

        /// <summary>
        /// Gets the template variables which are defined for this family.
        /// 
        /// Only valid, if FLDInternalGateFlag.HasVariablePinCount is set.
        /// </summary>
        TemplateParameter[] TemplateVariables { get; }

        /// <summary>
        /// The library parameter info.
        /// </summary>
        /// <remarks>
        /// These info are used to generate the library call instructions during code generation.
        /// </remarks>
        IInternalFamilyLibraryParameterInfo[] LibraryParameterInfo
        {
            // Default parameter info; it is used when LibraryParameterInfoTargetOverride has no
            // entry for the code generation target.
            get;
        }

       
        /// <summary>
        /// The library parameter info target override.
        /// </summary>
        /// <remarks>
        /// These info are used to generate the library call instructions during code generation.
        /// The code gen target is the key. The value is the override library parameter info.
        /// </remarks>
        IDictionary<string, IInternalFamilyLibraryParameterInfo[]> LibraryParameterInfoTargetOverride
        {
            // The key is the code generation target string, so a lookup must use exactly that
            // string.
            get;
        }

        #endregion
    }
}
