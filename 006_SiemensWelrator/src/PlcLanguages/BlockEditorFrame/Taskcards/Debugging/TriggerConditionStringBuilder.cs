/*
 * Builds the short display text for a debug trigger, such as the text shown in the trigger
 * condition toolbar. GetStringRepresentation checks the global DB, the instance DB and the call
 * path in turn and collects one localized text per part that is set. One part yields that part's
 * text, two or more yield the shared "multiple" text, and none or a null trigger yields the "none"
 * text. DB parts are resolved by name through the caller's block resolver; call-path parts are
 * resolved through the facade, block by block. The nested StringFactory owns all resource keys.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using CallPathLexer = Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.Breakpoints.CallPathLexer;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    internal static class TriggerConditionStringBuilder
    {
        internal static MultiLanguageString GetStringRepresentation(IDebugTrigger debugTrigger, 
            System.Func<string, ICoreObject[]> blockResolver, IIecplFacade iecplFacade)
        {
            if (debugTrigger == null)
                return StringFactory.None();
            
            var elements = new List<MultiLanguageString>();
            if (debugTrigger.BlockDB > 0)
            {
                elements.Add(GetStringRepresentationOfGlobalDB(debugTrigger, blockResolver, iecplFacade));
            }
            if (debugTrigger.InstanceDB > 0)
            {
                elements.Add(GetStringRepresentationOfInstanceDB(debugTrigger, blockResolver, iecplFacade));
            }
            if (!debugTrigger.CallPath.IsNullOrEmpty())
            {
                elements.Add(GetStringRepresentationOfCallpath(debugTrigger, iecplFacade));
            }

            // For example a trigger with instance DB 5 and a call path gives two elements, so only
            // the "multiple" text is shown, not either detail.
            if (elements.Count == 1)
                return elements[0];
            if (elements.Count > 1)
                return StringFactory.Multiple();
            return StringFactory.None();
        }

        private static MultiLanguageString GetStringRepresentationOfCallpath(IDebugTrigger debugTrigger, IIecplFacade iecplFacade)
        {
            var callpathStrings = new List<string>();
            // Walks the path from its last entry to its first, so a stored path A, B, C is shown
            // as C, B, A joined by the call-path separator.
            for (var i = debugTrigger.CallPath.Count() - 1; i >= 0; i--)
            {
                var blockInterface = (ICodeBlock)iecplFacade.GetIECPLObject(debugTrigger.CallPath[i].CodeBlock);
                // If any block in the path can't be resolved, the whole list is dropped and the
                // callpath text is built from an empty list rather than a partial path.
                if (blockInterface == null)
                {
                    callpathStrings.Clear();
                    break;
                }

                var nameWithUnit = iecplFacade.GetNameWithUnit(blockInterface);
                var absoluteName = iecplFacade.GetAbsoluteName(blockInterface);

                // A block with a name-with-unit shows as that name followed by the absolute name
                // in brackets; without one, only the absolute name is used.
                callpathStrings.Add(string.IsNullOrEmpty(nameWithUnit)
                    ? absoluteName
                    : nameWithUnit + " [" + absoluteName + "]");
            }

            return StringFactory.Callpath(callpathStrings);
        }

        private static MultiLanguageString GetStringRepresentationOfGlobalDB(IDebugTrigger debugTrigger, 
            System.Func<string, ICoreObject[]> blockResolver, IIecplFacade iecplFacade)
        {
            return GetStringRepresentationOfDB(debugTrigger.BlockDB, StringFactory.GlobalDB, blockResolver, iecplFacade);
        }

        private static MultiLanguageString GetStringRepresentationOfInstanceDB(IDebugTrigger debugTrigger, 
            System.Func<string, ICoreObject[]> blockResolver, IIecplFacade iecplFacade)
        {
            return GetStringRepresentationOfDB(debugTrigger.InstanceDB, StringFactory.InstanceDB, blockResolver, iecplFacade);
        }

        private static MultiLanguageString GetStringRepresentationOfDB(int dbNumber, System.Func<string, MultiLanguageString> stringFactory, 
            System.Func<string, ICoreObject[]> blockResolver, IIecplFacade iecplFacade)
        {
            // The resolver is queried by the name "DB" plus the number, so DB number 12 is looked
            // up as "DB12".
            string dbName = string.Format("DB{0}", dbNumber);
            var coreObjects = blockResolver(dbName);
            // Only a single match that is a data block is used; no match, several matches or a
            // non-data block give an empty text.
            if (coreObjects != null && coreObjects.Length == 1 && coreObjects[0].IsTypeOf(DataBlockData.FullName))
            {
                var blockRepresentation = CallPathLexer.GetCallPathRepresentation(coreObjects[0], iecplFacade);
                return stringFactory(blockRepresentation);
            }
            return string.Empty;
        }

        private static class StringFactory
        {
            /// <summary>
            /// The none and multiple texts take no arguments, so one shared instance of each is
            /// reused, while the other three factories build a new text around their argument each
            /// call.
            /// </summary>
            private static readonly MultiLanguageString s_None =
                new MultiLanguageString("TriggerConditionNone",
                    typeof(GeneralResources));

            private static readonly MultiLanguageString s_Multiple =
                new MultiLanguageString("TriggerConditionMultiple",
                    typeof(GeneralResources));
            
            internal static MultiLanguageString InstanceDB(string blockRepresentation)
            {
                return new MultiLanguageString("TriggerConditionInstanceDB",
                    typeof(GeneralResources), new object[] { blockRepresentation });
            }

            internal static MultiLanguageString GlobalDB(string blockRepresentation)
            {
                return new MultiLanguageString("TriggerConditionGlobalDB",
                    typeof(GeneralResources), new object[] { blockRepresentation });
            }

            internal static MultiLanguageString Callpath(IEnumerable<string> blocks)
            {
                return new MultiLanguageString("TriggerConditionCallpath",
                    typeof(GeneralResources),
                    new object[] { string.Join(CallPathLexer.GetCallPathElementSeparator(), blocks) });
            }

            internal static MultiLanguageString None()
            {
                return s_None;
            }

            internal static MultiLanguageString Multiple()
            {
                return s_Multiple;
            }
        }
    }
}
