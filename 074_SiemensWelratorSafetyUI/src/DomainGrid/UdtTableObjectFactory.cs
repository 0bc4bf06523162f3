/*
 * Supplies the user data type table of the safety view. Each root item request creates and
 * initializes a new FailsafeUdtTable for the context's controller and keeps it for later disposal.
 * The table's user data type node is wrapped in a block table collection, which becomes the
 * context's expanded root. On detach, PreDetach disposes every table created up to then.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Common.FailsafeBlockTable;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FBL;
using Siemens.Welrator.Safety.Interface.FIL;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.Utilities;

namespace Siemens.Welrator.Safety.UI.DomainGrid
{
	/// <summary>
	/// Creates the child model for all the udts for the the safety view
	/// </summary>
	internal class UdtTableObjectFactory : TableObjectFactory
	{
		/// <summary>
		/// Grows by one table per GetRootItems call and is set to null once its tables are disposed
		/// in PreDetach.
		/// </summary>
		private IList<IFailsafeUdtTable> m_UdtTableList = new List<IFailsafeUdtTable>();

		private UdtTableObjectFactory()
		{
		}

		/// <summary>
		/// Dispose the segment tables by using the interface
		/// </summary>
		protected override void PreDetach()
		{
			base.PreDetach();

			// An empty list is left in place rather than cleared and nulled.
			if (m_UdtTableList != null && m_UdtTableList.Count > 0)
			{
				foreach (var segmentTable in m_UdtTableList)
				{
					segmentTable.Dispose();
				}
				m_UdtTableList.Clear();
				m_UdtTableList = null;
			}
		}

		/// <summary>
		/// Gets a <see cref="IDomainGridObjectCollection"/> with the user data types of the controller
		/// </summary>
		///  <param name="context"></param>
		protected override IDomainGridObjectCollection GetRootItems(object context)
		{
			var domainGridContext = context as IDomainGridContext;
			if (domainGridContext == null)
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Context is either null or does not have the expected type [{0}]", typeof(IDomainGridContext)), "context");
			}

			var blockContainer = new FailsafeUdtTable(WorkingContext, Resolve<IFailsafeObjectFactory>());
			
			// The connection state comes from the editor state: Offline gives not connected, and
			// either running state gives connected.
			blockContainer.Init(domainGridContext.ControllerTarget, EditorState2ConnectionState(domainGridContext.EditorState));
			m_UdtTableList.Add(blockContainer);

			// AllUserDataTypes is converted with as, so if it is not an IFailsafeBlockListNode the
			// list holds a null entry.
			var objectCollection = new BlockTableObjectCollection(domainGridContext, new List<IFailsafeBlockListNode>
				{blockContainer.AllUserDataTypes as IFailsafeBlockListNode},
				null, true);

			// The first row receives the grid context, whose ControllerTarget UpdateCurrentCell
			// later reads.
			if (((IDomainGridObjectCollection)objectCollection).Count > 0)
			{
				((BlockTableObject)((IDomainGridObjectCollection)objectCollection)[0]).DomainGridContext = domainGridContext;
			}

			domainGridContext.RootNodes = objectCollection;
			// The root node is expanded only after it has been set as the context's root.
			domainGridContext.ExpandRootNode();

			return objectCollection;
		}
	}
}
