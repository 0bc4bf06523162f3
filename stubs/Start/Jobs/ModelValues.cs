// Values of the model's attributes as the jobs take them on the command line and print them: numbers,
// texts, enumerations, times (round-trip form), GUIDs, versions, blobs (XML text, or hex bytes), arrays
// (VALUE;VALUE) and structures (FIELD,FIELD in the order their constructor takes them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using Siemens.Automation.ObjectFrame;

namespace Start.Jobs
{
    static class ModelValues
    {
        /// <summary>
        /// Sets NAME=VALUE assignments through the properties of <paramref name="type"/> on
        /// <paramref name="written"/>, then prints them as <paramref name="read"/> gives them back.
        /// </summary>
        internal static string SetAndReadBack(Type type, object written, Func<object> read, IEnumerable<string> assignments)
        {
            var properties = new List<PropertyInfo>();
            foreach (string assignment in assignments)
            {
                int equals = assignment.IndexOf('=');
                PropertyInfo property = equals > 0 ? type.GetProperty(assignment.Substring(0, equals)) : null;
                if (property == null)
                {
                    throw new ArgumentException($"{type.Name} has no attribute '{assignment}'");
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
            object again = read();
            return string.Join(Environment.NewLine, properties.Select(p => $"{p.Name}={Format(p.GetValue(again))}"));
        }

        internal static object Parse(string text, Type type)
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
            if (type == typeof(Version))
            {
                return Version.Parse(text);
            }
            if (type == typeof(CoreXmlBlob))
            {
                return new CoreXmlBlob(text);
            }
            if (type == typeof(CoreBlob) || type == typeof(byte[]))
            {
                byte[] bytes = text.Length % 2 != 0 ? throw new ArgumentException($"'{text}' has an odd number of hex digits") : Enumerable.Range(0, text.Length / 2).Select(i => Convert.ToByte(text.Substring(2 * i, 2), 16)).ToArray();
                return type == typeof(CoreBlob) ? new CoreBlob(bytes) : (object)bytes;
            }
            if (typeof(IConvertible).IsAssignableFrom(type))
            {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            ConstructorInfo constructor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().Length > 0 && (!typeof(CoreArray).IsAssignableFrom(type) || c.GetParameters()[0].ParameterType.IsArray))
                ?? throw new ArgumentException($"values of {type.Name} can't be given here");
            ParameterInfo[] parameters = constructor.GetParameters();
            try
            {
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
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static string Format(object value)
        {
            switch (value)
            {
                case null:
                    return "(null)";
                case CoreXmlBlob xml:
                    return Encoding.UTF8.GetString(xml.ReadToArray());
                case CoreBlob blob:
                    return Format(blob.ReadToArray());
                case byte[] bytes:
                    return string.Concat(bytes.Select(b => b.ToString("x2")));
                case DateTime time:
                    return time.ToString("o", CultureInfo.InvariantCulture);
                case Version version:
                    return version.ToString();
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
