/*
 * Exposes a member's access path as a string property for display. The base adapter gets only a
 * getter, which turns the member's AccessPath into text. The property reports the fixed name held
 * in Name, not a name derived from the MemberProperty value handed to the base.
 */
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    using Siemens.Welrator.Lang.BlockInterface.DebugService;
    using Siemens.Welrator.Lang.BlockInterface.Extensions;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Member;

    /// <summary>
    /// Returns the access path of a member (read only)
    /// </summary>
    internal sealed class AccessPathProperty : MemberPropertyAdapter<string>
    {
        #region Constants

        /// <summary>
        /// ProjectTextsPropertyContainer compares requested property names with this value. It
        /// creates an AccessPathProperty only for an exact match.
        /// </summary>
        public const string Name = "ReferenceName";

        #endregion Constants

        #region Constructors

        public AccessPathProperty(UiObjectMember member)
            : base(member, MemberProperty.Name, m => m.AccessPath.ToString())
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

        #endregion IPropertyAdapter Members
    }
}
