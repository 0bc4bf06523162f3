/*
 * Commits changes to an existing symbol: a global section updates the tag behind the symbol's
 * ident, and any other section updates the interface member behind it. For a tag, the tag
 * reference is first marked for check-in. Then each TagInformation value that differs from the
 * current property value is written through the "Common.SetProperty" command, stopping at the
 * first one that is not handled. For an interface member, name, type and comment are set inside a
 * bulk-mode scope of the member view. The name the member holds afterwards is then copied back to
 * the symbol object.
 */
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Enumeration = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Enumeration;
using Siemens.Automation.DomainServices;
using ICoreExtensionServiceFacade = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.ICoreExtensionServiceFacade;
using CoreExtensionFacade = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.CoreExtensionFacade;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using ITagInformation = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades.ITagInformation;
using MultiUserExtensions = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.MultiUserExtensions;
using System.Diagnostics.Contracts;
using Siemens.Automation.CommonServices;
using IPropertyAdapter = Siemens.Automation.Basics.DataBinding.IPropertyAdapter;
using IPropertyContainer = Siemens.Automation.Basics.DataBinding.IPropertyContainer;
using ServiceProviderHelper = Siemens.Automation.Basics.ServiceProviderHelper;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Utilities
{
    internal sealed class ModifyStrategy : CommitStrategyBase
    {
        public override bool Commit(INewSymbolObject newSymbolObject)
        {
            return newSymbolObject.Section.IsGlobal()
                       ? ModifyTag(newSymbolObject)
                       : ModifyInterfaceItem(newSymbolObject);
        }

        private static bool ModifyTag(INewSymbolObject newSymbolObject)
        {
            // Only an ident that is an ISimpleAccess with a tag reference is marked; other idents
            // go straight to the property update.
            var symbol = newSymbolObject.Ident as ISimpleAccess;
            if (symbol != null
                && symbol.TagRef != null)
            {
                MultiUserExtensions.MarkForCheckin(symbol.TagRef, true);
            }

            var tagInformation = TagInformation.CreateFor(newSymbolObject);

            // The tag is looked up again from the ident, by the same rule as the marking step
            // above.
            return TrySetTagProperties(newSymbolObject.Service.CommandProcessor, GetTag(newSymbolObject), tagInformation);
        }

        private static bool ModifyInterfaceItem(INewSymbolObject newSymbolObject)
        {
            var interfaceItem = GetInterfaceItem(newSymbolObject);
            INewSymbolService service = newSymbolObject.Service;

            // The commit fails when no member is found: when there is no code block, or when the
            // ident is neither a storage nor a local constant.
            if (interfaceItem == null)
            {
                return false;
            }

            // All member edits happen while the member view's bulk mode is open; the using block
            // closes it after the name has been read back.
            using (interfaceItem.MemberView.UseBulkMode())
            {
                interfaceItem.Name = newSymbolObject.Name;
                interfaceItem.TypeName = newSymbolObject.DataType.Name;
                // In a textual block view the comment is set through SetComment with the invariant
                // culture; otherwise it is assigned to the Comment property.
                if (Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.IsTextualView(service.CodeBlock.CoreObject))
                {
                    var comment = newSymbolObject.Comment;
                    interfaceItem.SetComment(comment, CultureInfo.InvariantCulture, true);
                }
                else
                {
                    interfaceItem.Comment = newSymbolObject.Comment;
                }

                // The name is read back from the member after the assignment, so the symbol object
                // holds the name the member actually has.
                newSymbolObject.Name = interfaceItem.Name;
            }

            return true;
        }

        private static IBLTag GetTag(INewSymbolObject newSymbolObject)
        {
            var symbol = newSymbolObject.Ident as ISimpleAccess;
            if (symbol != null
                && symbol.TagRef != null)
            {
                // The tag is reached as the IBLTag service of the tag reference; a reference
                // without that service yields null.
                return symbol.TagRef.GetService(typeof(IBLTag)) as IBLTag;
            }

            return null;
        }

        private static IMember GetInterfaceItem(INewSymbolObject newSymbolObject)
        {
            INewSymbolService service = newSymbolObject.Service;
            if (service.CodeBlock != null)
            {
                // Storage idents are tried before local constants, and any other kind of ident
                // yields no member.
                var storage = newSymbolObject.Ident as ISimaticStorage;
                if (storage != null)
                {
                    return storage.GetMember();
                }

                var local = newSymbolObject.Ident as ILocalConstant;
                if (local != null)
                {
                    return local.GetMember();
                }
            }

            return null;
        }

        private static bool TrySetTagProperties(ICommandProcessor commandProcessor, IBLTag tag, ITagInformation tagInformation)
        {
            {
                var propertyContainer = ServiceProviderHelper.AccessService<IPropertyContainer>(tag);

                if (propertyContainer == null)
                {
                    return false;
                }

                foreach (var tagPropertyItem in tagInformation.GetValues())
                {
                    var propertyAdapter = propertyContainer[tagPropertyItem.Key];
                    var newPropertyValue = tagPropertyItem.Value;

                    // Values equal to the current ones are skipped, so unchanged properties issue
                    // no command.
                    if (NeedToUpdatePropertyValue(propertyAdapter, newPropertyValue))
                    {
                        {
                            if (!UpdatePropertyValue(commandProcessor, propertyAdapter, newPropertyValue))
                            {
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
        }

        private static bool NeedToUpdatePropertyValue(IPropertyAdapter propertyAdapter, object newPropertyValue)
        {
            // A null new value or a missing adapter always counts as a change. Otherwise the new
            // value's Equals decides, so a boxed int 5 against a boxed long 5 counts as different.
            // For example, "MW10" against a current "MW10" gives false and the write is skipped.
            return newPropertyValue is null
                   || propertyAdapter is null
                   || !newPropertyValue.Equals(propertyAdapter.PropertyValue);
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
    }

}
