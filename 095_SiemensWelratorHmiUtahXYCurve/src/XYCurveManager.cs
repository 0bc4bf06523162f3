/*
 * Supplies two small pieces used with the XY curve. One is a tag filter that matches tags by the
 * Id of their DataLog. The other is a UI type editor whose editing surface is an XYCurveControl.
 */
using System;
using System.Runtime.InteropServices;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using System.Drawing.Design;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Hmi.Utah.XYCurve
{
    #region xyCurve Tag Type Filter

    class DataLogIdFilter : GuidFilter
    {
        public DataLogIdFilter(Guid dataLogId) : base(dataLogId) { }
        public DataLogIdFilter(GuidList ids) : base(ids) { }

        /// <summary>
        /// Builds the clone from the current Guids through the GuidList constructor, so the clone
        /// filters on the same ids as the original.
        /// </summary>
        public override object Clone()
        {
            return new DataLogIdFilter(this.Guids);
        }

        protected override Guid GetGuid(IHmiObject hmiObject)
        {
            // this overload means it was already checked it was an IHmiTag instance.
            // It's a must if you specify the GuidFilter as the filter of an IHmiTag type
            return ((IHmiTag)hmiObject).DataLog.Id;
        }

        /// <summary>
        /// Names the same DataLog.Id path that GetGuid reads from the tag.
        /// </summary>
        protected override string PropertyName
        {
            get { return @"DataLog.Id"; }
        }
    }

    #endregion xyCurve Tag Type Filter

    #region UITypeEditor

    public class UIXYCurveEditor : HmiUITypeEditor
    {
        public UIXYCurveEditor()
        {
        }

        /// <summary>
        /// Each call returns a new XYCurveControl instance rather than a shared one.
        /// </summary>
        protected override IHmiUITypeEditorControl CreateEditorControl()
        {
            return new XYCurveControl();
        }
    }
    #endregion UITypeEditor
}
