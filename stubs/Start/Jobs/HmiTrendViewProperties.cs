// Job of the HMI group's graphics (085): a trend view's properties converted to and from text through the type
// converters they carry, as the property grid converts them, on a trend view made through the project's managers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.GraphX;
using Siemens.Welrator.Hmi.Utah.GraphXWeb;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Trend;

namespace Start.Jobs
{
    static class HmiTrendViewProperties
    {
        [Job("hmi-trend-view-properties", "[xy] [tag:NAME...] PROPERTY=VALUE... - makes a trend view screen item (with xy: an XY trend view) through the project's managers, and a tag of each NAME; "
            + "then sets each PROPERTY of the view from VALUE through the converter the property carries (TypeDescriptor, as the property grid does) and prints the text the converter gives back for it, the standard values where it offers them, "
            + "and what a converter refuses. VALUE is the text typed (e.g. ValueAxis1Begin=1.5: a constant, or a tag's name), @NAME the project's object NAME dropped on the property (a tag or curve), "
            + "and for a list property (Curves, ButtonBarElements) the items its list editor gives, comma-separated: a curve NAME[:TAG] made through the curve manager (showing the tag TAG; the curves the view held are deleted), a button id")]
        static string TrendViewProperties(string[] args)
        {
            bool xy = args.Length > 0 && args[0] == "xy";
            args = args.Skip(xy ? 1 : 0).ToArray();
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: hmi-trend-view-properties [xy] [tag:NAME...] PROPERTY=VALUE...");
            }
            // The project's manager context and its manager host with the screen items', curves', tags' and constants' managers.
            var context = new Context(null, null);
            var managers = new ManagerHost(context);
            context.AddService(typeof(IManagerHost), managers);
            managers.Add(TypeResolver.ScreenItem, new ScreenItemManager());
            managers.Add(typeof(XYTrendView), new HmiObjectManager(typeof(XYTrendView)));
            managers.Add(TypeResolver.Curve, new CurveManager());
            managers.Add(TypeResolver.Tag, new TagManager());
            managers.Add(TypeResolver.ConstValue, new ConstValueManager());
            var curveManager = (HmiObjectManager)managers[TypeResolver.Curve];
            var tagManager = (HmiObjectManager)managers[TypeResolver.Tag];
            IHmiObject view = xy
                ? ((HmiObjectManager)managers[typeof(XYTrendView)]).CreateHmiObject(HmiObjectHandle.Empty, "XY trend view_1")
                : ((HmiObjectManager)managers[TypeResolver.ScreenItem]).CreateHmiObject(HmiObjectHandle.Empty, "Trend view_1", null, CopyOptions.Default, Guid.Empty, typeof(TrendView));
            var lines = new List<string> { $"{view.Name} (sub type {view.SubType?.Name})" };
            CultureInfo culture = CultureInfo.InvariantCulture;
            foreach (string arg in args)
            {
                if (arg.StartsWith("tag:", StringComparison.Ordinal))
                {
                    IHmiObject tag = tagManager.CreateHmiObject(HmiObjectHandle.Empty, arg.Substring(4));
                    lines.Add($"tag {tag.Name} made");
                    continue;
                }
                int equals = arg.IndexOf('=');
                if (equals <= 0)
                {
                    throw new ArgumentException($"'{arg}': PROPERTY=VALUE expected");
                }
                string name = arg.Substring(0, equals);
                string text = arg.Substring(equals + 1);
                PropertyDescriptor property = TypeDescriptor.GetProperties(view)[name];
                if (property == null)
                {
                    lines.Add($"{name}: the {view.SubType?.Name} has no such property");
                    continue;
                }
                TypeConverter converter = property.Converter;
                var descriptorContext = new DescriptorContext(view, property);
                string line = $"{name}={text} ({converter.GetType().Name}): ";
                try
                {
                    object value;
                    if (text.StartsWith("@", StringComparison.Ordinal))
                    {
                        // An object of the project dropped on the property.
                        string objectName = text.Substring(1);
                        IHmiObject picked = new[] { TypeResolver.Tag, TypeResolver.Curve, TypeResolver.ConstValue }
                            .Select(type => managers[type].GetHmiObject(objectName, true)).FirstOrDefault(o => o != null);
                        if (picked == null)
                        {
                            lines.Add(line + "no object of that name in the project");
                            continue;
                        }
                        value = converter.ConvertFrom(descriptorContext, culture, picked);
                    }
                    else if (typeof(IList).IsAssignableFrom(property.PropertyType))
                    {
                        // The list its editor gives; passed through the converter where it takes a list.
                        if (xy || !property.PropertyType.IsArray && property.PropertyType != typeof(HmiObjectHandleList))
                        {
                            lines.Add(line + "edited in the view's own list editor, not here");
                            continue;
                        }
                        IList list = property.PropertyType == typeof(short[])
                            ? (IList)SplitItems(text).Select(item => short.Parse(item, culture)).ToArray()
                            : MakeCurves(curveManager, tagManager, view, (IList)property.GetValue(view), SplitItems(text));
                        value = converter.CanConvertFrom(descriptorContext, typeof(IList)) ? converter.ConvertFrom(descriptorContext, culture, list) : list;
                        if (!converter.CanConvertFrom(descriptorContext, typeof(string)))
                        {
                            line += "takes no text, set by its editor; ";
                        }
                    }
                    else
                    {
                        value = converter.ConvertFrom(descriptorContext, culture, text);
                    }
                    property.SetValue(view, value);
                    object set = property.GetValue(view);
                    line += $"\"{converter.ConvertTo(descriptorContext, culture, set, typeof(string))}\"";
                    if (set is HmiObjectHandle handle)
                    {
                        line += handle.IsEmpty ? " (empty)" : $" ({handle.HmiType?.Name})";
                    }
                }
                catch (Exception e) when (e is NotSupportedException || e is FormatException || e is ArgumentException)
                {
                    line += "refused: " + e.Message;
                }
                if (converter.GetStandardValuesSupported(descriptorContext))
                {
                    line += "; standard values: " + string.Join(", ", converter.GetStandardValues(descriptorContext).Cast<object>()
                        .Select(standard => converter.ConvertTo(descriptorContext, culture, standard, typeof(string))));
                }
                lines.Add(line);
            }
            return string.Join(Environment.NewLine, lines);
        }

