/*
 * Holds one endpoint of an FLD wire as read from or written to Openness XML: a power rail, a named
 * part pin, an identified reference, an open branch or an open connection. Each kind has its own
 * defined flag. Import builds the endpoint from the element the reader is on, Create replays it
 * onto an exchange wire, and Export writes it back. Create and Export test the flags in a fixed
 * order and act only on the first one set; Import itself sets at most one.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.FLDiagram.DOL.Exchange1;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using DOLExternal = Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    internal class WireTypeOpns
    {
        /// <summary>
        /// Each value has a matching flag, and Create and Export test only the flags, never whether
        /// the value is null.
        /// </summary>
        public PowerrailOpns Powerrail { get; set; }
        public bool IsPowerrailDefined { get; set; }
        public IdentConOpns IdentCon { get; set; }
        public bool IsIdentConDefined { get; set; }
        public NameConOpns NameCon { get; set; }
        public bool IsNameConDefined { get; set; }
        public OpenbranchOpns Openbranch { get; set; }
        public bool IsOpenBranchDefined { get; set; }
        public OpenConOpns OpenCon { get; set; }
        public bool IsOpenConDefined { get; set; }

        /// <summary>
        /// Dispatches on the name of the current element. Powerrail and Openbranch imports take no
        /// reader, since they carry no data here. parentUId is passed on and also names the parent
        /// in the feedback for rejected tags.
        /// </summary>
        public static WireTypeOpns Import(XmlReader xmlReader, string parentUId)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            var wireTypeOpns = new WireTypeOpns();

            switch (xmlReader.Name)
            {
                case "Powerrail":
                    wireTypeOpns.Powerrail = PowerrailOpns.Import();
                    wireTypeOpns.IsPowerrailDefined = true;
                    break;
                case "NameCon":
                    wireTypeOpns.NameCon = NameConOpns.Import(xmlReader, parentUId);
                    wireTypeOpns.IsNameConDefined = true;
                    break;
                case "IdentCon":
                    wireTypeOpns.IdentCon = IdentConOpns.Import(xmlReader, parentUId);
                    wireTypeOpns.IsIdentConDefined = true;
                    break;
                // Bullet and Corner are rejected with an invalid-tag feedback whose arguments are
                // the tag name, "Tag" and the parent UId.
                case "Bullet":
                    throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_InvalidTagOrAttribute",
                        new[] { (MultilingualText)"Bullet", (MultilingualText)"Tag", (MultilingualText)parentUId });
                case "Corner":
                    throw new UserException("FeedbackOpenness",
                        "Openness_FeedBack_InvalidTagOrAttribute",
                        new[] { (MultilingualText)"Corner", (MultilingualText)"Tag", (MultilingualText)parentUId });
                case "Openbranch":
                    wireTypeOpns.Openbranch = OpenbranchOpns.Import();
                    wireTypeOpns.IsOpenBranchDefined = true;
                    break;
                case "OpenCon":
                    wireTypeOpns.OpenCon = OpenConOpns.Import(xmlReader, parentUId);
                    wireTypeOpns.IsOpenConDefined = true;
                    break;
                default: //ignore any other tag
                    break;
            }
            // For an unknown tag all flags stay unset, so Create later adds no connection and
            // Export writes nothing.
            return wireTypeOpns;
        }

        internal static bool Create(WireTypeOpns wireTypeOpns, IExchangeWireEOM newWire)
        {
            if (wireTypeOpns == null)
            {
                throw new ArgumentNullException(nameof(wireTypeOpns));
            }
            if(newWire == null)
            {
                throw new ArgumentNullException(nameof(newWire));
            }
            // A power rail endpoint adds no connection. The other kinds are checked in the order
            // NameCon, IdentCon, Openbranch, OpenCon, and only the first one set is used.
            if (!wireTypeOpns.IsPowerrailDefined)
            {
                if (wireTypeOpns.IsNameConDefined)
                {
                    // Connects to the named pin of the part with the given UId.
                    newWire.AddConnectionToPart(wireTypeOpns.NameCon.Attributes.Name, wireTypeOpns.NameCon.Attributes.UId, 0);
                }
                else if (wireTypeOpns.IsIdentConDefined)
                {
                    newWire.AddConnectionToReference(wireTypeOpns.IdentCon.Attributes.UId);
                }
                else if (wireTypeOpns.IsOpenBranchDefined)
                {
                    // An open branch is connected as a part pin named "Openbranch" with UId 0.
                    newWire.AddConnectionToPart("Openbranch", 0, 0);
                }
                else if (wireTypeOpns.IsOpenConDefined)
                {
                    if (wireTypeOpns.OpenCon.Attributes == null)
                    {
                        wireTypeOpns.OpenCon.Attributes = OpenConAttributesOpns.Fill(0); //OpenCon do not have UID
                    }

                    // An open connection becomes a new reference on the wire's net with this UId
                    // and no ident data, and the wire is then connected to that reference. With
                    // defaulted attributes the UId is 0.
                    var uid = wireTypeOpns.OpenCon.Attributes.UId;
                    var newReference = newWire.Parent.AddReference();
                    newReference.AddUId(uid);
                    newReference.AddIdentData(null);

                    newWire.AddConnectionToReference(uid);
                }
            }
            // Returns true in every case that does not throw.
            return true;
        }

        public static void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags, WireTypeOpns item)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException(nameof(xmlWriter));
            }
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // Same priority as Create, except that a power rail is written here while Create adds
            // nothing for it; NameCon and IdentCon are written as FLD.
            if (item.IsPowerrailDefined)
            {
                PowerrailOpns.Export(xmlWriter);
            }
            else if (item.IsNameConDefined)
            {
                NameConOpns.Export(xmlWriter, flags, item.NameCon, DOLExternal.ProgrammingLanguage.FLD);
            }
            else if (item.IsIdentConDefined)
            {
                IdentConOpns.Export(xmlWriter, flags, item.IdentCon, DOLExternal.ProgrammingLanguage.FLD);
            }
            else if (item.IsOpenBranchDefined)
            {
                OpenbranchOpns.Export(xmlWriter);
            }
            else if (item.IsOpenConDefined)
            {
                OpenConOpns.Export(xmlWriter, item.OpenCon);
            }
        }
    }
}
