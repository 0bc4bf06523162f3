using System.Xml.Serialization;

namespace Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.AlarmCategories
{
    /// <summary>
    /// The alarm id of an alarm category in the RSE meta data (the XML attribute alarmId): the number of the
    /// category's entry in text list 254, one of the category ids of AlarmCategoryTypeId.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.siemens.com/Welrator/Systemdiagnostics/2010/Meta/AlarmCategories")]
    public enum AlarmCategoryAlarmId
    {
        [XmlEnum("0")]
        Item0 = 0,
        [XmlEnum("1")]
        Item1 = 1,
        [XmlEnum("2")]
        Item2 = 2,
        [XmlEnum("3")]
        Item3 = 3,
        [XmlEnum("4")]
        Item4 = 4,
        [XmlEnum("5")]
        Item5 = 5,
        [XmlEnum("6")]
        Item6 = 6,
        [XmlEnum("7")]
        Item7 = 7,
        [XmlEnum("8")]
        Item8 = 8,
        [XmlEnum("9")]
        Item9 = 9,
        [XmlEnum("10")]
        Item10 = 10,
        [XmlEnum("11")]
        Item11 = 11,
        [XmlEnum("12")]
        Item12 = 12,
        [XmlEnum("13")]
        Item13 = 13,
        [XmlEnum("15")]
        Item15 = 15,
        [XmlEnum("16")]
        Item16 = 16,
        [XmlEnum("17")]
        Item17 = 17,
        [XmlEnum("18")]
        Item18 = 18,
        [XmlEnum("19")]
        Item19 = 19,
        [XmlEnum("20")]
        Item20 = 20,
        [XmlEnum("21")]
        Item21 = 21,
        [XmlEnum("22")]
        Item22 = 22,
        [XmlEnum("24")]
        Item24 = 24,
        [XmlEnum("25")]
        Item25 = 25,
        [XmlEnum("27")]
        Item27 = 27,
        [XmlEnum("28")]
        Item28 = 28,
        [XmlEnum("30")]
        Item30 = 30,
        [XmlEnum("31")]
        Item31 = 31,
        [XmlEnum("33")]
        Item33 = 33,
        [XmlEnum("34")]
        Item34 = 34,
        [XmlEnum("36")]
        Item36 = 36,
        [XmlEnum("37")]
        Item37 = 37,
        [XmlEnum("40")]
        Item40 = 40,
        [XmlEnum("41")]
        Item41 = 41,
        [XmlEnum("46")]
        Item46 = 46,
        [XmlEnum("47")]
        Item47 = 47,
        [XmlEnum("94")]
        Item94 = 94,
        [XmlEnum("95")]
        Item95 = 95,
        [XmlEnum("112")]
        Item112 = 112,
        [XmlEnum("113")]
        Item113 = 113,
        [XmlEnum("114")]
        Item114 = 114,
        [XmlEnum("115")]
        Item115 = 115,
        [XmlEnum("116")]
        Item116 = 116,
        [XmlEnum("117")]
        Item117 = 117,
        [XmlEnum("118")]
        Item118 = 118,
        [XmlEnum("128")]
        Item128 = 128,
        [XmlEnum("255")]
        Item255 = 255,
        [XmlEnum("257")]
        Item257 = 257,
        [XmlEnum("258")]
        Item258 = 258,
        [XmlEnum("259")]
        Item259 = 259,
        [XmlEnum("260")]
        Item260 = 260,
        [XmlEnum("261")]
        Item261 = 261,
        [XmlEnum("262")]
        Item262 = 262,
        [XmlEnum("263")]
        Item263 = 263,
        [XmlEnum("264")]
        Item264 = 264,
        [XmlEnum("265")]
        Item265 = 265,
        [XmlEnum("266")]
        Item266 = 266,
        [XmlEnum("267")]
        Item267 = 267,
        [XmlEnum("269")]
        Item269 = 269,
        [XmlEnum("272")]
        Item272 = 272,
        [XmlEnum("273")]
        Item273 = 273,
        [XmlEnum("274")]
        Item274 = 274,
        [XmlEnum("277")]
        Item277 = 277,
        [XmlEnum("278")]
        Item278 = 278,
        [XmlEnum("280")]
        Item280 = 280,
        [XmlEnum("281")]
        Item281 = 281,
        [XmlEnum("283")]
        Item283 = 283,
        [XmlEnum("284")]
        Item284 = 284,
        [XmlEnum("286")]
        Item286 = 286,
        [XmlEnum("287")]
        Item287 = 287,
        [XmlEnum("289")]
        Item289 = 289,
        [XmlEnum("290")]
        Item290 = 290,
        [XmlEnum("292")]
        Item292 = 292,
        [XmlEnum("293")]
        Item293 = 293,
        [XmlEnum("296")]
        Item296 = 296,
        [XmlEnum("302")]
        Item302 = 302,
        [XmlEnum("303")]
        Item303 = 303,
        [XmlEnum("511")]
        Item511 = 511,
    }
}
