using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils
{
	/// <summary>
	/// The one place where the help provider is found: the help manager and its help interface once
	/// they are attached, the objects that asked to be registered before that, and the resolving of
	/// the help id of a menu or bar item (through the Resolve event the help provider handles).
	/// </summary>
	public class HelpIDResolver
	{
		public delegate string HelpIDResolveEventHandler(object sender, HelpIDResolverEventArgs args);

		private static readonly HelpIDResolver instance = new HelpIDResolver();

		private readonly ArrayList registrations = new ArrayList();

		private HelpIDResolver()
		{
		}

		public static HelpIDResolver GetInstance()
		{
			return instance;
		}

		/// <summary>The help provider that shows the tool tips.</summary>
		public Siemens.Welrator.Hmi.Utah.Framework.HmiHelpProvider Manager { get; set; }

		/// <summary>The help interface; null until the help provider is attached.</summary>
		public IHmiHelp IHelp { get; set; }

		public event HelpIDResolveEventHandler Resolve;

		/// <summary>The help id of the container (e.g. a menu item), or empty when nobody resolves it.</summary>
		public string ResolveID(object helpIdContainer)
		{
			return this.Resolve?.Invoke(this, new HelpIDResolverEventArgs(helpIdContainer)) ?? string.Empty;
		}

		/// <summary>Keeps an object for registration at the help provider once it is there.</summary>
		public void AddHelpInterface(object interfaceSupporter)
		{
			if (interfaceSupporter != null && !this.registrations.Contains(interfaceSupporter))
			{
				this.registrations.Add(interfaceSupporter);
			}
		}

		/// <summary>The objects kept so far; the help provider registers them as it starts.</summary>
		public ArrayList GetRegistrations()
		{
			return new ArrayList(this.registrations);
		}
	}

	/// <summary>The object whose help id is asked for.</summary>
	public class HelpIDResolverEventArgs : EventArgs
	{
		public HelpIDResolverEventArgs(object helpIdContainer)
		{
			this.HelpIDContainer = helpIdContainer;
		}

		public object HelpIDContainer { get; }
	}
}
