/*
 * Builds goto navigators that run a UI command on a project object, chosen by a NavigationKind.
 * GetLocationNavigator maps the kind to a command id plus arguments and hands them to
 * CreateLocationNavigator. That method wraps the object, the arguments and an optional forward
 * navigator into a StandardLocationNavigator, labelled with the object's name.
 * GetLocationNavigatorForOpenCompileUnitElementInEditor prepares editor arguments for a compile
 * unit and then goes through GetLocationNavigator with OpenInEditor.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Collections;
using StandardLocationNavigator = Siemens.Automation.Basics.Goto.StandardLocationNavigator;

namespace Siemens.Welrator.PlcLanguages.Consistency
{
    public static class ConsistencyLocationNavigator
    {
        public static ILocationNavigator GetLocationNavigator(ICoreObject commandObject, NavigationKind navigation, NameObjectCollection additionalArguments = null, ILocationNavigator forwardNavigator=null)
        {
            
            String commandID = string.Empty;
            NameObjectCollection commandArguments = new NameObjectCollection();
            // When additionalArguments is given, that same collection is used and not copied, so
            // the keys set for SelectInPnv are written into the caller's collection.
            if (additionalArguments != null)
            {
                  commandArguments = additionalArguments;
            }

            switch (navigation)
            {
                case NavigationKind.SelectInPnv: commandID = "Application.GotoNavigation";
                                 commandArguments["GenericBrowser.ID"] = "ProjectNavigator";
                                 commandArguments["Expand"] = "true";
                                 break;

                case NavigationKind.OpenInTreeInfo: commandID = "IECPL.Plugin.ShowPluginTree";
                                break;
                case NavigationKind.OpenInEditor: commandID = "Application.EditObject";
                                break;
                // OpenInOFViewer yields null, as does any kind not listed, so callers must handle
                // getting no navigator.
                case NavigationKind.OpenInOFViewer: return null;
                case NavigationKind.OpenInBIS: commandID = "IECPL.Plugin.ShowBlockInterfaceInfo";
                                break;
                case NavigationKind.OpenInIMInternals: commandID = "IECPL.Plugin.IdentManagerView";
                                break;
                default:
                    return null;
            }

           return CreateLocationNavigator(commandID, commandObject, commandArguments, forwardNavigator);
         
        }

        public static ILocationNavigator GetLocationNavigatorForOpenCompileUnitElementInEditor(ICompileUnit compileUnit, int elementUId = 0)
        {
            if (compileUnit == null)
                throw new ArgumentNullException("compileUnit");

            NameObjectCollection commandArguments = new NameObjectCollection();
            // UID is only sent for a nonzero element id, so the default 0 opens the compile unit
            // without targeting one element.
            if (elementUId != 0)
            {
                commandArguments.Add("UID", elementUId);
            }
            commandArguments.Add("NetID", (compileUnit.RefID));

            // The navigator targets the compile unit's parent core object, and NetID identifies
            // the unit itself. A parent that is not an IBusinessLogicObject makes the cast throw
            // InvalidCastException.
            return GetLocationNavigator(((IBusinessLogicObject)compileUnit.Parent).CoreObject, NavigationKind.OpenInEditor, commandArguments);

        }
        private static ILocationNavigator CreateLocationNavigator(string id, ICoreObject commandObject, NameObjectCollection commandArguments, ILocationNavigator forwardNavigator)
        {
              // The command object list holds just the one command object, whose name also becomes
              // the location text.
              return StandardLocationNavigator.Create(new StandardLocationNavigatorData
                    {
                        CommandId = id,
                        CommandObjects = new ArrayList { commandObject },
                        CommandArguments = commandArguments,
                        ForwardNavigator = forwardNavigator,
                        LocationText = commandObject.GetName()
                    });
        }
    }
}
