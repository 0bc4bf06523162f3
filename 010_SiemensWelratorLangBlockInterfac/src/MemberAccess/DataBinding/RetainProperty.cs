/*
 * Binds a member's remanence as a ParameterArea, converted to and from display text by
 * RemanenceTypeConverter. When the member uses global remanence, reads and writes go to the global
 * remanence adapter, mapping its boolean to Retain or NonRetain and back. Otherwise the member's
 * own remanence is used: Undefined is shown as null and is never written.
 */
namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding
{
using System;
using Siemens.Welrator.Lang.BlockInterface.DataObjects;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Extensions;
using Siemens.Welrator.Lang.BlockInterface.KnowHow;
using Siemens.Welrator.Lang.BlockInterface.PropertyPackages.Editor.Remanence;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

    using Siemens.Welrator.Lang.BlockInterface.DebugService;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;

    /// <summary>
    /// The IG-Property that describes a (Classic) remanence
    /// </summary>
    internal sealed class RetainProperty : RetainPropertyBase<ParameterArea>
    {
        #region C'Tor

        public RetainProperty(UiObjectMember member)
            : base(member, 
            MemberProperty.Retain,
            m => m.Remanence,
            SetRemanence)
        {
            SetTypeConverter(new RemanenceTypeConverter(member));
        }

        #endregion C'Tor

        #region Derived RetainPropertyBase overrides

        public override object PropertyValue
        {
            get
            {
                // Example: with global remanence and the global adapter holding true, the value is
                // Retain. Any other value, null included, gives NonRetain.
                return (Utilities.UseGlobalRemanence(Member)) ? (
                    (true.Equals(GlobalRemanenceAdapter.PropertyValue)) ? ParameterArea.Retain : ParameterArea.NonRetain)
                    : (Member.Remanence == ParameterArea.Undefined) ? null : (object)Member.Remanence;
            }
            set
            {
                if (Utilities.UseGlobalRemanence(Member))
                {
                    // Only Retain maps to true. Any other value writes false to the global
                    // adapter.
                    bool result = ParameterArea.Retain.Equals(value);
                    GlobalRemanenceAdapter.SetValueWithoutCommand(result);
                }
                else
                {
                    base.PropertyValue = value;
                }
            }
        }

        #endregion Derived RetainPropertyBase overrides

        #region Private Helpers

        /// <summary>
        /// private help for setting remanence
        /// </summary>
        /// <param name="m"></param>
        /// <param name="v"></param>
        private static void SetRemanence(IMember m, ParameterArea v)
        {
            // Undefined is ignored, so it never overwrites the member's current remanence.
            if (v != ParameterArea.Undefined)
            {
                m.Remanence = v;
            }
        }

        #endregion Private Helpers
    }
}
