/*
 * Builds the root items of the failsafe block table grid. OnInitialize loads the block table
 * factory through the working context's DLC manager, and PreDetach drops it again. GetRootItems
 * asks that factory for the block table of the context's controller target, filter and
 * editor-derived connection state. It wraps the table's AllBlocks node as the single root row,
 * stores it in the context and expands it.
 */
namespace Siemens.Welrator.Safety.UI.DomainGrid
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.Safety.Interface;

    internal class BlockTableObjectFactory : TableObjectFactory
    {
        private IFailsafeBlockTableFactory m_FailsafeBlockTableFactory;

        /// <summary>
        /// Private, so instances can only be created by this class or through reflection.
        /// </summary>
        private BlockTableObjectFactory()
        {
        }

        protected override void PreDetach()
        {
            base.PreDetach();
            this.m_FailsafeBlockTableFactory = null;
        }

        protected override void OnInitialize()
        {
            if (this.WorkingContext == null)
            {
                return;
            }

            this.m_FailsafeBlockTableFactory = this.WorkingContext.DlcManager.Load(Interface.Dlcs.FailsafeBlockTableFactory, true) as IFailsafeBlockTableFactory;
        }

        protected override IDomainGridObjectCollection GetRootItems(object context)
        {
            IDomainGridContext actualContext = context as IDomainGridContext;
            if (actualContext == null)
            {
                // Any context that is not an IDomainGridContext is rejected here.
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Context is either null or does not have the expected type [{0}]", typeof(IDomainGridContext)), "context");
            }

            // The factory field is set only in OnInitialize, which leaves it unset when there is
            // no working context.
            IFailsafeBlockTable blockTable = this.m_FailsafeBlockTableFactory.GetOrCreateBlockTable(actualContext.ControllerTarget, actualContext.Filter, EditorState2ConnectionState(actualContext.EditorState), FailsafeBlockTableContext.FailsafeLibraryBlocks);

            // The root collection has no parent row, so it is passed null as root.
            IDomainGridObjectCollection items = new BlockTableObjectCollection(actualContext, new List<IFailsafeBlockListNode>(new[] { blockTable.AllBlocks as IFailsafeBlockListNode }), null);
            ((BlockTableObject)items[0]).DomainGridContext = actualContext;
            actualContext.RootNodes = items;
            actualContext.ExpandRootNode();
            return items;
        }
    }
}
