namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.NetDialogControllerMrpDomain
{
    using System;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

    /// <summary>
    /// Property page controller for one MRP domain (its rows are <see cref="MrpDomainParticipantsGridItem"/>s). The
    /// page's content is given by the domain's property containers; the controller holds the domain, the view
    /// context and whether the page is read only.
    /// </summary>
    internal sealed class NetDialogControllerMrpDomain : PropertyViewControllerBase
    {
        private readonly AcfMediaRedDomain m_AcfMrpDomain;
        private readonly IServiceProvider m_ViewContext;
        private readonly bool m_IsReadOnly;

        /// <param name="acfMrpDomain">MRP domain</param>
        /// <param name="viewContext">view context</param>
        /// <param name="isReadOnly">Displays the property in read only mode, if set to read only</param>
        public NetDialogControllerMrpDomain(AcfMediaRedDomain acfMrpDomain, IServiceProvider viewContext, bool isReadOnly = false)
            : base(acfMrpDomain.ConfigObject)
        {
            m_AcfMrpDomain = acfMrpDomain;
            m_ViewContext = viewContext;
            m_IsReadOnly = isReadOnly;
        }
    }
}
