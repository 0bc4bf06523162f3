/*
 * Holds the restricted-symbols check mode for one ident-manager context, together with the target,
 * kind and name of the context object. The constructor always starts in Global mode and adds the
 * Local flag only when the context supports local block interface access and its SplSwTarget is an
 * ISwTarget. When that access is not supported, ContextObjectKind and SwTarget keep their default
 * values. DisableLocalCheckMode clears Local for a limited scope, and disposing the returned
 * object restores the previous mode.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.Context.Interfaces;
using Siemens.Welrator.Lang.Platform.DOLInternal.LanguageSupport;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal class RestrictedSymbolsScope : IRestrictedSymbolsScope, IRestrictedSymbolsScopeModify
    {
        private IIdentManagerContextInternal Context { get; }
        public RestrictedSymbolsCheckMode CheckMode { get; private set; }
        public ISwTarget SwTarget { get; }
        public string NamespaceOfContextObject => Context.NamespaceOfContextObject;
        public string EntityNameOfContextObject => Context.EntityNameOfContextObject;
        public DeclarationKind ContextObjectKind { get; }

        public RestrictedSymbolsScope(IIdentManagerContextInternal context)
        {
            // Namespace and entity name are read from the context on every access, so they follow
            // later changes of the context.
            Context = context ?? throw new ArgumentNullException(nameof(context));
            CheckMode = RestrictedSymbolsCheckMode.Global;

            if (!Context.IsLocalBlockInterfaceAccessSupported)
            {
                return;
            }

            // The block class is mapped before the target is checked, so an unhandled block class
            // throws even when the target would not enable the Local mode.
            ContextObjectKind = MapBlockClassToDeclarationKind(Context.Block.BlockBl.Blocktype);
            // The "as" cast yields null for targets that are not ISwTarget, and the Local flag is
            // then left off.
            SwTarget = context.Target.SplSwTarget as ISwTarget;

            if (SwTarget != null)
            {
                // The flags are combined, so the mode becomes Global plus Local rather than Local
                // replacing Global.
                CheckMode |= RestrictedSymbolsCheckMode.Local;
            }
        }

        /// <summary>
        /// Block classes with several spellings map to one declaration kind. Any class without a
        /// case, including the ones listed explicitly before default, throws an
        /// InvalidOperationException.
        /// </summary>
        private static DeclarationKind MapBlockClassToDeclarationKind(BlockClass blockClass)
        {
            switch (blockClass)
            {
                case BlockClass.FB:
                case BlockClass.FunctionBlock:
                case BlockClass.FunctionBlockInstance:
                    return DeclarationKind.FunctionBlock;
                case BlockClass.FC:
                case BlockClass.Function:
                case BlockClass.SFC:
                case BlockClass.SystemFunction:
                    return DeclarationKind.Function;
                case BlockClass.DB:
                case BlockClass.DataBlock:
                case BlockClass.InstanceDataBlock:
                case BlockClass.DataBlockInstance:
                    return DeclarationKind.DataBlock;
                case BlockClass.SourceDataBlock:
                    return DeclarationKind.SourceDataBlock;
                case BlockClass.OB:
                case BlockClass.OrganizationBlock:
                    return DeclarationKind.OrganizationBlock;
                case BlockClass.ModuleDrvDefBlock:
                    return DeclarationKind.ModuleDrvDefBlock;
                case BlockClass.CallAvailabilityBlock:
                case BlockClass.ToolInterface:
                    return DeclarationKind.ModuleBlock;
                case BlockClass.SourceContent:
                    return DeclarationKind.SourceContent;

                case BlockClass.UndefinedBlock:
                case BlockClass.TaskBlock:
                case BlockClass.Ged_Message:
                case BlockClass.Ged_Face:
                case BlockClass.WelratorGraphDB:
                case BlockClass.RoutelessFunctionBlock:
                case BlockClass.ApplicationControlledFunctionBlock:
                case BlockClass.OperatorFunctionBlock:
                default:
                    throw new InvalidOperationException($"{blockClass} not handled!");
            }
        }

        public IDisposable DisableLocalCheckMode()
        {
            // The whole previous mode is captured rather than only the Local bit. Nested disables
            // therefore restore correctly when they are disposed in reverse order.
            var currentCheckMode = CheckMode;
            CheckMode = CheckMode & ~RestrictedSymbolsCheckMode.Local;

            return OnDispose.Invoke(() => { CheckMode = currentCheckMode; });
        }
    }
}
