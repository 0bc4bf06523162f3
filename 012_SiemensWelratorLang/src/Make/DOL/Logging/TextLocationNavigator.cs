/*
 * Supplies a message location that carries display text only. It never navigates, ignores Goto and
 * change subscriptions, and compares equal to any object.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.Make.MakeCommon;
using Siemens.Welrator.Lang.Message;
using Siemens.Welrator.Lang.ProDiag.Model;
using Siemens.Welrator.Lang.ProDiag.ServiceModel;

namespace Siemens.Welrator.Lang.Make.DOL.Logging
{
	class TextLocationNavigator : ILocationNavigator,
		IComparable
	{
		public TextLocationNavigator (
			MultiLanguageString locationText )
		{
			m_LocationText = locationText;
		}

		public TextLocationNavigator ( string menuResourceId )
		{
			// The text is looked up by ID in the make logger's resources.
			m_LocationText = MakeLogger.GetResString ( menuResourceId );
		}

		bool ILocationNavigator.CanGoto ( IWorkingContext wc )
			=> false;

		void ILocationNavigator.Goto ( IWorkingContext wc,
			IMessageCell info )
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

		MultiLanguageString ILocationNavigator.LocationText
			=> m_LocationText;

		/// <summary>
		/// Always returns 0, so any two instances compare as equal.
		/// </summary>
		int IComparable.CompareTo ( object obj )
			=> 0;

		private readonly MultiLanguageString m_LocationText;
	}
}
