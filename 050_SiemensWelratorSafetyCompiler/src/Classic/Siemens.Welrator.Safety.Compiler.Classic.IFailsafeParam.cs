/*
 * Describes a failsafe parameter reference: its standard ident and member, a DB number and display
 * names. It also looks up the associated block interface item for a program and the address range
 * through address know-how.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressHandling;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
  internal interface IFailsafeParam
  {
    IIdent StdParam { get; }

    int DBNr { get; }

    IMember StdParamItem { get; }

    string ZwergName { get; }

    bool IsPartlyQualifiedDBAccess();

    IMember GetAssociatedBlockInterfaceItem(IFailsafeProgram prog);

    IFailsafeAddressRange GetAddressRange(IAddressModuleKnowHow adressKnowHow);

    int GetDbNr();

    string ExtendedDisplayName { get; }
  }
}
