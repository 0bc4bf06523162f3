/*
 * Holds one part's block class, number, display name, internal name and icon behind
 * IPartInformationNode, with no validation on any setter.
 */
using System;
using System.Drawing;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
    internal sealed class PartInformationNode : IPartInformationNode
    {
        public BlockClass Type { get; set; }
        public int Number { get; set; }
        public string DisplayName { get; set; }
        public string InternalName { get; set; }
        public Image Icon { get; set; }
    }
}
