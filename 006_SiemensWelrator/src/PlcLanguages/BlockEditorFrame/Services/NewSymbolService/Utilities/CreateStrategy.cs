/*
 * Commits a new symbol by creating it: a global section yields a tag in the chosen tag table, and
 * any other section yields a member of the code block's interface. For a tag, the TagInformation
 * values are passed at creation and then written again one by one through the "Common.SetProperty"
 * command. The first command that is not handled makes the commit fail. For an interface member,
 * HMI accessibility and writability come from the settings service when a working context is
 * available. A creation error is reported as a dialog feedback. Both paths return true only when
 * every step succeeds.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Enumeration = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Enumeration;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using CreationParameters = Siemens.Welrator.PlcLanguages.Public.BlockInterface.CreationParameters;
using Siemens.Automation.CommonServices.SettingsService;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Utilities
{
    internal sealed class CreateStrategy : CommitStrategyBase
    {
        public override bool Commit(INewSymbolObject newSymbolObject)
        {
            if (newSymbolObject.Section.IsGlobal())
            {
                return CreateTag(newSymbolObject);
            }

            return CreateInterfaceItem(newSymbolObject);
        }

        private static bool CreateTag(INewSymbolObject newSymbolObject)
        {
            var tagInformation = TagInformation.CreateFor(newSymbolObject);

            // A null tag from the tag service makes the commit fail without further steps.
            var tag = newSymbolObject.Service.TagService.CreateTag(newSymbolObject.TagTable, tagInformation);

            if (tag != null)
            {
                var propertyContainer = tag.AccessService<IPropertyContainer>();

                if (propertyContainer == null)
                {
                    // A created tag that has no property container counts as a failed commit.
                    return false;
                }

                // Every value is written again, including those already given at creation, whereas
                // ModifyStrategy skips values that are already equal.
                foreach (var tagPropertyItem in tagInformation.GetValues())
                {
                    var propertyAdapter = propertyContainer[tagPropertyItem.Key];
                    var newPropertyValue = tagPropertyItem.Value;

                    {
                        // Stops at the first property the command processor does not report as
                        // handled; properties written before it keep their new values.
                        if (!UpdatePropertyValue(newSymbolObject.Service.CommandProcessor, propertyAdapter, newPropertyValue))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            return false;
        }

        private static bool CreateInterfaceItem(INewSymbolObject newSymbolObject)
        {
            INewSymbolService service = newSymbolObject.Service;
            IBlockBase parentCodeBlock = service.CodeBlock;

            // Class-local symbols go into the class block that owns a method block; if the code
            // block is not a method block or has no class block, the code block itself is used.
            if (newSymbolObject.Section.IsClassLocal())
            {
                parentCodeBlock = (parentCodeBlock as IMethodBlock)?.ClassBlock ?? parentCodeBlock;
            }

            var blockInterfaceSection = newSymbolObject.Section.ToBlockInterfaceSection();
            // If the block has no interface section of the required kind, the commit fails.
            var section = MemberViewUtils.GetBlockInterfaceSection(parentCodeBlock.CoreObject, blockInterfaceSection);

            if (section != null)
            {
                var name = newSymbolObject.Name;
                var dataTypeName = newSymbolObject.DataType.Name;
                var comment = newSymbolObject.Comment;

                // Without a working context or settings service, the new member is accessible from
                // HMI and writable.
                var isAccessibleFromHmi = true;
                var hmiReadOnly = false;

                var workingContext = service.GetWorkingContext();
                if (workingContext != null)
                {
                    var serviceManager = (ISettingsService)workingContext.DlcManager.Load( "Siemens.Automation.CommonServices.SettingsService" );

                    if (serviceManager != null)
                    {
                        isAccessibleFromHmi = serviceManager.GetValue<bool>( s_SetHMIAccessible );
                        // The writable setting is inverted because the creation parameters take a
                        // read-only flag.
                        hmiReadOnly = !serviceManager.GetValue<bool>( s_SetHMIWritable );
                    }
                }

                var creationParameters = new CreationParameters(name, dataTypeName)
                {
                    VerifyWithExtensions = true,
                    CommentText = comment,
                    IsHMIRelevant = isAccessibleFromHmi,
                    IsHMIReadOnly = hmiReadOnly
                };

                // AddChild reports failure through CreationError on the parameters, which is
                // checked right after the call.
                section.AddChild(creationParameters);
                if (creationParameters.CreationError != null)
                {
                    // The feedback carries the symbol name and the section text as arguments and
                    // is logged to the service's feedback context for display as a dialog.
                    IFeedback feedback = new FeedbackBuilder()
                                        .SetTitle(
                                            new MultiLanguageString(
                                                "Msg_NoOperandsToDefine_Title", typeof( FeedbackResources ) ) )
                                        .SetServiceId( BlockEditorFrameFeedback.ServiceId )
                                        .SetMessageId( BlockEditorFrameFeedback.MessageIdInterfaceItemNotCreated )
                                        .SetDisplayStrategy( DisplayStrategy.Dialog )
                                        .SetArguments( name, MemberUtilities.AsString( blockInterfaceSection ) )
                                        .Build();

                    feedback.Log( service.FeedbackContext );

                    return false;
                }

                return true;
            }

            return false;
        }

        private static bool UpdatePropertyValue(ICommandProcessor commandProcessor, IPropertyAdapter propertyAdapter, object newPropertyValue)
        {
            var result = CommandProcessorExtensions.Execute(commandProcessor,
                                                            PlcLanguages.Utilities.Command.WithId("Common.SetProperty")
                                                                   .AndArgument("PropertyAdapter", propertyAdapter)
                                                                   .AndArgument("Value", newPropertyValue));

            // Success means the return code includes the Handled flag; other flags may be set
            // alongside it.
            return Enumeration.HasAnyFlag(result.ReturnCode, CommandReturnCodes.Handled);
        }

        /// <summary>
        /// Settings keys read for the HMI defaults of new interface members.
        /// </summary>
        private const string s_SetHMIAccessible = "Simatic/Lang/Interface/SetHMIAccessible";
        private const string s_SetHMIWritable = "Simatic/Lang/Interface/SetHMIWritable";
    }
}
