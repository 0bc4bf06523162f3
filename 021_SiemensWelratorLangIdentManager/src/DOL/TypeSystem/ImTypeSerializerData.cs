/*
 * Pairs a format tag with serialized type text, as written and read by ImTypeStringSerializer.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem
{
    internal struct ImTypeSerializerData
    {
        public string DataTypeFormat { get; set; }

        public string DataTypeValue { get; set; }

        public ImTypeSerializerData(string format, string value)
        {
            DataTypeFormat = format;
            DataTypeValue = value;
        }
    }
}
