/*
 * Binds a member's SetPoint flag as a boolean, reading and writing it through the getter and
 * setter delegates given to the base adapter. The property reports the fixed name in s_Name as its
 * name string.
 */
using Siemens.Welrator.Lang.BlockInterface.Common;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.Extensions;
using Siemens.Welrator.Lang.BlockInterface.KnowHow;
using Siemens.Welrator.Lang.BlockInterface.ValueConversions;
using Siemens.Welrator.Lang.Toolbox.BlockInterface.Immutable;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.DataBinding;
using Siemens.Welrator.PlcLanguages.Toolbox.ValueConversions;
using Siemens.Welrator.PlcLanguages.Utilities;

    using Siemens.Automation.Basics.Displayable.Pipeline;
    using Siemens.Welrator.Lang.BlockInterface.DebugService;
    using Siemens.Welrator.Lang.BlockInterface.Online;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.DataVisitor;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
    using Siemens.Welrator.Lang.Toolbox.BlockInterface;

    /// <summary>
    /// PropertyAdapter for retrieving and setting IMember.Setpoint
    /// </summary>
    internal class SetpointPropertyAdapter : MemberPropertyAdapter<bool>
    {
        /// <summary>
        /// Returned by PropertyNameString. The base still receives MemberProperty.SetPoint as its
        /// property identifier.
        /// </summary>
        private const string s_Name = "PlcLanguages.BlockInterfaceService.SetPoint";

        public SetpointPropertyAdapter(UiObjectMember container) : base(container, MemberProperty.SetPoint, m => m.SetPoint, (m,v) => m.SetPoint = v)
        {
        }

        public override string PropertyNameString
        {
            get
            {
                return s_Name;
            }
        }
    }
}
