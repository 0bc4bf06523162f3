/*
 * Binds whether a member is retained as a boolean. True means its remanence is Retain, and writing
 * true or false sets Retain or NonRetain. When the member uses global remanence, the value is read
 * from the global remanence adapter and written to it through SetValueWithoutCommand.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.Extensions;
    using Siemens.Welrator.Lang.BlockInterface.PropertyPackages.Editor.Remanence;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface.DataBinding;
    using Siemens.Welrator.Lang.BlockInterface.DebugService;

    /// <summary>
    /// The IG-Property that describes a Retained member (i.e. Retained to the remanace memory area)
    /// </summary>
    internal sealed class RetainedProperty : RetainPropertyBase<bool>
    {
        /// <summary>
        /// Any remanence other than Retain, such as OptimOld or Undefined, reads as false.
        /// </summary>
        public RetainedProperty(UiObjectMember member)
            : base(member, 
            MemberProperty.Retain,
            m => m.Remanence == ParameterArea.Retain,
            (m, v) => m.Remanence = v ? ParameterArea.Retain : ParameterArea.NonRetain)
        {
        }

        #region Derived RetainPropertyBase overrides

        public override object PropertyValue
        {
            get
            {
                return (Siemens.Welrator.Lang.BlockInterface.Utilities.UseGlobalRemanence(Member)) ? GlobalRemanenceAdapter.PropertyValue : base.PropertyValue;
            }
            set
            {
                if (Siemens.Welrator.Lang.BlockInterface.Utilities.UseGlobalRemanence(Member))
                {
                    // The value is passed on unchanged. RetainProperty, by contrast, maps a
                    // ParameterArea to a boolean first.
                    GlobalRemanenceAdapter.SetValueWithoutCommand(value);
                }
                else
                {
                    base.PropertyValue = value;
                }
            }
        }

        #endregion Derived RetainPropertyBase overrides
    }
}
