// Jobs of the PLC languages' type system (036's SplTypeSystem and SplTypeConverterFactory, the DLCs 035's SplTypes
// loads by id) as the ident manager (021) uses it: the reference operand's type made by its type factory, written by
// its type serializer and read back.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using LangGroup::Siemens.Welrator.Lang.API.TypeSystem;
using LangGroup::Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Start.Jobs
{
    static class LangTypeSystem
    {
        [Job("ref-types", "TYPE|FORMAT=TEXT... - for each operand type (an elementary type's NAME, or a type as the ident XML stores it: OST=Kind:rid:name, SPLT=rid:name) the reference to it that the ident manager's type factory makes through the type system (SplTypeSystem, SplTypeConverterFactory; a type the converter can't take is referred to as Undef), the reference written by the ident manager's type serializer (SPLT) and read back; a format the serializer doesn't know is refused")]
        static string RefTypes(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: ref-types TYPE|FORMAT=TEXT...");
            }
            // BaseIdentManager's type factory and IdentXmlPart's type serializer, over the context's type system.
            var context = Entries.Dlc.WorkingContext;
            ISplTypeSystem typeSystem = SplTypes.GetTypeSystem(context);
            var factory = new ImTypeFactory(typeSystem, SplTypes.CreateTypeConverter(context));
            var serializer = new ImTypeStringSerializer(factory, typeSystem.GetSerializerFactory().GetSerializer<ISplTypeStringSerializer>());
            var lines = new List<string>();
            foreach (string arg in args)
            {
                int equals = arg.IndexOf('=');
                IImType type = equals < 0
                    ? ImTypeFactory.CreateImTypeFromOperandTypeString(arg, null)
                    : serializer.Deserialize(new ImTypeSerializerData(arg.Substring(0, equals), arg.Substring(equals + 1)));
                IImType reference = factory.CreateReferenceType(type, null);
                ImTypeSerializerData written = serializer.Serialize(reference);
                IImType read = serializer.Deserialize(written);
                lines.Add($"{arg}: {Show(type)} -> {Show(reference)}, written {written.DataTypeFormat} {written.DataTypeValue}, read back {Show(read)}");
            }
            return string.Join(Environment.NewLine, lines);
        }

        static string Show(IImType type)
        {
            string referenced = (type.SplSwType as ISplReferenceType)?.ReferencedType is ISplArrayType array
                ? $", to an array of {array.ElementType.Name}, {array.Dimensions.Length} dimension(s)" : "";
            return $"{type.Name} ({type.TypeClass}, rid 0x{type.Rid:X8}{referenced})";
        }
    }
}
