using Siemens.Automation.FrameApplication.BrowsableGridSupport;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid
{
    /// <summary>
    /// Provides references, id's, names, types for input, output and system tags.
    /// </summary>
    internal static class SystemTagGridConstants
    {
        #region Constants

        #region Browsable

        /// <summary>
        /// Type of <code>Browsable</code> Constant.
        /// </summary>
        internal const string TypeName = "SystemTagName";

        /// <summary>
        /// Gets the name of the child browsable relation.
        /// </summary>
        internal const string ChildBrowsableRelationName = "GetChildBrowsables";

        #endregion

        #region TagWindow

        /// <summary>
        /// The reference to the localized name of the icon column.
        /// </summary>
        internal const string SystemTagIcon =
            "Tag_Icon";

        /// <summary>
        /// The reference to the localized name of the "Type"
        /// </summary>
        internal const string SystemTagType =
            "Siemens.Welrator.Hwcn.XddBusinessLogic:Siemens.Welrator." +
            "HwConfiguration.XddBusinessLogic.TagWindow.TagWindowResources:Text_Type";

        /// <summary>
        /// The reference to the localized name of the "Used_by"
        /// </summary>
        internal const string SystemTagUserBy =
            "Siemens.Welrator.Hwcn.XddBusinessLogic:Siemens.Welrator." +
            "HwConfiguration.XddBusinessLogic.TagWindow.TagWindowResources:Text_UsedBy";

        /// <summary>
        /// The reference to the localized name of the "HW Identifier".
        /// </summary>
        internal const string SystemTagHwIdentifier =
            "Siemens.Welrator.Hwcn.XddBusinessLogic:Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow." +
            "TagWindowResources:Text_HWIdentifier";

        /// <summary>
        /// The reference to the localized name of the "Name".
        /// </summary>
        internal const string SystemTagName =
            "Siemens.Welrator.Hwcn.XddBusinessLogic:Siemens.Welrator.HwConfiguration." +
            "XddBusinessLogic.TagWindow.TagWindowResources:Text_Name";

        /// <summary>
        /// The reference to the localized name of the "Comment".
        /// </summary>
        internal const string SystemTagComment =
            "Siemens.Welrator.Hwcn.XddBusinessLogic:Siemens.Welrator.HwConfiguration.XddBusinessLogic." +
            "TagWindow.TagWindowResources:Text_Comment";

        #endregion

        #region SystemTagGrid

        /// <summary>
        /// The string representation of a system tag browser control.
        /// </summary>
        internal const string SystemTagGridBrowser =
            "Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.SystemTagGridBrowser";

        /// <summary>
        /// The view id of the system tag view.
        /// </summary>
        internal const string SystemTagViewId = "SystemConstantsWindow";

        /// <summary>
        /// The view menu id of the system tag view.
        /// </summary>
        internal const string SystemTagViewMenuId =
            "Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemConstantsWindow";

        /// <summary>
        /// The supports which are allowed for the system tag view.
        /// </summary>
        internal const Supports SystemTagGridSupports =
            Supports.DeleteRelation | Supports.CopyRelation | Supports.PasteRelation;

        #endregion

        #endregion
    } //  class SystemTagGridConstants
}
