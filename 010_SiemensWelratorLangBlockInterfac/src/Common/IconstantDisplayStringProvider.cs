/*
 * Declares two ways to turn constants into display text: a structural constant seen from a
 * namespace context, with a flag on local constant values, or a plain value within a declaration.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Language.Entity;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
    internal interface IConstantDisplayStringProvider
    {
        string GetDisplay(INamespaceInfo contextInfo, IStructuralConstant structuralConstant, bool showLocalConstantValues);
        string GetDisplay(IDeclaration declaration, Value value);
    }
}
