using System;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Shows every name as it is stored: no quotes, no "#" scope identifier, no "$" escapes and no
    /// shortening by the caller's namespace, so the text is the same wherever it is asked for. The
    /// structure path, indices and access modifiers are kept. The symbol keys of the ident manager are
    /// built from it, so a name looked up as typed and the ident made for it give the same key.
    /// </summary>
    internal class VerbatimIdentDisplayStringStrategy : IdentDisplayStringStrategyBase, IIdentDisplayStringStrategy
    {
        public string ComputeDisplayOfNamedConstant(IConstant constant)
        {
            if (string.IsNullOrEmpty(constant.Name))
            {
                throw new ArgumentException("LocalConstants and GlobalConstants must have a name which is not null or empty", nameof(constant));
            }

            return constant.Name;
        }

        public string ComputeDisplayOfNamedSimpleAccess(ISimpleAccess simpleAccess)
        {
            return DisplayStringUtilities.InsertModifier(simpleAccess.Name, simpleAccess.SimAccModifier, simpleAccess.AccessModifier);
        }

        public string ComputeDisplayOfAddress(IAddress address)
        {
            return address.Name;
        }

        public string ComputeDisplayOfTypeOperand(ITypeOperand typeOperand)
        {
            return typeOperand.Name;
        }

        public new string ComputeDisplayOfDirectType(IDirectType directType)
        {
            return directType.Name;
        }

        public string ComputeDisplayOfIdent(IIdent ident)
        {
            return ident.Name;
        }

        public string ComputeDisplayOfFirstAccessObject(string name, OperandScope scope, bool containsNamespace, string namespaceOfCaller)
        {
            return name;
        }

        public new string ComputeDisplayOfAccessObject(string name)
        {
            return name;
        }

        public string ComputeDisplayOfNamedValue(INamedValueIdent namedValue)
        {
            return ComputeDisplayOfNamedValueWithFormat(namedValue.NamedValueTypeName, namedValue.Name);
        }

        public string ComputeDisplayOfNamedValueType(INamedValueTypeIdent namedValueTypeIdent)
        {
            return namedValueTypeIdent.Name;
        }
    }
}
