/*
 * Adapts static member, type-data and section utilities to IMemberExtensionWrapper, converting
 * between the model section type and the interface section type on the way in and on the way out.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Block.Model;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common
{
    internal class MemberExtensionWrapper : IMemberExtensionWrapper
    {
        /// <summary>
        /// Each read builds a fresh wrapper, so callers that want one shared instance must keep the
        /// first one, as the sub-parts service provider does.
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
            return MemberUtilities.TryParseSection(section).ToModelSection();
        }

        public uint MapSectionID(Section section)
        {
            return Core.Storage.ModelHelper.MapSectionID(section.ToInterfaceSection());
        }
    }
}
