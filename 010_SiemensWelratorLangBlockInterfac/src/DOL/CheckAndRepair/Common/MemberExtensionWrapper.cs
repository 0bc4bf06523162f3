using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common
{
    /// <summary>
    /// List of member related functionality supposed to be used by consistency checking and
    /// repair component(s). This should prevent tight coupling to underlying model and infrastructure
    /// code which could break down because of evolution of Core Object meta model and library, changes in
    /// the implementing infrastructure code or inappropriate usage of functionality.
    ///
    /// It's supposed to add new functionality to the implementation on demand and/or upon detection of a "drift" of
    /// underlying implementation components which might lead to loss of functionality or inappropriate behavior.
    /// </summary>
    internal class MemberExtensionWrapper : IMemberExtensionWrapper
    {
        /// <summary>
        /// Unlike the other wrappers, every access creates a new instance, so callers must not rely
        /// on reference identity.
        /// </summary>
        public static IMemberExtensionWrapper Instance => new MemberExtensionWrapper();

        public bool IsOverlay(ILine line)
        {
            return Utilities.IsOverlay(line);
        }

        public bool IsElementary(ITypeData typeData)
        {
            return TypeDataUtilities.IsElementary(typeData);
        }

        public Section TryParseSection(string section)
        {
            return MemberUtilities.TryParseSection(section);
        }

        public uint MapSectionId(Section section)
        {
            // Converts a parsed section into the numeric id used by the model.
            return ModelHelper.MapSectionID(section);
        }
    }
}
