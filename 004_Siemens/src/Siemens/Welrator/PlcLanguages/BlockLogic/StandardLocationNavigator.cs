/*
 * Builds navigators that delegate to the platform's standard location navigator. Each factory
 * method fills a StandardLocationNavigatorData with a command id, a single command object,
 * optional arguments and an optional forward navigator, then hands it to the platform's Create.
 * The IIECPLObject overloads run Application.EditObject on the object's core object and attach a
 * LocationNavigator as the forward navigator. SelectInPNV runs Application.GotoNavigation against
 * the project navigator. The explicit interface members forward one-to-one to the static methods.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.ExtensionFunctions.Toolbox;
using Siemens.Welrator.Lang.CheckerBase.InternalTypes;
using Siemens.Welrator.Lang.PLInterface.DOLExternal.UDT;
using Siemens.Welrator.Lang.Types.DOLExternal.SymbolTable;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.PLInterface.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	public class StandardLocationNavigator : IStandardLocationNavigatorFactory
	{
		public static ILocationNavigator Create(IIECPLObject iecplObject)
		{
			if (iecplObject == null)
			{
				throw new ArgumentNullException("iecplObject");
			}
			// This forward navigator is block-level, so its NetId, UId and SortId stay at -1.
			return Create("Application.EditObject", iecplObject.CoreObject, null, new LocationNavigator(iecplObject));
		}

		/// <summary>
		/// sortId defaults to 1 here, while the interface member has no default and passes its
		/// caller's value.
		/// </summary>
		public static ILocationNavigator Create(IIECPLObject iecplObject, int netId, int uid, int sortId = 1)
		{
			if (iecplObject == null)
			{
				throw new ArgumentNullException("iecplObject");
			}
			// The network and element ids travel twice: as command arguments for the edit command
			// and inside the forward LocationNavigator, whose SortId orders navigators.
			NameObjectCollection arguments = new NameObjectCollection { { "NetId", netId }, { "UId", uid } };
			return Create("Application.EditObject", iecplObject.CoreObject, arguments, new LocationNavigator(iecplObject, netId, uid, sortId));
		}

		public static ILocationNavigator Create(ICoreObject commandObject, NameObjectCollection arguments = null, ILocationNavigator forwardNavigator = null)
		{
			return Create("Application.EditObject", commandObject, arguments, forwardNavigator);
		}

		public static ILocationNavigator Create(string commandId, ICoreObject commandObject, NameObjectCollection arguments = null, ILocationNavigator forwardNavigator = null)
		{
			// An empty id is rejected with ArgumentNullException, just like a null one.
			if (string.IsNullOrEmpty(commandId))
			{
				throw new ArgumentNullException("commandId");
			}
			if (commandObject == null)
			{
				throw new ArgumentNullException("commandObject");
			}
			StandardLocationNavigatorData data = new StandardLocationNavigatorData
			{
				CommandId = commandId,
				CommandObjects = new ICoreObject[] { commandObject },
				CommandArguments = arguments,
				ForwardNavigator = forwardNavigator
			};
			return Siemens.Automation.Basics.Goto.StandardLocationNavigator.Create(data);
		}

		public static ILocationNavigator SelectInPNV(IIECPLObject iecplObject, string locationText = null)
		{
			// A null iecplObject is not rejected here; its null core object is passed on.
			return SelectInPNV(iecplObject?.CoreObject, locationText);
		}

		public static ILocationNavigator SelectInPNV(ICoreObject coreObject, string locationText = null)
		{
			// Expand is passed as the string "true", not as a boolean.
			NameObjectCollection arguments = new NameObjectCollection(2)
			{
				["GenericBrowser.ID"] = "ProjectNavigator",
				["Expand"] = "true"
			};
			// Without an explicit locationText, the object's name becomes the heading.
			StandardLocationNavigatorData data = new StandardLocationNavigatorData
			{
				CommandId = "Application.GotoNavigation",
				CommandObjects = new ICoreObject[] { coreObject },
				CommandArguments = arguments,
				LocationText = (MultilingualText)(locationText ?? coreObject.GetName())
			};
			return Siemens.Automation.Basics.Goto.StandardLocationNavigator.Create(data);
		}

		ILocationNavigator IStandardLocationNavigatorFactory.Create(IIECPLObject iecplObject)
		{
			return Create(iecplObject);
		}

		ILocationNavigator IStandardLocationNavigatorFactory.Create(IIECPLObject iecplObject, int netId, int uid, int sortId)
		{
			return Create(iecplObject, netId, uid, sortId);
		}

		ILocationNavigator IStandardLocationNavigatorFactory.Create(ICoreObject commandObject, NameObjectCollection arguments, ILocationNavigator forwardNavigator)
		{
			return Create(commandObject, arguments, forwardNavigator);
		}

		ILocationNavigator IStandardLocationNavigatorFactory.Create(string commandId, ICoreObject commandObject, NameObjectCollection arguments, ILocationNavigator forwardNavigator)
		{
			return Create(commandId, commandObject, arguments, forwardNavigator);
		}

		ILocationNavigator IStandardLocationNavigatorFactory.SelectInPNV(IIECPLObject iecplObject, string locationText)
		{
			return SelectInPNV(iecplObject, locationText);
		}

		ILocationNavigator IStandardLocationNavigatorFactory.SelectInPNV(ICoreObject coreObject, string locationText)
		{
			return SelectInPNV(coreObject, locationText);
		}
	}
}
