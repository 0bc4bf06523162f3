/*
 * Supplies the fixed, localized description text for the F-BaseID row of a grid as a read-only
 * cell.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.UI.Controls;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Adapter for binding the F-BaseID description to a grid cell.
    /// </summary>
    internal class FBaseIdDescriptionCellAdapter : AbstractFBaseIdCellAdapter
    {

        /// <summary>
        /// The value is a MultiLanguageString, and TypeConverter returns null, so no conversion is
        /// supplied for it.
        /// </summary>
        protected override Type PropertyType { get; } = typeof(MultiLanguageString);

        /// <summary>
        /// profiSafeGridLogic is dereferenced in the base call to reach its FailsafeOnlineService,
        /// so a null argument throws NullReferenceException. No F-BaseID change subscription is
        /// made, since the text does not depend on the ID.
        /// </summary>
        public FBaseIdDescriptionCellAdapter(
            IProfiSafeGridLogic profiSafeGridLogic,
            Func<Automation.ObjectFrame.ICoreObject, IOnlineEventProvider> onlineEventProvider)
            : base(
                profiSafeGridLogic,
                profiSafeGridLogic.FailsafeOnlineService,
                onlineEventProvider)
        {
        }

        protected override string PropertyName
        {
            get { return "ParameterDescription"; }
        }

        protected override object PropertyValue
        {
            get { return new MultiLanguageString("MsgBaseIdDescription", typeof(FailsafeGeneralLeaf)); }

            set
            {
                throw new InvalidOperationException("No set expected");
            }
        }

        protected override TypeConverter TypeConverter
        {
            get { return null; }
        }
    }
}
