namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.Basics;

    #region NativeAreaAccessHelper

    /// <summary>
    /// Helper class to cache <see cref="INativeAreaAccess"/> ident.
    /// </summary>
    internal class NativeAreaAccessHelper
    : IdentHelperBase, IIdentHelper
    {
        #region constants

        /// <summary>
        /// Name of the xml element of a <see cref="INativeAreaAccess"/>.
        /// </summary>
        public const string xmlElement = "NativeAreaAccess";

        /// <summary>
        /// Name of the xml attribute holding the area.
        /// </summary>
        private const string xmlArea = "Area";

        /// <summary>
        /// Name of the xml attribute holding the offset.
        /// </summary>
        private const string xmlOffset = "Offset";

        /// <summary>
        /// Name of the xml attribute holding the length.
        /// </summary>
        private const string xmlLength = "Length";

        #endregion // constants

        #region fields

        /// <summary>
        /// Mapping of areas to their serialized names and back.
        /// </summary>
        private AreaForSerialization m_AreaForSerialization = new AreaForSerialization();

        #endregion // fields

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NativeAreaAccessHelper"/> class.
        /// </summary>
        /// <param name="identManager">
        /// IdentManager to create <see cref="INativeAreaAccess"/>.
        /// </param>
        /// <param name = "identDepository">
        /// The identDepository is used for reading ident xml with a help of the workflow class
        /// </param>
        /// <param name="workingContext">The workingContext this class belongs to.</param>
        /// <param name="debugBlockIdentCache">
        /// Interface of <see cref="DebugBlockIdentCacheForIdentHelper"/>
        /// to cache idents under construction.
        /// </param>
        public NativeAreaAccessHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext,
                                  IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
            : base(identManager, identDepository, workingContext, debugBlockIdentCache)
        {
        }

        #endregion // constructor

        #region private

        /// <summary>
        /// Creates <see cref="INativeAreaAccess"/>.
        /// </summary>
        /// <param name="area">
        /// The area of the <see cref="INativeAreaAccess"/> to create.
        /// </param>
        /// <param name="offset"> data-unique offset portion </param>
        /// <param name="length"> data related length portion </param>
        /// <returns>Creates <see cref="INativeAreaAccess"/>.</returns>
        private INativeAreaAccess CreateNativeAreaAccess(Area area, uint offset, uint length)
        {
            // The factory is reached through a cast to the internal factory interface; if
            // IdentManager.IdentFactory does not implement INativeIdentFactoryInternal this throws
            // InvalidCastException rather than returning null.
            return ((INativeIdentFactoryInternal)this.IdentManager.IdentFactory).CreateNativeAreaAccess(area, offset, length);
        }

        /// <summary>
        /// Writes <see cref="INativeAreaAccess"/> as <see cref="IIdent"/> xml section
        /// to the given <see cref="XmlWriter"/>.
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        /// <param name="refId">Referential Ident</param>
        /// <param name="nativeAreaAccess">The <see cref="INativeAreaAccess"/>
        /// to write to the xml.</param>
        private void WriteIdentXmlInternal(XmlWriter writer, int refId, INativeAreaAccess nativeAreaAccess)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            if (nativeAreaAccess == null)
            {
                throw new ArgumentNullException("nativeAreaAccess");
            }

            string serializedArea;
            // An area with no entry in the mapping writes nothing at all: no element, no refId, no
            // exception. The reader then never sees this ident, so an unmapped area silently drops
            // out of the stored debug info.
            if (m_AreaForSerialization.TryGetAreaForSerialization(nativeAreaAccess.Area, out serializedArea))
            {
                writer.WriteStartElement(xmlElement);

                // The refId attribute is written first, inside the element, so ReadIdentXmlRefId
                // can read it from the same element before the area attributes.
                WriteIdentXmlRefId(writer, refId);
                // The area is stored by its SerializationArea member name, not its numeric value,
                // so the XML stays readable even if the numeric values of Area change; renaming a
                // SerializationArea member breaks reading of files written earlier.
                writer.WriteAttributeString(xmlArea, serializedArea);
                // Offset and length are written with the current culture's ToString; for uint this
                // yields plain digits in practice, and ReadIdentXmlInternal parses them back with
                // uint.Parse.
                writer.WriteAttributeString(xmlOffset, nativeAreaAccess.Offset.ToString());
                writer.WriteAttributeString(xmlLength, nativeAreaAccess.Length.ToString());

                writer.WriteEndElement(); // NativeAreaAccess
            }
        } // WriteIdentXmlInternal

        /// <summary>
        /// Checks if <see cref="INativeAreaAccess"/> instances are equal.
        /// </summary>
        /// <param name="nativeAreaAccess1">
        /// The first <see cref="INativeAreaAccess"/> instance for equality.
        /// </param>
        /// <param name="nativeAreaAccess2">
        /// The second <see cref="INativeAreaAccess"/> instance for equality.
        /// </param>
        /// <returns>Returns true,if values are equals.</returns>
        private bool HasSameContent(INativeAreaAccess nativeAreaAccess1, INativeAreaAccess nativeAreaAccess2)
        {
            // Two nulls count as different, not equal, so a null on either side always yields
            // false.
            if ((nativeAreaAccess1 == null) ||
                (nativeAreaAccess2 == null))
            {
                return false;
            }

            // Area, offset, length and scope must all match; any one difference makes the two
            // idents different content.
            if (nativeAreaAccess1.Area != nativeAreaAccess2.Area)
            {
                return false;
            }

            if (nativeAreaAccess1.Offset != nativeAreaAccess2.Offset)
            {
                return false;
            }

            if (nativeAreaAccess1.Length != nativeAreaAccess2.Length)
            {
                return false;
            }

            // Scope is compared even though CacheNativeAreaAccess creates the copy from area,
            // offset and length only; the copy therefore only passes if the factory gives it the
            // same scope as the original.
            if (nativeAreaAccess1.Scope != nativeAreaAccess2.Scope)
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// Reads <see cref="INativeAreaAccess"/> ident from a xml file.
        /// </summary>
        /// <param name="reader">Reads the <see cref="INativeAreaAccess"/> start area.</param>
        /// <param name="refId">read refId inside the xml</param>
        /// <returns>Returns the read <see cref="INativeAreaAccess"/>.</returns>
        private INativeAreaAccess ReadIdentXmlInternal(XmlReader reader, out int refId)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            // The refId is read before the area is checked, so it is set even when the method then
            // returns null for an unknown area.
            refId = this.ReadIdentXmlRefId(reader);

            Area area;
            // A missing, empty or unknown Area attribute returns null instead of throwing; callers
            // must cope with a null ident.
            if (m_AreaForSerialization.TryGetAreaFromSerialization(reader.GetAttribute(xmlArea), out area))
            {
                // Offset and length are required once the area is known: a missing attribute makes
                // uint.Parse throw ArgumentNullException, and a negative, non-numeric or larger
                // than 4294967295 value throws FormatException or OverflowException.
                uint offset = uint.Parse(reader.GetAttribute(xmlOffset));
                uint length = uint.Parse(reader.GetAttribute(xmlLength));
                return CreateNativeAreaAccess(area, offset, length);
            }
            else
            {
                return null;
            }
        } // ReadIdentXmlInternal

        /// <summary>
        /// Caches <see cref="INativeAreaAccess"/> ident.
        /// </summary>
        /// <param name="nativeAreaAccessToCache">
        /// <see cref="INativeAreaAccess"/> to cache.
        /// </param>
        /// <returns>
        /// Cached <see cref="INativeAreaAccess"/>.
        /// </returns>
        private INativeAreaAccess CacheNativeAreaAccess(INativeAreaAccess nativeAreaAccessToCache)
        {
            if (nativeAreaAccessToCache == null)
            {
                throw new ArgumentNullException("nativeAreaAccessToCache");
            }

            // The cached ident is a fresh instance built by the factory from the three values, not
            // the passed-in object, so the cache holds no reference to the caller's ident.
            INativeAreaAccess cachedNativeAreaAccess = CreateNativeAreaAccess(nativeAreaAccessToCache.Area, nativeAreaAccessToCache.Offset,
                                                                               nativeAreaAccessToCache.Length);

            // The binary coding of both idents is compared before the content check, so a coding
            // mismatch is reported by CompareBinaryCoding ahead of any content mismatch.
            CompareBinaryCoding(nativeAreaAccessToCache, cachedNativeAreaAccess);

            // A copy that differs in area, offset, length or scope aborts caching with an
            // exception rather than storing a wrong ident.
            if (!this.HasSameContent(nativeAreaAccessToCache, cachedNativeAreaAccess))
            {
                throw new DebugBlockIdentCacheException("Caching the IConstant was not successfull.");
            }

            return cachedNativeAreaAccess;
        }

        #endregion // private

        #region IIdentHelper

        /// <summary>
        /// Caches the given <see cref="IIdent"/> and assigns the refId.
        /// </summary>
        /// <param name="refIdOfCachedIdent">referentialIdentId that has already been cached</param>
        /// <param name="identToCache">the ident to cache that may be added to refIdMap</param>
        /// <returns>Returns the cached <see cref="IIdent"/>.</returns>
        public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
        {
            // refIdOfCachedIdent is not used here; a native area access refers to no other ident.
            // The cast throws InvalidCastException for any ident that is not an INativeAreaAccess,
            // while a null passes the cast and is rejected in CacheNativeAreaAccess.
            return this.CacheNativeAreaAccess((INativeAreaAccess)identToCache);
        }

        /// <summary>
        /// Checks if the first given <see cref="IIdent"/> has the same
        /// content as the second given <see cref="IIdent"/>.
        /// </summary>
        /// <param name="ident1">The first <see cref="IIdent"/>.</param>
        /// <param name="ident2">The second <see cref="IIdent"/>.</param>
        /// <returns>
        /// Returns <c>true</c> if the content of the given <see cref="IIdent"/>
        /// are equal.
        /// </returns>
        public bool HasSameContent(IIdent ident1, IIdent ident2)
        {
            // Both idents are cast; a wrong type throws InvalidCastException, while null passes
            // the cast and makes the result false.
            return this.HasSameContent((INativeAreaAccess)ident1, (INativeAreaAccess)ident2);
        }

        /// <summary>
        /// Writes the given <see cref="IIdent"/> as Ident xml section to the writer.
        /// </summary>
        /// <param name="writer">The writer to write to.</param>
        /// <param name="refId">refId to write to the XML Writer. Will be 0 if there is no refId.</param>
        /// <param name="identsToWrite">The identsToWrite that are in queue for writing, so that the none
        /// written dependent idents can be written inside</param>
        /// <param name="ident">The <see cref="IIdent"/> to write.</param>
        public void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident)
        {
            // identsToWrite is not used because this ident has no dependent idents to write first.
            this.WriteIdentXmlInternal(writer, refId, (INativeAreaAccess)ident);
        }

        /// <summary>
        /// Reads an <see cref="IIdent"/> ident from a xml file.
        /// </summary>
        /// <param name="reader">The <see cref="XmlReader"/> to read from.</param>
        /// <param name="refId">read refId inside the xml</param>
        /// <returns>Returns the read <see cref="IIdent"/>.</returns>
        public IIdent ReadIdentXml(XmlReader reader, out int refId)
        {
            // May return null, when the Area attribute is missing or not a known name.
            return this.ReadIdentXmlInternal(reader, out refId);
        }

        #endregion // IIdentHelper

        #region enum Area

        /// <summary>
        /// mapping of <see cref="Area"/>
        /// </summary>
        public class AreaForSerialization
        {
            /// <summary>
            /// internal enum used for serialization
            /// </summary>
            private enum SerializationArea
            {
                /// <summary>Reserved for use by STEP 7 Micro</summary>
                Reserved_0 = 0,
                /// <summary>Timer for D7 (Only used in D7-SYS)</summary>
                MTH_n = 16,
                /// <summary>Native Read-Access at PEW from DB1</summary>
                EB_r_0 = 32,
                /// <summary>Native Read-Access at PA to DB1</summary>
                EB_v_0 = 48,
                /// <summary>direct access (input) of I/O</summary>
                PInput = 1,
                /// <summary>Static T memory for D7 (Only used in D7-SYS)</summary>
                MTH_c = 17,
                /// <summary>Native Read-Access at PEW from DB2</summary>
                EB_r_1 = 33,
                /// <summary>Native Read-Access at PA to DB2</summary>
                EB_v_1 = 49,
                /// <summary>Direct access (output) of I/O</summary>
                POutput = 2,
                /// <summary>Begin identification counter area</summary>
                CB_n = 18,
                /// <summary>Native Read-Access at PEW from DB3</summary>
                EB_r_2 = 34,
                /// <summary>Native Read-Access at PA to DB3</summary>
                EB_v_2 = 50,
                /// <summary>Reserved for use by STEP 7 Micro</summary>
                Reserved_1 = 3,
                /// <summary>Constant identification area (V2 platform)</summary>
                CB_c = 19,
                /// <summary>Native Read-Access at PEW from DB4</summary>
                EB_r_3 = 35,
                /// <summary>Native Read-Access at PA to DB4</summary>
                EB_v_3 = 51,
                /// <summary>Instance data block area</summary>
                DB_a = 4,
                /// <summary>Begin identification area of realization block on the V2 platform</summary>
                CBR_n = 20,
                /// <summary>Native Read-Access at PEW from DB5</summary>
                EB_r_4 = 36,
                /// <summary>Native Read-Access at PA to DB5</summary>
                EB_v_4 = 52,
                /// <summary>Time of the day interrupt stamp</summary>
                TIS = 5,
                /// <summary>Begin constant realization block area of</summary>
                CBR_c = 21,
                /// <summary>Native Read-Access at PEW from DB6</summary>
                EB_r_5 = 37,
                /// <summary>Native Read-Access at PA to DB6</summary>
                EB_v_5 = 53,
                /// <summary>Begin identification area organization block</summary>
                OB_n = 6,
                /// <summary>Constants V16</summary>
                EB_c_6 = 22,
                /// <summary>Native Read-Access at PEW from DB7</summary>
                EB_r_6 = 38,
                /// <summary>Native Read-Access at PA to DB7</summary>
                EB_v_6 = 54,
                /// <summary>Begin of identification area subroutine</summary>
                FC_n = 7,
                /// <summary>Constants V17</summary>
                EB_c_7 = 23,
                /// <summary>Native Read-Access at PEW from DB8</summary>
                EB_r_7 = 39,
                /// <summary>Native Read-Access at PA to DB8</summary>
                EB_v_7 = 55,
                /// <summary>Start of the tag range of Function Block</summary>
                FB_n = 8,
                /// <summary>Constants V18</summary>
                EB_c_8 = 24,
                /// <summary>Native Read-Access at PEW from DB9</summary>
                EB_r_8 = 40,
                /// <summary>Native Read-Access at PA to DB9</summary>
                EB_v_8 = 56,
                /// <summary>Peripheral Inputs</summary>
                PIPI = 9,
                /// <summary>Constants V19</summary>
                EB_c_9 = 25,
                /// <summary>Native Read-Access at PEW from DB10</summary>
                EB_r_9 = 41,
                /// <summary>Native Read-Access at PA to DB10</summary>
                EB_v_9 = 57,
                /// <summary>Peripheral Outputs</summary>
                PIPQ = 10,
                /// <summary>Constants V20</summary>
                EB_c_10 = 26,
                /// <summary>Native Read-Access at PEW from DB11</summary>
                EB_r_10 = 42,
                /// <summary>Native Read-Access at PA to DB11</summary>
                EB_v_10 = 58,
                /// <summary>Begin identification area cyclical interrupt</summary>
                OB_c = 11,
                /// <summary>Constants V21</summary>
                EB_c_11 = 27,
                /// <summary>Native Read-Access at PEW from DB12</summary>
                EB_r_11 = 43,
                /// <summary>Native Read-Access at PA to DB12</summary>
                EB_v_11 = 59,
                /// <summary>Begin of subroutine</summary>
                FC_c = 12,
                /// <summary>Constants V22</summary>
                EB_c_12 = 28,
                /// <summary>Native Read-Access at PEW from DB13</summary>
                EB_r_12 = 44,
                /// <summary>Native Read-Access at PA to DB13</summary>
                EB_v_12 = 60,
                /// <summary>Identification area of function blocks</summary>
                FB_c = 13,
                /// <summary>Constants V23</summary>
                EB_c_13 = 29,
                /// <summary>Native Read-Access at PEW from DB14</summary>
                EB_r_13 = 45,
                /// <summary>Native Read-Access at PA to DB14</summary>
                EB_v_13 = 61,
                /// <summary>Unused area</summary>
                Reserved_2 = 14,
                /// <summary>Constants V24</summary>
                EB_c_14 = 30,
                /// <summary>Native Read-Access at PEW from DB15</summary>
                EB_r_14 = 46,
                /// <summary>Native Read-Access at PA to DB15</summary>
                EB_v_14 = 62,
                /// <summary>Escape for 16 bit codes</summary>
                Escape = 15,
                /// <summary>Constants V25</summary>
                EB_c_15 = 31,
                /// <summary>Native Read-Access at PEW from DB16</summary>
                EB_r_15 = 47,
                /// <summary>Native Read-Access at PA to DB16</summary>
                EB_v_15 = 63,
                /// <summary>Symbols TS0</summary>
                TsH_0 = 64,
                /// <summary>Symbols TS32</summary>
                TsH_16 = 80,
                /// <summary>Symbols TS64</summary>
                TsH_32 = 96,
                /// <summary>Symbols TS96</summary>
                TsH_48 = 112,
                /// <summary>Symbols TS01</summary>
                TsH_1 = 65,
                /// <summary>Symbols TS33</summary>
                TsH_17 = 81,
                /// <summary>Symbols TS65</summary>
                TsH_33 = 97,
                /// <summary>Symbols TS97</summary>
                TsH_49 = 113,
                /// <summary>Symbols TS02</summary>
                TsH_2 = 66,
                /// <summary>Symbols TS34</summary>
                TsH_18 = 82,
                /// <summary>Symbols TS66</summary>
                TsH_34 = 98,
                /// <summary>Symbols TS98</summary>
                TsH_50 = 114,
                /// <summary>Symbols TS03</summary>
                TsH_3 = 67,
                /// <summary>Symbols TS35</summary>
                TsH_19 = 83,
                /// <summary>Symbols TS67</summary>
                TsH_35 = 99,
                /// <summary>Symbols TS99</summary>
                TsH_51 = 115,
                /// <summary>Symbols TS04</summary>
                TsH_4 = 68,
                /// <summary>Symbols TS36</summary>
                TsH_20 = 84,
                /// <summary>Symbols TS68</summary>
                TsH_36 = 100,
                /// <summary>Symbols TS100</summary>
                TsH_52 = 116,
                /// <summary>Symbols TS05</summary>
                TsH_5 = 69,
                /// <summary>Symbols TS37</summary>
                TsH_21 = 85,
                /// <summary>Symbols TS69</summary>
                TsH_37 = 101,
                /// <summary>Symbols TS101</summary>
                TsH_53 = 117,
                /// <summary>Symbols TS06</summary>
                TsH_6 = 70,
                /// <summary>Symbols TS38</summary>
                TsH_22 = 86,
                /// <summary>Symbols TS70</summary>
                TsH_38 = 102,
                /// <summary>Symbols TS102</summary>
                TsH_54 = 118,
                /// <summary>Symbols TS07</summary>
                TsH_7 = 71,
                /// <summary>Symbols TS39</summary>
                TsH_23 = 87,
                /// <summary>Symbols TS71</summary>
                TsH_39 = 103,
                /// <summary>Symbols TS103</summary>
                TsH_55 = 119,
                /// <summary>Symbols TS08</summary>
                TsH_8 = 72,
                /// <summary>Symbols TS40</summary>
                TsH_24 = 88,
                /// <summary>Symbols TS72</summary>
                TsH_40 = 104,
                /// <summary>Symbols TS104</summary>
                TsH_56 = 120,
                /// <summary>Symbols TS09</summary>
                TsH_9 = 73,
                /// <summary>Symbols TS41</summary>
                TsH_25 = 89,
                /// <summary>Symbols TS73</summary>
                TsH_41 = 105,
                /// <summary>Symbols TS105</summary>
                TsH_57 = 121,
                /// <summary>Symbols TS10</summary>
                TsH_10 = 74,
                /// <summary>Symbols TS42</summary>
                TsH_26 = 90,
                /// <summary>Symbols TS74</summary>
                TsH_42 = 106,
                /// <summary>Symbols TS106</summary>
                TsH_58 = 122,
                /// <summary>Symbols TS11</summary>
                TsH_11 = 75,
                /// <summary>Symbols TS43</summary>
                TsH_27 = 91,
                /// <summary>Symbols TS75</summary>
                TsH_43 = 107,
                /// <summary>Symbols TS107</summary>
                TsH_59 = 123,
                /// <summary>Symbols TS12</summary>
                TsH_12 = 76,
                /// <summary>Symbols TS44</summary>
                TsH_28 = 92,
                /// <summary>Symbols TS76</summary>
                TsH_44 = 108,
                /// <summary>Symbols TS108</summary>
                TsH_60 = 124,
                /// <summary>Symbols TS13</summary>
                TsH_13 = 77,
                /// <summary>Symbols TS45</summary>
                TsH_29 = 93,
                /// <summary>Symbols TS77</summary>
                TsH_45 = 109,
                /// <summary>Symbols TS109</summary>
                TsH_61 = 125,
                /// <summary>Symbols TS14</summary>
                TsH_14 = 78,
                /// <summary>Symbols TS46</summary>
                TsH_30 = 94,
                /// <summary>Symbols TS78</summary>
                TsH_46 = 110,
                /// <summary>Symbols TS110</summary>
                TsH_62 = 126,
                /// <summary>Symbols TS15</summary>
                TsH_15 = 79,
                /// <summary>Symbols TS47</summary>
                TsH_31 = 95,
                /// <summary>Symbols TS79</summary>
                TsH_47 = 111,
                /// <summary>Symbols TS111</summary>
                TsH_63 = 127,
                /// <summary>Peripheral I/O</summary>
                Peripherie = 128,
                /// <summary>Constants V16</summary>
                EB_c_16 = 144,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_16 = 160,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_16 = 176,
                /// <summary>Process image input table</summary>
                Input = 129,
                /// <summary>Constants V17</summary>
                EB_c_17 = 145,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_17 = 161,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_17 = 177,
                /// <summary>Process image output table</summary>
                Output = 130,
                /// <summary>Constants V18</summary>
                EB_c_18 = 146,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_18 = 162,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_18 = 178,
                /// <summary>Bit memory M0.0 - M4095.7</summary>
                Memory = 131,
                /// <summary>Constants V19</summary>
                EB_c_19 = 147,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_19 = 163,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_19 = 179,
                /// <summary>Shared data block</summary>
                DB_classic = 132,
                /// <summary>Constants V20</summary>
                EB_c_20 = 148,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_20 = 164,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_20 = 180,
                /// <summary>Synchronous instance data block</summary>
                DI = 133,
                /// <summary>Constants V21</summary>
                EB_c_21 = 149,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_21 = 165,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_21 = 181,
                /// <summary>Local data</summary>
                Local = 134,
                /// <summary>Constants V22</summary>
                EB_c_22 = 150,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_22 = 166,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_22 = 182,
                /// <summary>Memory for older V2 programs</summary>
                V = 135,
                /// <summary>Constants V23</summary>
                EB_c_23 = 151,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_23 = 167,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_23 = 183,
                /// <summary>Unused area</summary>
                Reserved_3 = 136,
                /// <summary>Constants V24</summary>
                EB_c_24 = 152,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_24 = 168,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_24 = 184,
                /// <summary>Unused area</summary>
                Reserved_4 = 137,
                /// <summary>Constants V25</summary>
                EB_c_25 = 153,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_25 = 169,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_25 = 185,
                /// <summary>Retentive data block</summary>
                DB_retain = 138,
                /// <summary>Constants V26</summary>
                EB_c_26 = 154,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_26 = 170,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_26 = 186,
                /// <summary>Non-retentive data block</summary>
                DB_volatile = 139,
                /// <summary>Constants V27</summary>
                EB_c_27 = 155,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_27 = 171,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_27 = 187,
                /// <summary>Timers</summary>
                Timer = 140,
                /// <summary>Constants V28</summary>
                EB_c_28 = 156,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_28 = 172,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_28 = 188,
                /// <summary>Counters</summary>
                Counter = 141,
                /// <summary>Constants V29</summary>
                EB_c_29 = 157,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_29 = 173,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_29 = 189,
                /// <summary>Local symbol stack</summary>
                TsL = 142,
                /// <summary>Constants V30</summary>
                EB_c_30 = 158,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_30 = 174,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_30 = 190,
                /// <summary>Memory for older V2 programs</summary>
                TsV = 143,
                /// <summary>Constants V31</summary>
                EB_c_31 = 159,
                /// <summary>Native Read-Access at PEW from DB</summary>
                EB_r_31 = 175,
                /// <summary>Native Read-Access at PA to DB</summary>
                EB_v_31 = 191,
                /// <summary>Symbols H0</summary>
                H_0 = 192,
                /// <summary>Symbols H16</summary>
                H_16 = 208,
                /// <summary>Symbols H32</summary>
                H_32 = 224,
                /// <summary>Symbols H48</summary>
                H_48 = 240,
                /// <summary>Symbols H1</summary>
                H_1 = 193,
                /// <summary>Symbols H17</summary>
                H_17 = 209,
                /// <summary>Symbols H33</summary>
                H_33 = 225,
                /// <summary>Symbols H49</summary>
                H_49 = 241,
                /// <summary>Symbols H2</summary>
                H_2 = 194,
                /// <summary>Symbols H18</summary>
                H_18 = 210,
                /// <summary>Symbols H34</summary>
                H_34 = 226,
                /// <summary>Symbols H50</summary>
                H_50 = 242,
                /// <summary>Symbols H3</summary>
                H_3 = 195,
                /// <summary>Symbols H19</summary>
                H_19 = 211,
                /// <summary>Symbols H35</summary>
                H_35 = 227,
                /// <summary>Symbols H51</summary>
                H_51 = 243,
                /// <summary>Symbols H4</summary>
                H_4 = 196,
                /// <summary>Symbols H20</summary>
                H_20 = 212,
                /// <summary>Symbols H36</summary>
                H_36 = 228,
                /// <summary>Symbols H52</summary>
                H_52 = 244,
                /// <summary>Symbols H5</summary>
                H_5 = 197,
                /// <summary>Symbols H21</summary>
                H_21 = 213,
                /// <summary>Symbols H37</summary>
                H_37 = 229,
                /// <summary>Symbols H53</summary>
                H_53 = 245,
                /// <summary>Symbols H6</summary>
                H_6 = 198,
                /// <summary>Symbols H22</summary>
                H_22 = 214,
                /// <summary>Symbols H38</summary>
                H_38 = 230,
                /// <summary>Symbols H54</summary>
                H_54 = 246,
                /// <summary>Symbols H7</summary>
                H_7 = 199,
                /// <summary>Symbols H23</summary>
                H_23 = 215,
                /// <summary>Symbols H39</summary>
                H_39 = 231,
                /// <summary>Symbols H55</summary>
                H_55 = 247,
                /// <summary>Symbols H8</summary>
                H_8 = 200,
                /// <summary>Symbols H24</summary>
                H_24 = 216,
                /// <summary>Symbols H40</summary>
                H_40 = 232,
                /// <summary>Symbols H56</summary>
                H_56 = 248,
                /// <summary>Symbols H9</summary>
                H_9 = 201,
                /// <summary>Symbols H25</summary>
                H_25 = 217,
                /// <summary>Symbols H41</summary>
                H_41 = 233,
                /// <summary>Symbols H57</summary>
                H_57 = 249,
                /// <summary>Symbols H10</summary>
                H_10 = 202,
                /// <summary>Symbols H26</summary>
                H_26 = 218,
                /// <summary>Symbols H42</summary>
                H_42 = 234,
                /// <summary>Symbols H58</summary>
                H_58 = 250,
                /// <summary>Symbols H11</summary>
                H_11 = 203,
                /// <summary>Symbols H27</summary>
                H_27 = 219,
                /// <summary>Symbols H43</summary>
                H_43 = 235,
                /// <summary>Symbols H59</summary>
                H_59 = 251,
                /// <summary>Symbols H12</summary>
                H_12 = 204,
                /// <summary>Symbols H28</summary>
                H_28 = 220,
                /// <summary>Symbols H44</summary>
                H_44 = 236,
                /// <summary>Symbols H60</summary>
                H_60 = 252,
                /// <summary>Symbols H13</summary>
                H_13 = 205,
                /// <summary>Symbols H29</summary>
                H_29 = 221,
                /// <summary>Symbols H45</summary>
                H_45 = 237,
                /// <summary>Symbols H61</summary>
                H_61 = 253,
                /// <summary>Symbols H14</summary>
                H_14 = 206,
                /// <summary>Symbols H30</summary>
                H_30 = 222,
                /// <summary>Symbols H46</summary>
                H_46 = 238,
                /// <summary>Symbols H62</summary>
                H_62 = 254,
                /// <summary>Symbols H15</summary>
                H_15 = 207,
                /// <summary>Symbols H31</summary>
                H_31 = 223,
                /// <summary>Symbols H47</summary>
                H_47 = 239,
                /// <summary>Symbols H63</summary>
                H_63 = 255,
                /// <summary>upper bound</summary>
                Undef = 256
            }

            /// <summary>
            /// Used as value in m_ToSerializationArea and key in m_FromSerializationArea.
            /// </summary>
            private IDictionary<Area, SerializationArea> m_ToSerializationArea;

            /// <summary>
            /// Used as key in m_ToSerializationArea and value in m_FromSerializationArea.
            /// </summary>
            private IDictionary<SerializationArea, Area> m_FromSerializationArea;

            /// <summary>
            /// standard constructor
            /// </summary>
            public AreaForSerialization()
            {
                // Both dictionaries are filled once per instance; each NativeAreaAccessHelper owns
                // its own copy.
                this.Init();
            }

            /// <summary>
            /// Init values in m_ToSerializationArea and m_FromSerializationArea.
            /// </summary>
            private void Init()
            {
                // Every Area member that can be stored needs one line here; an Area missing from
                // this list is never written and cannot be read back.
                m_ToSerializationArea = new PEDictionary<Area, SerializationArea>();

                // Each Add pairs members of the same name; Add throws ArgumentException on a
                // duplicate Area key, so listing an area twice fails at construction.
                m_ToSerializationArea.Add(Area.Counter, SerializationArea.Counter);
                m_ToSerializationArea.Add(Area.DB_a, SerializationArea.DB_a);
                m_ToSerializationArea.Add(Area.DB_classic, SerializationArea.DB_classic);
                m_ToSerializationArea.Add(Area.DB_retain, SerializationArea.DB_retain);
                m_ToSerializationArea.Add(Area.DB_volatile, SerializationArea.DB_volatile);
                m_ToSerializationArea.Add(Area.DI, SerializationArea.DI);
                m_ToSerializationArea.Add(Area.MTH_n, SerializationArea.MTH_n);
                m_ToSerializationArea.Add(Area.MTH_c, SerializationArea.MTH_c);
                m_ToSerializationArea.Add(Area.EB_c_10, SerializationArea.EB_c_10);
                m_ToSerializationArea.Add(Area.EB_c_11, SerializationArea.EB_c_11);
                m_ToSerializationArea.Add(Area.EB_c_12, SerializationArea.EB_c_12);
                m_ToSerializationArea.Add(Area.EB_c_13, SerializationArea.EB_c_13);
                m_ToSerializationArea.Add(Area.EB_c_14, SerializationArea.EB_c_14);
                m_ToSerializationArea.Add(Area.EB_c_15, SerializationArea.EB_c_15);
                m_ToSerializationArea.Add(Area.EB_c_16, SerializationArea.EB_c_16);
                m_ToSerializationArea.Add(Area.EB_c_17, SerializationArea.EB_c_17);
                m_ToSerializationArea.Add(Area.EB_c_18, SerializationArea.EB_c_18);
                m_ToSerializationArea.Add(Area.EB_c_19, SerializationArea.EB_c_19);
                m_ToSerializationArea.Add(Area.CB_n, SerializationArea.CB_n);
                m_ToSerializationArea.Add(Area.EB_c_20, SerializationArea.EB_c_20);
                m_ToSerializationArea.Add(Area.EB_c_21, SerializationArea.EB_c_21);
                m_ToSerializationArea.Add(Area.EB_c_22, SerializationArea.EB_c_22);
                m_ToSerializationArea.Add(Area.EB_c_23, SerializationArea.EB_c_23);
                m_ToSerializationArea.Add(Area.EB_c_24, SerializationArea.EB_c_24);
                m_ToSerializationArea.Add(Area.EB_c_25, SerializationArea.EB_c_25);
                m_ToSerializationArea.Add(Area.EB_c_26, SerializationArea.EB_c_26);
                m_ToSerializationArea.Add(Area.EB_c_27, SerializationArea.EB_c_27);
                m_ToSerializationArea.Add(Area.EB_c_28, SerializationArea.EB_c_28);
                m_ToSerializationArea.Add(Area.EB_c_29, SerializationArea.EB_c_29);
                m_ToSerializationArea.Add(Area.CB_c, SerializationArea.CB_c);
                m_ToSerializationArea.Add(Area.EB_c_30, SerializationArea.EB_c_30);
                m_ToSerializationArea.Add(Area.EB_c_31, SerializationArea.EB_c_31);
                m_ToSerializationArea.Add(Area.CBR_n, SerializationArea.CBR_n);
                m_ToSerializationArea.Add(Area.CBR_c, SerializationArea.CBR_c);
                m_ToSerializationArea.Add(Area.EB_c_6, SerializationArea.EB_c_6);
                m_ToSerializationArea.Add(Area.EB_c_7, SerializationArea.EB_c_7);
                m_ToSerializationArea.Add(Area.EB_c_8, SerializationArea.EB_c_8);
                m_ToSerializationArea.Add(Area.EB_c_9, SerializationArea.EB_c_9);
                m_ToSerializationArea.Add(Area.EB_r_0, SerializationArea.EB_r_0);
                m_ToSerializationArea.Add(Area.EB_r_1, SerializationArea.EB_r_1);
                m_ToSerializationArea.Add(Area.EB_r_10, SerializationArea.EB_r_10);
                m_ToSerializationArea.Add(Area.EB_r_11, SerializationArea.EB_r_11);
                m_ToSerializationArea.Add(Area.EB_r_12, SerializationArea.EB_r_12);
                m_ToSerializationArea.Add(Area.EB_r_13, SerializationArea.EB_r_13);
                m_ToSerializationArea.Add(Area.EB_r_14, SerializationArea.EB_r_14);
                m_ToSerializationArea.Add(Area.EB_r_15, SerializationArea.EB_r_15);
                m_ToSerializationArea.Add(Area.EB_r_16, SerializationArea.EB_r_16);
                m_ToSerializationArea.Add(Area.EB_r_17, SerializationArea.EB_r_17);
                m_ToSerializationArea.Add(Area.EB_r_18, SerializationArea.EB_r_18);
                m_ToSerializationArea.Add(Area.EB_r_19, SerializationArea.EB_r_19);
                m_ToSerializationArea.Add(Area.EB_r_2, SerializationArea.EB_r_2);
                m_ToSerializationArea.Add(Area.EB_r_20, SerializationArea.EB_r_20);
                m_ToSerializationArea.Add(Area.EB_r_21, SerializationArea.EB_r_21);
                m_ToSerializationArea.Add(Area.EB_r_22, SerializationArea.EB_r_22);
                m_ToSerializationArea.Add(Area.EB_r_23, SerializationArea.EB_r_23);
                m_ToSerializationArea.Add(Area.EB_r_24, SerializationArea.EB_r_24);
                m_ToSerializationArea.Add(Area.EB_r_25, SerializationArea.EB_r_25);
                m_ToSerializationArea.Add(Area.EB_r_26, SerializationArea.EB_r_26);
                m_ToSerializationArea.Add(Area.EB_r_27, SerializationArea.EB_r_27);
                m_ToSerializationArea.Add(Area.EB_r_28, SerializationArea.EB_r_28);
                m_ToSerializationArea.Add(Area.EB_r_29, SerializationArea.EB_r_29);
                m_ToSerializationArea.Add(Area.EB_r_3, SerializationArea.EB_r_3);
                m_ToSerializationArea.Add(Area.EB_r_30, SerializationArea.EB_r_30);
                m_ToSerializationArea.Add(Area.EB_r_31, SerializationArea.EB_r_31);
                m_ToSerializationArea.Add(Area.EB_r_4, SerializationArea.EB_r_4);
                m_ToSerializationArea.Add(Area.EB_r_5, SerializationArea.EB_r_5);
                m_ToSerializationArea.Add(Area.EB_r_6, SerializationArea.EB_r_6);
                m_ToSerializationArea.Add(Area.EB_r_7, SerializationArea.EB_r_7);
                m_ToSerializationArea.Add(Area.EB_r_8, SerializationArea.EB_r_8);
                m_ToSerializationArea.Add(Area.EB_r_9, SerializationArea.EB_r_9);
                m_ToSerializationArea.Add(Area.EB_v_0, SerializationArea.EB_v_0);
                m_ToSerializationArea.Add(Area.EB_v_1, SerializationArea.EB_v_1);
                m_ToSerializationArea.Add(Area.EB_v_10, SerializationArea.EB_v_10);
                m_ToSerializationArea.Add(Area.EB_v_11, SerializationArea.EB_v_11);
                m_ToSerializationArea.Add(Area.EB_v_12, SerializationArea.EB_v_12);
                m_ToSerializationArea.Add(Area.EB_v_13, SerializationArea.EB_v_13);
                m_ToSerializationArea.Add(Area.EB_v_14, SerializationArea.EB_v_14);
                m_ToSerializationArea.Add(Area.EB_v_15, SerializationArea.EB_v_15);
                m_ToSerializationArea.Add(Area.EB_v_16, SerializationArea.EB_v_16);
                m_ToSerializationArea.Add(Area.EB_v_17, SerializationArea.EB_v_17);
                m_ToSerializationArea.Add(Area.EB_v_18, SerializationArea.EB_v_18);
                m_ToSerializationArea.Add(Area.EB_v_19, SerializationArea.EB_v_19);
                m_ToSerializationArea.Add(Area.EB_v_2, SerializationArea.EB_v_2);
                m_ToSerializationArea.Add(Area.EB_v_20, SerializationArea.EB_v_20);
                m_ToSerializationArea.Add(Area.EB_v_21, SerializationArea.EB_v_21);
                m_ToSerializationArea.Add(Area.EB_v_22, SerializationArea.EB_v_22);
                m_ToSerializationArea.Add(Area.EB_v_23, SerializationArea.EB_v_23);
                m_ToSerializationArea.Add(Area.EB_v_24, SerializationArea.EB_v_24);
                m_ToSerializationArea.Add(Area.EB_v_25, SerializationArea.EB_v_25);
                m_ToSerializationArea.Add(Area.EB_v_26, SerializationArea.EB_v_26);
                m_ToSerializationArea.Add(Area.EB_v_27, SerializationArea.EB_v_27);
                m_ToSerializationArea.Add(Area.EB_v_28, SerializationArea.EB_v_28);
                m_ToSerializationArea.Add(Area.EB_v_29, SerializationArea.EB_v_29);
                m_ToSerializationArea.Add(Area.EB_v_3, SerializationArea.EB_v_3);
                m_ToSerializationArea.Add(Area.EB_v_30, SerializationArea.EB_v_30);
                m_ToSerializationArea.Add(Area.EB_v_31, SerializationArea.EB_v_31);
                m_ToSerializationArea.Add(Area.EB_v_4, SerializationArea.EB_v_4);
                m_ToSerializationArea.Add(Area.EB_v_5, SerializationArea.EB_v_5);
                m_ToSerializationArea.Add(Area.EB_v_6, SerializationArea.EB_v_6);
                m_ToSerializationArea.Add(Area.EB_v_7, SerializationArea.EB_v_7);
                m_ToSerializationArea.Add(Area.EB_v_8, SerializationArea.EB_v_8);
                m_ToSerializationArea.Add(Area.EB_v_9, SerializationArea.EB_v_9);
                m_ToSerializationArea.Add(Area.Escape, SerializationArea.Escape);
                m_ToSerializationArea.Add(Area.FB_c, SerializationArea.FB_c);
                m_ToSerializationArea.Add(Area.FB_n, SerializationArea.FB_n);
                m_ToSerializationArea.Add(Area.FC_c, SerializationArea.FC_c);
                m_ToSerializationArea.Add(Area.FC_n, SerializationArea.FC_n);
                m_ToSerializationArea.Add(Area.H_0, SerializationArea.H_0);
                m_ToSerializationArea.Add(Area.H_1, SerializationArea.H_1);
                m_ToSerializationArea.Add(Area.H_10, SerializationArea.H_10);
                m_ToSerializationArea.Add(Area.H_11, SerializationArea.H_11);
                m_ToSerializationArea.Add(Area.H_12, SerializationArea.H_12);
                m_ToSerializationArea.Add(Area.H_13, SerializationArea.H_13);
                m_ToSerializationArea.Add(Area.H_14, SerializationArea.H_14);
                m_ToSerializationArea.Add(Area.H_15, SerializationArea.H_15);
                m_ToSerializationArea.Add(Area.H_16, SerializationArea.H_16);
                m_ToSerializationArea.Add(Area.H_17, SerializationArea.H_17);
                m_ToSerializationArea.Add(Area.H_18, SerializationArea.H_18);
                m_ToSerializationArea.Add(Area.H_19, SerializationArea.H_19);
                m_ToSerializationArea.Add(Area.H_2, SerializationArea.H_2);
                m_ToSerializationArea.Add(Area.H_20, SerializationArea.H_20);
                m_ToSerializationArea.Add(Area.H_21, SerializationArea.H_21);
                m_ToSerializationArea.Add(Area.H_22, SerializationArea.H_22);
                m_ToSerializationArea.Add(Area.H_23, SerializationArea.H_23);
                m_ToSerializationArea.Add(Area.H_24, SerializationArea.H_24);
                m_ToSerializationArea.Add(Area.H_25, SerializationArea.H_25);
                m_ToSerializationArea.Add(Area.H_26, SerializationArea.H_26);
                m_ToSerializationArea.Add(Area.H_27, SerializationArea.H_27);
                m_ToSerializationArea.Add(Area.H_28, SerializationArea.H_28);
                m_ToSerializationArea.Add(Area.H_29, SerializationArea.H_29);
                m_ToSerializationArea.Add(Area.H_3, SerializationArea.H_3);
                m_ToSerializationArea.Add(Area.H_30, SerializationArea.H_30);
                m_ToSerializationArea.Add(Area.H_31, SerializationArea.H_31);
                m_ToSerializationArea.Add(Area.H_32, SerializationArea.H_32);
                m_ToSerializationArea.Add(Area.H_33, SerializationArea.H_33);
                m_ToSerializationArea.Add(Area.H_34, SerializationArea.H_34);
                m_ToSerializationArea.Add(Area.H_35, SerializationArea.H_35);
                m_ToSerializationArea.Add(Area.H_36, SerializationArea.H_36);
                m_ToSerializationArea.Add(Area.H_37, SerializationArea.H_37);
                m_ToSerializationArea.Add(Area.H_38, SerializationArea.H_38);
                m_ToSerializationArea.Add(Area.H_39, SerializationArea.H_39);
                m_ToSerializationArea.Add(Area.H_4, SerializationArea.H_4);
                m_ToSerializationArea.Add(Area.H_40, SerializationArea.H_40);
                m_ToSerializationArea.Add(Area.H_41, SerializationArea.H_41);
                m_ToSerializationArea.Add(Area.H_42, SerializationArea.H_42);
                m_ToSerializationArea.Add(Area.H_43, SerializationArea.H_43);
                m_ToSerializationArea.Add(Area.H_44, SerializationArea.H_44);
                m_ToSerializationArea.Add(Area.H_45, SerializationArea.H_45);
                m_ToSerializationArea.Add(Area.H_46, SerializationArea.H_46);
                m_ToSerializationArea.Add(Area.H_47, SerializationArea.H_47);
                m_ToSerializationArea.Add(Area.H_48, SerializationArea.H_48);
                m_ToSerializationArea.Add(Area.H_49, SerializationArea.H_49);
                m_ToSerializationArea.Add(Area.H_5, SerializationArea.H_5);
                m_ToSerializationArea.Add(Area.H_50, SerializationArea.H_50);
                m_ToSerializationArea.Add(Area.H_51, SerializationArea.H_51);
                m_ToSerializationArea.Add(Area.H_52, SerializationArea.H_52);
                m_ToSerializationArea.Add(Area.H_53, SerializationArea.H_53);
                m_ToSerializationArea.Add(Area.H_54, SerializationArea.H_54);
                m_ToSerializationArea.Add(Area.H_55, SerializationArea.H_55);
                m_ToSerializationArea.Add(Area.H_56, SerializationArea.H_56);
                m_ToSerializationArea.Add(Area.H_57, SerializationArea.H_57);
                m_ToSerializationArea.Add(Area.H_58, SerializationArea.H_58);
                m_ToSerializationArea.Add(Area.H_59, SerializationArea.H_59);
                m_ToSerializationArea.Add(Area.H_6, SerializationArea.H_6);
                m_ToSerializationArea.Add(Area.H_60, SerializationArea.H_60);
                m_ToSerializationArea.Add(Area.H_61, SerializationArea.H_61);
                m_ToSerializationArea.Add(Area.H_62, SerializationArea.H_62);
                m_ToSerializationArea.Add(Area.H_63, SerializationArea.H_63);
                m_ToSerializationArea.Add(Area.H_7, SerializationArea.H_7);
                m_ToSerializationArea.Add(Area.H_8, SerializationArea.H_8);
                m_ToSerializationArea.Add(Area.H_9, SerializationArea.H_9);
                m_ToSerializationArea.Add(Area.Input, SerializationArea.Input);
                m_ToSerializationArea.Add(Area.Local, SerializationArea.Local);
                m_ToSerializationArea.Add(Area.Memory, SerializationArea.Memory);
                m_ToSerializationArea.Add(Area.OB_c, SerializationArea.OB_c);
                m_ToSerializationArea.Add(Area.OB_n, SerializationArea.OB_n);
                m_ToSerializationArea.Add(Area.Output, SerializationArea.Output);
                m_ToSerializationArea.Add(Area.Peripherie, SerializationArea.Peripherie);
                m_ToSerializationArea.Add(Area.PInput, SerializationArea.PInput);
                m_ToSerializationArea.Add(Area.PIPI, SerializationArea.PIPI);
                m_ToSerializationArea.Add(Area.PIPQ, SerializationArea.PIPQ);
                m_ToSerializationArea.Add(Area.POutput, SerializationArea.POutput);
                m_ToSerializationArea.Add(Area.Reserved_0, SerializationArea.Reserved_0);
                m_ToSerializationArea.Add(Area.Reserved_1, SerializationArea.Reserved_1);
                m_ToSerializationArea.Add(Area.Reserved_2, SerializationArea.Reserved_2);
                m_ToSerializationArea.Add(Area.Reserved_3, SerializationArea.Reserved_3);
                m_ToSerializationArea.Add(Area.Reserved_4, SerializationArea.Reserved_4);
                m_ToSerializationArea.Add(Area.Timer, SerializationArea.Timer);
                m_ToSerializationArea.Add(Area.TIS, SerializationArea.TIS);
                m_ToSerializationArea.Add(Area.TsH_0, SerializationArea.TsH_0);
                m_ToSerializationArea.Add(Area.TsH_1, SerializationArea.TsH_1);
                m_ToSerializationArea.Add(Area.TsH_10, SerializationArea.TsH_10);
                m_ToSerializationArea.Add(Area.TsH_11, SerializationArea.TsH_11);
                m_ToSerializationArea.Add(Area.TsH_12, SerializationArea.TsH_12);
                m_ToSerializationArea.Add(Area.TsH_13, SerializationArea.TsH_13);
                m_ToSerializationArea.Add(Area.TsH_14, SerializationArea.TsH_14);
                m_ToSerializationArea.Add(Area.TsH_15, SerializationArea.TsH_15);
                m_ToSerializationArea.Add(Area.TsH_16, SerializationArea.TsH_16);
                m_ToSerializationArea.Add(Area.TsH_17, SerializationArea.TsH_17);
                m_ToSerializationArea.Add(Area.TsH_18, SerializationArea.TsH_18);
                m_ToSerializationArea.Add(Area.TsH_19, SerializationArea.TsH_19);
                m_ToSerializationArea.Add(Area.TsH_2, SerializationArea.TsH_2);
                m_ToSerializationArea.Add(Area.TsH_20, SerializationArea.TsH_20);
                m_ToSerializationArea.Add(Area.TsH_21, SerializationArea.TsH_21);
                m_ToSerializationArea.Add(Area.TsH_22, SerializationArea.TsH_22);
                m_ToSerializationArea.Add(Area.TsH_23, SerializationArea.TsH_23);
                m_ToSerializationArea.Add(Area.TsH_24, SerializationArea.TsH_24);
                m_ToSerializationArea.Add(Area.TsH_25, SerializationArea.TsH_25);
                m_ToSerializationArea.Add(Area.TsH_26, SerializationArea.TsH_26);
                m_ToSerializationArea.Add(Area.TsH_27, SerializationArea.TsH_27);
                m_ToSerializationArea.Add(Area.TsH_28, SerializationArea.TsH_28);
                m_ToSerializationArea.Add(Area.TsH_29, SerializationArea.TsH_29);
                m_ToSerializationArea.Add(Area.TsH_3, SerializationArea.TsH_3);
                m_ToSerializationArea.Add(Area.TsH_30, SerializationArea.TsH_30);
                m_ToSerializationArea.Add(Area.TsH_31, SerializationArea.TsH_31);
                m_ToSerializationArea.Add(Area.TsH_32, SerializationArea.TsH_32);
                m_ToSerializationArea.Add(Area.TsH_33, SerializationArea.TsH_33);
                m_ToSerializationArea.Add(Area.TsH_34, SerializationArea.TsH_34);
                m_ToSerializationArea.Add(Area.TsH_35, SerializationArea.TsH_35);
                m_ToSerializationArea.Add(Area.TsH_36, SerializationArea.TsH_36);
                m_ToSerializationArea.Add(Area.TsH_37, SerializationArea.TsH_37);
                m_ToSerializationArea.Add(Area.TsH_38, SerializationArea.TsH_38);
                m_ToSerializationArea.Add(Area.TsH_39, SerializationArea.TsH_39);
                m_ToSerializationArea.Add(Area.TsH_4, SerializationArea.TsH_4);
                m_ToSerializationArea.Add(Area.TsH_40, SerializationArea.TsH_40);
                m_ToSerializationArea.Add(Area.TsH_41, SerializationArea.TsH_41);
                m_ToSerializationArea.Add(Area.TsH_42, SerializationArea.TsH_42);
                m_ToSerializationArea.Add(Area.TsH_43, SerializationArea.TsH_43);
                m_ToSerializationArea.Add(Area.TsH_44, SerializationArea.TsH_44);
                m_ToSerializationArea.Add(Area.TsH_45, SerializationArea.TsH_45);
                m_ToSerializationArea.Add(Area.TsH_46, SerializationArea.TsH_46);
                m_ToSerializationArea.Add(Area.TsH_47, SerializationArea.TsH_47);
                m_ToSerializationArea.Add(Area.TsH_48, SerializationArea.TsH_48);
                m_ToSerializationArea.Add(Area.TsH_49, SerializationArea.TsH_49);
                m_ToSerializationArea.Add(Area.TsH_5, SerializationArea.TsH_5);
                m_ToSerializationArea.Add(Area.TsH_50, SerializationArea.TsH_50);
                m_ToSerializationArea.Add(Area.TsH_51, SerializationArea.TsH_51);
                m_ToSerializationArea.Add(Area.TsH_52, SerializationArea.TsH_52);
                m_ToSerializationArea.Add(Area.TsH_53, SerializationArea.TsH_53);
                m_ToSerializationArea.Add(Area.TsH_54, SerializationArea.TsH_54);
                m_ToSerializationArea.Add(Area.TsH_55, SerializationArea.TsH_55);
                m_ToSerializationArea.Add(Area.TsH_56, SerializationArea.TsH_56);
                m_ToSerializationArea.Add(Area.TsH_57, SerializationArea.TsH_57);
                m_ToSerializationArea.Add(Area.TsH_58, SerializationArea.TsH_58);
                m_ToSerializationArea.Add(Area.TsH_59, SerializationArea.TsH_59);
                m_ToSerializationArea.Add(Area.TsH_6, SerializationArea.TsH_6);
                m_ToSerializationArea.Add(Area.TsH_60, SerializationArea.TsH_60);
                m_ToSerializationArea.Add(Area.TsH_61, SerializationArea.TsH_61);
                m_ToSerializationArea.Add(Area.TsH_62, SerializationArea.TsH_62);
                m_ToSerializationArea.Add(Area.TsH_63, SerializationArea.TsH_63);
                m_ToSerializationArea.Add(Area.TsH_7, SerializationArea.TsH_7);
                m_ToSerializationArea.Add(Area.TsH_8, SerializationArea.TsH_8);
                m_ToSerializationArea.Add(Area.TsH_9, SerializationArea.TsH_9);
                m_ToSerializationArea.Add(Area.TsL, SerializationArea.TsL);
                m_ToSerializationArea.Add(Area.TsV, SerializationArea.TsV);
                // Undef is mapped as well, so an ident with area Undef is written and read like
                // any other area.
                m_ToSerializationArea.Add(Area.Undef, SerializationArea.Undef);
                m_ToSerializationArea.Add(Area.V, SerializationArea.V);

                // The reverse map is built from the forward one so both always hold the same
                // pairs; a SerializationArea used by two Area keys would make this Add throw.
                m_FromSerializationArea = new Dictionary<SerializationArea, Area>();

                foreach (KeyValuePair<Area, SerializationArea> serializationArea_ in m_ToSerializationArea)
                {
                    m_FromSerializationArea.Add(serializationArea_.Value, serializationArea_.Key);
                }
            }

            /// <summary>
            /// looks up <paramref name="area"/> in <see cref="m_ToSerializationArea"/>
            /// </summary>
            /// <param name="area">the area to lookup</param>
            /// <param name="serializationArea">the resulting area-for-serialization; <c>null</c> iff not successful</param>
            /// <returns>successful</returns>
            public bool TryGetAreaForSerialization(Area area, out string serializationArea)
            {
                SerializationArea serializationArea_;
                bool result = m_ToSerializationArea.TryGetValue(area, out serializationArea_);

                if (result)
                {
                    // Enum ToString gives the member name, for example "DB_classic" for
                    // SerializationArea.DB_classic; a value with no named member would give its
                    // digits instead.
                    serializationArea = serializationArea_.ToString();
                    return result;
                }
                else
                {
                    serializationArea = null;
                    return result;
                }
            }

            /// <summary>
            /// looks up <paramref name="serializationArea"/> in internal dictionary
            /// </summary>
            /// <param name="serializationArea">the area to look up</param>
            /// <param name="area">the resulting area; <c>Area.Undef</c> iff not successful</param>
            /// <returns>successful</returns>
            public bool TryGetAreaFromSerialization(string serializationArea, out Area area)
            {
                SerializationArea serializationArea_;

                // Enum.TryParse is case-sensitive here and also accepts numeric strings such as
                // "132"; such a value only succeeds if it lies in the reverse map, so a number
                // that is not a mapped member is still rejected.
                if (!string.IsNullOrEmpty(serializationArea) &&
                    Enum.TryParse<SerializationArea>(serializationArea, out serializationArea_) &&
                    m_FromSerializationArea.TryGetValue(serializationArea_, out area))
                {
                    return true;
                }
                else
                {
                    // Undef is returned on failure, but the caller must go by the return value,
                    // since Undef is itself a valid, mapped area.
                    area = Area.Undef;
                    return false;
                }
            }
        }

        #endregion enum Area
    }

    #endregion // NativeAreaAccessHelper
}
