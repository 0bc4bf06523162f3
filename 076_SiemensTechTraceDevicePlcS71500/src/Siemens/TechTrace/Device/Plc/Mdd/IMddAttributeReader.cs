/*
 * Reads named attributes into out fields with a default fallback, optionally converting the stored
 * attribute type first; readers are disposable.
 */
using System;

namespace Siemens.TechTrace.Device.Plc.Mdd
{
    internal interface IMddAttributeReader : IDisposable
    {
        void ReadMddAttribute<TField>(string attributeName, out TField field, TField defaultValue);
        void ReadMddAttribute<TAttribute, TField>(string attributeName, out TField field, TField defaultValue, Func<TAttribute, TField> convert);

        void PrepareForRead();
    }
}
