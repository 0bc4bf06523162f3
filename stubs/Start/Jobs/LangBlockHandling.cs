// Jobs of the block handling's compile support (part 007): a compiler plug-in fills a compile result
// of a code block, data block or user data type through its interface, and the engineering system
// reads the payload back through the matching reader, as the block handling's synchronizers do.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Start.Jobs
{
    static class LangBlockHandling
    {
        [Job("compile-result", "code|db|udt [error:MESSAGE|omsp:HEX|classic:HEX|retain:HEX|volatile:HEX ...] - fills a compile result (omsp adds a blob; db takes all items, udt errors and omsp, code errors) and prints its payload read back")]
        static string CompileResult(string[] args)
        {
            var items = args.Skip(1).Select(a => a.Split(new[] { ':' }, 2)).ToList();
            Func<string, string[]> values = key => items.Where(i => i[0] == key).Select(i => i.Length > 1 ? i[1] : null).ToArray();
            Func<string, byte[]> blob = key => Bytes(values(key).LastOrDefault());
            string[] errors = values("error");
            IList<byte[]> omsp = values("omsp").Select(Bytes).ToList();
            var lines = new List<string>();
            switch (args[0].ToLowerInvariant())
            {
                case "code":
                    ICodeBlockCompileResult code = new CodeBlockCompileResult();
                    Array.ForEach(errors, code.LogErrorMessage);
                    var codeRead = (ICodeBlockCompileResultReader)code.CreateCompileResultPayload();
                    lines.Add($"has errors: {code.HasErrors}");
                    lines.Add($"errors: {List(codeRead.Errors)}");
                    break;
                case "udt":
                    IUserDataTypeCompileResult udt = new UserDataTypeCompileResult();
                    Array.ForEach(errors, udt.LogErrorMessage);
                    if (omsp.Count > 0) udt.SetOMSpBlobs(omsp);
                    var udtRead = (IUserDataTypeCompileResultReader)udt.CreateCompileResultPayload();
                    lines.Add($"has errors: {udt.HasErrors}");
                    lines.Add($"errors: {List(udtRead.Errors)}");
                    lines.Add($"omsp: {List(udtRead.OMSpBlobs.Select(Hex))}");
                    break;
                case "db":
                    IDataBlockCompileResult db = new DataBlockCompileResult();
                    Array.ForEach(errors, db.LogErrorMessage);
                    if (omsp.Count > 0) db.SetOMSpBlobs(omsp);
                    if (values("classic").Any()) db.SetClassicBlob(blob("classic"));
                    if (values("retain").Any()) db.SetRetainBlob(blob("retain"));
                    if (values("volatile").Any()) db.SetVolatileBlob(blob("volatile"));
                    var dbRead = (IDataBlockCompileResultReader)db.CreateCompileResultPayload();
                    lines.Add($"has errors: {db.HasErrors}");
                    lines.Add($"errors: {List(dbRead.Errors)}");
                    lines.Add($"omsp: {List(dbRead.OMSpBlobs.Select(Hex))}");
                    lines.Add($"classic: {Hex(dbRead.ClassicBlob)}");
                    lines.Add($"retain: {Hex(dbRead.RetainBlob)}");
                    lines.Add($"volatile: {Hex(dbRead.VolatileBlob)}");
                    break;
                default:
                    throw new ArgumentException($"no compile result kind '{args[0]}'");
            }
            return string.Join(Environment.NewLine, lines);
        }

        static byte[] Bytes(string hex) =>
            hex == null ? null : hex.Length % 2 != 0 ? throw new ArgumentException($"'{hex}' has an odd number of hex digits") : Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(2 * i, 2), 16)).ToArray();

        static string List(IEnumerable<string> items) => items.Any() ? string.Join(" | ", items) : "-";

        static string Hex(IEnumerable<byte> bytes) => bytes.Any() ? string.Concat(bytes.Select(b => b.ToString("X2"))) : "-";
    }
}
