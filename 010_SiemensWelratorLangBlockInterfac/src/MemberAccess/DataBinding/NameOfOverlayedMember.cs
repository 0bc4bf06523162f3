/*
 * Presents the name of the member that this member overlays, wrapped as AT "name". The getter
 * reads Member.OverlayOfMember and returns null when there is none. Otherwise it joins Marker, the
 * overlaid member's name and MarkerEnd. Writes are handed unchanged to the base adapter.
 */
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    using Siemens.Welrator.Lang.BlockInterface.DebugService;
    using Siemens.Welrator.Lang.BlockInterface.Extensions;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Member;

    /// <summary>
    /// Returns the name of the overlaid member as <see cref="PropertyValue"/> in the form AT "name"
    /// </summary>
    internal sealed class NameOfOverlayedMember : MemberPropertyAdapter<string>
    {
        #region Constants

        public const short SplitAttributeState = 399;
        public const string Marker = "AT \"";
        public const string MarkerEnd = "\"";
        /// <summary>
        /// Reported as the property name through PropertyNameString.
        /// </summary>
        public const string Name = "PlcLanguages.BlockInterfaceService.NameSplit4AT";

        #endregion Constants

        #region Constructors

        public NameOfOverlayedMember(UiObjectMember member)
            : base(member, MemberProperty.Name)
        {
        }

        #endregion Constructors

        #region IPropertyAdapter Members

        public override string PropertyNameString
        {
            get
            {
                return Name;
            }
        }

        public override object PropertyValue
        {
            get
            {
                IMember ancestor = Member.OverlayOfMember;

                if (ancestor == null)
                {
                    // Null, not an empty string, is returned when the member overlays nothing.
                    return null;
                }

                // Example: for an overlaid member named Data the result is AT "Data", quotes
                // included.
                return Marker + ancestor.Name + MarkerEnd;
            }
            set
            {
                // The getter never reads what the base stores here. It always recomputes the text
                // from OverlayOfMember.
                base.PropertyValue = value;
            }
        }

        #endregion IPropertyAdapter Members
    }
}
