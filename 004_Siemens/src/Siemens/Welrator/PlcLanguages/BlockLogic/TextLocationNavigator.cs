/*
 * Supplies only a fixed location heading: it cannot navigate, raises no Changed event, and
 * compares equal to everything.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class TextLocationNavigator : ILocationNavigator, IComparable
	{
		private readonly MultiLanguageString m_LocationText;

		public TextLocationNavigator(MultiLanguageString locationText)
		{
			m_LocationText = locationText;
		}

		/// <summary>
		/// Derived types pass a resource id, which is resolved against the block-logic menu
		/// resources; the public constructor takes ready-made text instead.
		/// </summary>
		protected TextLocationNavigator(string menuResourceId)
		{
			m_LocationText = new MultiLanguageString(menuResourceId, "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.MenuService");
		}

		bool ILocationNavigator.CanGoto(IWorkingContext wc)
		{
			return false;
		}

		void ILocationNavigator.Goto(IWorkingContext wc, IMessageCell info)
		{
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

		MultiLanguageString ILocationNavigator.LocationText => m_LocationText;

		int IComparable.CompareTo(object obj)
		{
			return 0;
		}
	}
}
