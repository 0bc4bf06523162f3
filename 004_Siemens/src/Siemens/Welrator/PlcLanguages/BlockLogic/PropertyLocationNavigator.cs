/*
 * Navigates from a message to the property view of a block. Goto issues the
 * Application.ShowProperties command on the block's core object and passes the property adapter,
 * the project navigator as browser, and the root objects of the block's context. The working
 * context is read from the block on every access rather than stored. The heading is built lazily
 * from the adapter's caption, and all instances compare as equal.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.PLInterface.DOLExternal.UDT;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public class PropertyLocationNavigator : ILocationNavigator, IComparable
	{
		private readonly IBlock m_Block;

		private readonly IPropertyAdapter m_PropertyAdapter;

		private MultiLanguageString m_ResourceString;

		/// <summary>
		/// The value is recomputed on each use, so CanGoto and Goto see the block's current working
		/// context.
		/// </summary>
		private IWorkingContext WorkingContext => ((IBusinessLogicObject)m_Block).CoreObject.GetWorkingContext();

		private IBlock Block => m_Block;

		private IPropertyAdapter PropertyAdapter => m_PropertyAdapter;

		public PropertyLocationNavigator(IBlock block, IPropertyAdapter adapter)
		{
			// Only the block is required; the adapter may be null.
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			m_Block = block;
			m_PropertyAdapter = adapter;
		}

		bool ILocationNavigator.CanGoto(IWorkingContext wc)
		{
			if (WorkingContext != null)
			{
				// Navigation is offered only when the block's working context is a view context.
				return WorkingContext.IsViewContext;
			}
			return false;
		}

		void ILocationNavigator.Goto(IWorkingContext wc, IMessageCell info)
		{
			ICommandProcessor commonService = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(WorkingContext);
			ICommand command = commonService.CreateCommand("Application.ShowProperties");
			// If the command processor yields no command, Goto does nothing.
			if (command != null)
			{
				command.WorkingContext = WorkingContext;
				command.CommandObjects = new ICoreObject[1] { ((IBusinessLogicObject)Block).CoreObject };
				NameObjectCollection arguments = new NameObjectCollection
				{
					{ "PropertyAdapter", PropertyAdapter },
					{ "GenericBrowser.ID", "ProjectNavigator" },
					{
						"GenericBrowser.RootObjects",
						((IBusinessLogicObject)Block).CoreObject.Context.RootObjects
					},
					{ "ViewWorkingContext", WorkingContext }
				};
				command.Arguments = arguments;
				commonService.Execute(command);
			}
		}

		public event EventHandler Changed
		{
			add
			{
			}
			remove
			{
			}
		}

		MultiLanguageString ILocationNavigator.LocationText
		{
			get
			{
				if (m_ResourceString != null)
				{
					return m_ResourceString;
				}
				// Without an IPropertyAdapterExtend adapter, the result stays null and the check
				// runs again on the next read.
				if (Block != null && PropertyAdapter != null && PropertyAdapter is IPropertyAdapterExtend propertyAdapterExtend)
				{
					m_ResourceString = new MultiLanguageString("HeadingPropertyLocationText", "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService", propertyAdapterExtend.Caption);
				}
				return m_ResourceString;
			}
		}

		public int CompareTo(object obj)
		{
			return 0;
		}
	}
}
