// Jobs of the PLC languages' basic parts: 003 (contract attributes), 015 (cross-reference
// locations) and 022 (ident template parameters).
using System;
using System.Linq;
using System.Reflection;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Start.Jobs
{
    static class LangBasics
    {
        [Job("contracts", "- lists, per loaded part, the types that carry a public or internal design contract")]
        static string Contracts(string[] args)
        {
            return string.Join(Environment.NewLine, Host.Parts.Select(part =>
            {
                Type[] types = Host.Types(part).ToArray();
                int pub = types.Count(t => t.GetCustomAttributes<PublicAttribute>(false).Any());
                int intern = types.Count(t => t.GetCustomAttributes<InternalAttribute>(false).Any());
                return $"{part.GetName().Name}: {pub} public, {intern} internal";
            }));
        }

        [Job("crossref-same", "KIND,LINE,NAME,NET,OPERATION,UID,HIDDEN KIND,LINE,... - tells whether two cross-reference locations are the same")]
        static string CrossRefSame(string[] args)
        {
            CrossRefLocation a = ParseLocation(args[0]), b = ParseLocation(args[1]);
            return a.Equals(b) && a.GetHashCode() == b.GetHashCode() ? "same" : "different";
        }

        [Job("template-same", "MAX,MIN,NAME,POS,TYPE,VISIBLE MAX,MIN,... - tells whether two template parameters are the same")]
        static string TemplateSame(string[] args)
        {
            TemplateParameter a = ParseTemplate(args[0]), b = ParseTemplate(args[1]);
            return a.Equals(b) && a.GetHashCode() == b.GetHashCode() ? "same" : "different";
        }

        static CrossRefLocation ParseLocation(string text)
        {
            string[] f = text.Split(',');
            return new CrossRefLocation((CrossRefAccessKind)Enum.Parse(typeof(CrossRefAccessKind), f[0], true), int.Parse(f[1]), f[2],
                int.Parse(f[3]), int.Parse(f[4]), int.Parse(f[5]), bool.Parse(f[6]));
        }

        static TemplateParameter ParseTemplate(string text)
        {
            string[] f = text.Split(',');
            return new TemplateParameter(int.Parse(f[0]), int.Parse(f[1]), f[2], (TemplatePos)Enum.Parse(typeof(TemplatePos), f[3], true),
                (TemplateType)Enum.Parse(typeof(TemplateType), f[4], true), bool.Parse(f[5]));
        }
    }
}