        private static string[] SplitItems(string text)
        {
            return text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The curves the curve list editor puts in the view in place of its curves <paramref name="old"/>: NAME[:TAG], the curve
        /// showing the tag TAG.
        /// </summary>
        private static HmiObjectHandleList MakeCurves(HmiObjectManager curveManager, HmiObjectManager tagManager, IHmiObject view, IList old, string[] items)
        {
            var curves = new HmiObjectHandleList();
            // The tags are looked up before any curve is made: a refused value leaves no curve in the view.
            IHmiObject[] tags = items.Select(item => item.Split(':')).Select(parts => parts.Length < 2 ? null
                : tagManager.GetHmiObject(parts[1], true) ?? throw new ArgumentException($"curve {parts[0]}: no tag {parts[1]} in the project")).ToArray();
            // The value is replaced: the curves it held are deleted (which frees their names).
            foreach (HmiObjectHandle curve in old ?? new object[0])
            {
                curve.GetHmiBaseObject(curveManager)?.Delete();
            }
            for (int i = 0; i < items.Length; i++)
            {
                var curve = (HmiCurve)curveManager.CreateHmiObject(view.Handle, items[i].Split(':')[0]).BaseHmiObject;
                if (tags[i] != null)
                {
                    curve.TrendTag = tags[i].Handle;
                }
                curves.Add(curve.Handle);
            }
            return curves;
        }

        /// <summary>The descriptor context the property grid gives a converter: the view and the property edited.</summary>
        private class DescriptorContext : ITypeDescriptorContext
        {
            public DescriptorContext(object instance, PropertyDescriptor propertyDescriptor)
            {
                this.Instance = instance;
                this.PropertyDescriptor = propertyDescriptor;
            }

            public IContainer Container => null;
            public object Instance { get; }
            public PropertyDescriptor PropertyDescriptor { get; }
            public object GetService(Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }
    }
}
