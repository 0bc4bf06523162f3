/*
 * Event data that carries one informational text, set when the object is built and exposed
 * read-only.
 */
using System;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Transfer;
using Siemens.Welrator.Hmi.Utah.Transfer.AppLayer;
using Siemens.Welrator.Hmi.Utah.Transfer.Runtime;
using Siemens.Welrator.Platform.Communication.DestinationProvider;

namespace Siemens.Welrator.Hmi.Utah.Transfer
{
	public class ProRestoreEventArgs : EventArgs
	{
		private string infoText;

		public string InfoText
		{
			get
			{
				return this.infoText;
			}
		}

		/// <summary>
		/// The text is stored exactly as passed, null included, and nothing can change it
		/// afterward.
		/// </summary>
		public ProRestoreEventArgs(string infoText)
		{
			this.infoText = infoText;
		}
	}
}
