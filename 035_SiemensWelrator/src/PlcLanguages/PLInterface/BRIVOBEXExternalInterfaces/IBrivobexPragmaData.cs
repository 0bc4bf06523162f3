using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

[PublicUse()]
public interface IBrivobexPragmaData
{
    int Id { get; }
    string Identifier { get; }
    bool BelongsTo(string pragmaIdentifier);

    IEnumerable<string> ListOfParameter { get; }
};
