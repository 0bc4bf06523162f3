/*
 * Decides which declarations and document paths belong to a compile scope. Declarations are always
 * in scope. A document path is in scope only if it has at least two backslash-separated segments
 * and the scope identifier allows it. For Units scopes, the first segment must match the name of
 * one of the scope's units.
 */
using System;
using System.Linq;
using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.MakeScope
{
    internal class CompileScopeImpl : ICompileScope
    {
        private readonly Make.CompileScope m_CompileScope;

        public CompileScopeImpl(Make.CompileScope compileScope)
        {
            m_CompileScope = compileScope;
        }

        public bool IsInScope(IDeclaration declaration)
        {
            return true;
        }

        public bool IsInScope(string documentPath)
        {
            if (documentPath == null)
            {
                throw new ArgumentNullException(nameof(documentPath));
            }

            // Example: "UnitA\Blocks\Main" splits into three segments with unitName "UnitA". A
            // path with no backslash gives one segment and is out of scope before the identifier
            // is checked, even for library scopes.
            var documentPathSegments = documentPath.Split(new[] { '\\' });

            if (documentPathSegments.Length < 2)
            {
                return false;
            }

            var unitName = documentPathSegments[0];

            switch (m_CompileScope.Identifier)
            {
                case ScopeIdentifier.LibraryStandard:
                case ScopeIdentifier.LibraryProject:
                    {
                        return true;
                    }

                case ScopeIdentifier.Units:
                    {
                        return m_CompileScope.Units.Any(u => u.GetName() == unitName);
                    }

                case ScopeIdentifier.ProgramBlocks:
                case ScopeIdentifier.PlcDataTypes:
                    {
                        return false;
                    }

                case ScopeIdentifier.Plc:
                case ScopeIdentifier.Unknown:
                default:
                    return false;
            }
        }
    }
}
