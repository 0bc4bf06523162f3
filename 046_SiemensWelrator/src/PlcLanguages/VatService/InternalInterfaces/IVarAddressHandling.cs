/*
 * Holds the address and symbol of a line operand, with OldSymbol kept beside Symbol. Both can be
 * set from a string, an ident (with or without parsing), or a tag given as a core object or as an
 * IBLTag.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.PlcLanguages.VatService.InternalInterfaces
{
	internal interface IVarAddressHandling
	{
		string Address { get; }
		string Symbol { get; }
        string OldSymbol { get; }

        SimpleAccessModifier SimpleAccessModifier { get; }

        void SetAddressString(string str);
		void SetTagString(string str);
        void SetIdent(IIdent ident);
        void SetIdentWithoutParsing(IIdent ident);
        void SetTag(ICoreObject tag);
        void SetTag(IBLTag tag);

        /// <summary>
        /// Takes str by ref, so besides returning an ident the call can rewrite the caller's
        /// string.
        /// </summary>
        IIdent RecreateAsPeripheryAccessIfNeeded(IIdent ident, ref string str);    
    }
}
