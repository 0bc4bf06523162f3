// Jobs of the safety model's data classes (part 065): an object of the model is created, one of its
// attribute sets is written and read back through a new set over the same object, as the safety code
// does with GetAttributeSet.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Model;

namespace Start.Jobs
{
    static class SafetyModel
    {
        [Job("safety-model", "SET NAME=VALUE... - writes attributes of the attribute set SET (e.g. IFBlockInfo) of a new online F info object and prints them read back; arrays take VALUE;VALUE, structures FIELD,FIELD")]
        static string Model(string[] args)
        {
            Type set = typeof(IFBlockInfo).Assembly.GetType("Siemens.Welrator.Safety.Model." + args[0], true);
            ICoreObject coreObject = OnlineFailsafeInfo.CreateInstance(new CoreContext());
            IAttributeSet written = coreObject.GetAttributeSet(set) ?? throw new ArgumentException($"no factory offers {args[0]}");
            var properties = new List<PropertyInfo>();
            foreach (string assignment in args.Skip(1))
            {
                int equals = assignment.IndexOf('=');
                PropertyInfo property = equals > 0 ? set.GetProperty(assignment.Substring(0, equals)) : null;
                if (property == null)
                {
                    throw new ArgumentException($"{args[0]} has no attribute '{assignment}'");
                }
                try
                {
                    property.SetValue(written, Parse(assignment.Substring(equals + 1), property.PropertyType));
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                properties.Add(property);
            }
            IAttributeSet read = coreObject.GetAttributeSet(set);
            return string.Join(Environment.NewLine, properties.Select(p => $"{p.Name}={Format(p.GetValue(read))}"));
        }

        static object Parse(string text, Type type)
        {
            if (type == typeof(string))
            {
                return text;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type == typeof(Guid))
            {
                return Guid.Parse(text);
            }
            if (type == typeof(CoreXmlBlob))
            {
                return new CoreXmlBlob(text);
            }
            if (type == typeof(CoreBlob))
            {
                return new CoreBlob(Enumerable.Range(0, text.Length / 2).Select(i => Convert.ToByte(text.Substring(2 * i, 2), 16)).ToArray());
            }
            if (typeof(IConvertible).IsAssignableFrom(type))
            {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            ConstructorInfo constructor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length > 0 && (!typeof(CoreArray).IsAssignableFrom(type) || c.GetParameters()[0].ParameterType.IsArray))
                ?? throw new ArgumentException($"values of {type.Name} can't be given here");
            ParameterInfo[] parameters = constructor.GetParameters();
            if (typeof(CoreArray).IsAssignableFrom(type))
            {
                Type element = parameters[0].ParameterType.GetElementType();
                string[] items = text.Length == 0 ? new string[0] : text.Split(';');
                Array values = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    values.SetValue(Parse(items[i], element), i);
                }
                return constructor.Invoke(new object[] { values });
            }
            string[] fields = text.Split(',');
            return constructor.Invoke(parameters.Select((p, i) => Parse(fields[i], p.ParameterType)).ToArray());
        }

        static string Format(object value)
        {
            switch (value)
            {
                case null:
                    return "(null)";
                case CoreXmlBlob xml:
                    return Encoding.UTF8.GetString(xml.ReadToArray());
                case DateTime time:
                    return time.ToString("o", CultureInfo.InvariantCulture);
                case CoreBlob blob:
                    return string.Concat(blob.ReadToArray().Select(b => b.ToString("x2")));
                case IConvertible convertible:
                    return convertible.ToString(CultureInfo.InvariantCulture);
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                case IEnumerable items:
                    return string.Join(";", items.Cast<object>().Select(Format));
            }
            // A structure: its fields in the order its constructor takes them (paramX sets X).
            Type type = value.GetType();
            ParameterInfo[] parameters = type.GetConstructors().First(c => c.GetParameters().Length > 0).GetParameters();
            return string.Join(",", parameters.Select(p => Format(type.GetProperty(p.Name.Substring("param".Length)).GetValue(value))));
        }
    }
}
