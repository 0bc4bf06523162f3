/*
 * Contract with two checks over source text, each returning a list of strings; IImportFactory
 * creates it without arguments.
 */
namespace Siemens.Welrator.Lang.Documents.DOL
{
    using System.Collections.Generic;

    internal interface INetworkPragmaValidator
    {
        IList<string> ValidateNetworkPragmas(string source);

        IList<string> ValidatePragmas(string source);
    }
}
