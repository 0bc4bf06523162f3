using System;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>Names the property that gives an object's font, where it is not the one called "Font".</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class FontPropertyNameAttribute : Attribute
    {
        public FontPropertyNameAttribute(string fontPropertyName)
        {
            this.FontPropertyName = fontPropertyName;
        }

        public string FontPropertyName { get; }
    }
}
