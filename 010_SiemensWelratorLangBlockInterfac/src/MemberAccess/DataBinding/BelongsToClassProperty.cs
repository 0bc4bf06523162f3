/*
 * Exposes, as a string, the name of the block that owns the member's view, shown as the class the
 * interface belongs to. The getter walks MemberViewPrivate and Block with null-conditional access
 * and falls back to an empty string, so a member without a view or block shows nothing instead of
 * throwing. Writes go through the base adapter first and then refresh the error information.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Data;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.PropertyPackages.OOP.Filter;
using Siemens.Welrator.Lang.Model.Interface.OOP.Accessor;
using Siemens.Welrator.Lang.Model.Interface.Writer;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

    using Siemens.Welrator.Lang.BlockInterface.KnowHow;
    using Siemens.Welrator.Lang.BlockInterface.PropertyPackages.MemberHandling;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
    using Siemens.Welrator.PlcLanguages.DlModeling.Interfaces.OOP.CreateInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface.DataBinding;

    /// <summary>
    /// PropertyAdapter that delivers the name of the class which the interface belongs to.<br/>
    /// </summary>
    internal class BelongsToClassProperty : MemberPropertyAdapter<string>
    {
        #region C'Ctor

        public BelongsToClassProperty(UiObjectMember member)
            : base(member,
            MemberProperty.Name,
            m => m.MemberViewPrivate?.Block?.GetName() ?? string.Empty)
        {
        }

        #endregion C'Ctor

        #region IPropertyAdapter Members
        public override object PropertyValue
        {
            set
            {
                base.PropertyValue = value;
                // Runs after the base setter, so the error state and description reflect the value
                // just written.
                UpdateErrorInfo();
            }
        }

        public override string PropertyNameString
        {
            get
            {
                // A fixed string is reported here, not a name based on the MemberProperty.Name
                // passed to the base.
                return "PlcLanguages.OOP.BelongsToClass";
            }
        }
        #endregion
    }
}
