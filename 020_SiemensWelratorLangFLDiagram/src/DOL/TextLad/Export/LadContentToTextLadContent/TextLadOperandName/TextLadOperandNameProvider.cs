/*
 * Renders operands and block calls as text-ladder operand names. A valid ident without access
 * objects is shown by its display name, and global-instance names and non-address temporary names
 * are turned into dot-prefixed form. An ident with access objects is rebuilt from its
 * access-object chain, index idents, dereference marks and access modifier, with a scope prefix in
 * front. Invalid idents are wrapped in double quotes. Index idents go through the same entry
 * point, so nested indices follow the same rules.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using System;
using System.Text;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName
{
    internal class TextLadOperandNameProvider : OperandNameProviderBase
    {
        public TextLadOperandNameProvider()
        {
        }

        /// <summary>
        /// Example: a block name rendered as Blk, with instanceIdent null and instanceDisplayName
        /// DB, gives "DB" from the invalid-ident rule plus .Blk, which is "DB".Blk. Without any
        /// instance hint, only the block name is returned.
        /// </summary>
        public override string GetTextLadNameForCREF(IBlockInterfaceInfo blockInterfaceInfo, bool hasInstanceReference, IIdent instanceIdent, string instanceDisplayName)
        {
            if (blockInterfaceInfo == null)
            {
                throw new System.ArgumentNullException("blockInterfaceInfo");
            }
            string blockName = GetTextLadNameForIdent(blockInterfaceInfo);

            if (hasInstanceReference || instanceIdent != null || !string.IsNullOrEmpty(instanceDisplayName))
            {
                // The dot is added only when the block name does not already start with one,
                // because the global-instance and temporary rules can already produce a leading
                // dot.
                if (!blockName.StartsWith("."))
                {
                    blockName = "." + blockName;
                }

                return GetTextLadNameForParameter(instanceIdent, instanceDisplayName) + blockName;
            }

            return blockName;
        }
        /// <summary>
        /// Valid idents keep their structure, while invalid ones fall back to their quoted display
        /// string.
        /// </summary>
        protected override string GetTextLadNameForIdent(IIdent ident)
        {
            string result;
            if (ident.IsValid())
            {
                result = GetTextLadNameForValidIdent(ident);
            }
            else
            {
                result = GetTextLadNameForInvalidIdent(ident.Display());
            }

            return result;
        }

        protected override string GetTextLadNameForInvalidIdent(string displayName)
        {
            // A name already enclosed in quotes is returned unchanged, so quoting is never
            // doubled; otherwise abc becomes "abc".
            if (displayName.StartsWith("\"") && displayName.EndsWith("\""))
            {
                return displayName;
            }
            return "\"" + displayName + "\"";
        }

        private string GetTextLadNameForValidIdent(IIdent ident)
        {
            string result;

            // Only an ISimaticStorage with a non-null BaseAccessObjects takes the access-object
            // path. Any other ident, or a storage without that list, uses its display name.
            var storage = ident as ISimaticStorage;
            if (storage?.BaseAccessObjects == null)
            {
                result = GetTextLadNameWithoutAccessObject(ident);
            }
            else
            {
                result = GetTextLadNameFromAccessObject(ident);
            }

            return result;
        }

        private string GetTextLadNameWithoutAccessObject(IIdent ident)
        {
            var identName = ident.Display();
            // Only global-instance idents and temporaries that are not addresses are rewritten;
            // every other scope returns the display name as is.
            if (ident.Scope == OperandScope.GlobalInstance || (ident.Scope == OperandScope.Temporary && !(ident is IAddress)))
            {
                if (identName.StartsWith("\""))
                {
                    // Assumes the name is quoted at both ends and drops the first and last
                    // characters, so "Motor" becomes Motor.
                    var nonLimitedIdentName = identName.Substring(1, identName.Length - 2);
                    // If StringUtils.HasSpecialCharacter flags the inner name, the quotes are kept
                    // and the result is ."Motor"; otherwise they are dropped and the result is
                    // .Motor.
                    if (StringUtils.HasSpecialCharacter(nonLimitedIdentName))
                    {
                        identName = '.' + identName;
                    }
                    else
                    {
                        identName = '.' + nonLimitedIdentName;
                    }
                }
            }
            return identName;
        }

        private string GetTextLadNameFromAccessObject(IIdent ident)
        {
            var sematicStorageOperand = (ISimaticStorage)ident;
            var accessString = new StringBuilder();
            accessString.Append(GetAccessObjectsName(sematicStorageOperand));
            accessString.Append(GetAccessModifier(sematicStorageOperand));
            // The scope prefix goes in front of the whole string. With access objects a and b and
            // no modifier, a parameter gives #a.b, a temporary gives .a.b, and other scopes get no
            // prefix.
            return GetPrefixCharacterForIdent(ident.Scope) + accessString;
        }

        private string GetAccessObjectsName(ISimaticStorage sematicStorageOperand)
        {
            var accessObjectName = new StringBuilder();
            foreach (var accessObject in sematicStorageOperand.BaseAccessObjects)
            {
                // Access objects are joined with dots. Each part is the name (quoted when it has
                // special characters), then a value dereference mark, then its index list, then an
                // index dereference mark. For example, arr with indices i and j and only the index
                // flag set gives arr[i,j]^.
                if (accessObjectName.Length != 0)
                    accessObjectName = accessObjectName.Append(".");
                var name = accessObject.Name;
                if (StringUtils.HasSpecialCharacter(name))
                {
                    name = '\"' + name + '\"';
                }
                accessObjectName = accessObjectName.Append(name);
                // add ^ if necessary
                accessObjectName.Append(GetDerefCharacter(accessObject, DerefFlags.Value));
                // add []
                accessObjectName.Append(GetIndexIdentsName(sematicStorageOperand.IdentManager, accessObject.RefIdIndices));
                // add ^ if necessary
                accessObjectName.Append(GetDerefCharacter(accessObject, DerefFlags.Index));
            }
            return accessObjectName.ToString();
        }

        private string GetIndexIdentsName(IBaseIdentManager identManager, int[] refIdIndices)
        {
            string result = string.Empty;
            // A null or empty index array yields the empty string, so no brackets are written.
            if (refIdIndices != null && refIdIndices.Length > 0)
            {
                var indices = new StringBuilder();
                foreach (int identifierIndex in refIdIndices)
                {
                    if (indices.Length != 0)
                    {
                        indices.Append(",");
                    }
                    // Each index id is looked up in the storage's ident manager and rendered
                    // through GetTextLadNameForIdent, so an index that itself has access objects
                    // is expanded the same way.
                    var ident = identManager.Get(identifierIndex);
                    indices.Append(GetTextLadNameForIdent(ident));
                }
                result = "[" + indices + "]";
            }
            return result;
        }

        /// <summary>
        /// Tests one flag bit of DerefFlagsValue. The caller asks for DerefFlags.Value before the
        /// index list and for DerefFlags.Index after it.
        /// </summary>
        private string GetDerefCharacter(IBaseAccessObject accessObject, DerefFlags condition)
        {
            if ((accessObject.DerefFlagsValue & condition) != 0)
            {
                return "^";
            }
            return string.Empty;
        }

        private string GetAccessModifier(ISimaticStorage sematicStorageOperand)
        {
            var accessModifierString = new StringBuilder();
            var accessModifier = sematicStorageOperand.AccessModifier;
            if (accessModifier != AccessModifier.None)
            {
                accessModifierString.Append(".%");
                // Any modifier other than None is appended as .% followed by its enum member name
                // in upper case.
                accessModifierString.Append(accessModifier.ToString().ToUpperInvariant());
            }

            return accessModifierString.ToString();
        }

        private string GetPrefixCharacterForIdent(OperandScope scope)
        {
            switch (scope)
            {
                case OperandScope.Temporary:
                    return ".";
                case OperandScope.Parameter:
                    return "#";
                default:
                    return string.Empty;
            }
        }
    }
}
