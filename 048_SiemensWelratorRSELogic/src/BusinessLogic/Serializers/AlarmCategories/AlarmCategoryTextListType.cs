using System.Xml.Serialization;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.AlarmCategories
{
    /// <summary>
    /// The text list an alarm category takes its texts from (the XML attribute textListType), by the numbers of
    /// TextLibTyp: the error text list, data record 1, the extended error text list, the manufacturer's list.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.siemens.com/Welrator/Systemdiagnostics/2010/Meta/AlarmCategories")]
    public enum AlarmCategoryTextListType
    {
        [XmlEnum("0")]
        Item0 = 0,
        [XmlEnum("1")]
        Item1 = 1,
        [XmlEnum("2")]
        Item2 = 2,
        [XmlEnum("3")]
        Item3 = 3,
    }
}
