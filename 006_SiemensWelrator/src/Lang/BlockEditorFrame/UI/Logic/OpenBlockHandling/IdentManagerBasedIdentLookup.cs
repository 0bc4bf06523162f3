/*
 * Resolves an ident name against a block through that block's ident manager. A leading '#' selects
 * block-local scope and is stripped; any other name is looked up in global scope. The lookup runs
 * under a read-only registration that is disposed after Get returns.
 */
using System;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class IdentManagerBasedIdentLookup : IIdentLookup
    {
        public IIdent FindIdentByName(ICoreObject block, string identName)
        {
            if (block == null) throw new ArgumentNullException("block");
            if (identName == null) throw new ArgumentNullException("identName");

            var operandScope = IdentManager.DOLExternal.Ident.OperandScope.Global;
            // For example, "#count" is looked up as "count" in BlockLocal scope, while "Motor" is
            // looked up unchanged in Global scope.
            if (identName.StartsWith("#"))
            {
                //Symbolically addressed local ident: Strip off the hash
                operandScope = IdentManager.DOLExternal.Ident.OperandScope.BlockLocal;
                identName = identName.Substring(1);
            }

            var identManager = IdentManagerUtilities.GetIdentManagerFor(block);
            // Disposing the registration ends the read-only session. The ident fetched inside it
            // is still returned to the caller.
            using (identManager.Register(IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.ReadOnly))
            {
                var ident = identManager.Get(identManager.FindIdentByName(identName, operandScope));
                return ident;
            }
        }
    }
}
