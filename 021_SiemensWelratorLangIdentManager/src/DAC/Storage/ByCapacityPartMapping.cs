/*
 * Places idents into storage parts by fill level rather than by ident type. The constructor reads
 * a stored capacity from the loader's XML. Each part request returns the first existing part
 * holding fewer elements than that capacity, or a newly assigned part when none qualifies. The
 * capacity cannot change after construction, so Reload and part deletion have nothing to update,
 * and Flush writes it back as a single CAP attribute.
 */
using System;
using System.Xml;

using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal sealed class ByCapacityPartMapping : PartMapping
    {
        public const string Name = "bycapacity";
        private const int c_DefaultCapacity = 100;
        /// <summary>
        /// Upper bound on elements per part, compared against each part's GetElementCount when
        /// choosing where a new ident goes.
        /// </summary>
        private readonly int m_IdentsPerPart;

        public ByCapacityPartMapping(IPartMappingContext partMappingContext, IPartMappingLoader loader)
            : base(partMappingContext, loader)
        {
            // Clear the flag first so that only the capacity check below decides whether the new
            // mapping starts out needing a Flush.
            ResetDirty();
            m_IdentsPerPart = LoadCapacityFromPartMapping();
            // Any loaded value other than the default marks the mapping dirty so the next Flush
            // persists it. A negative value, including the -1 returned when nothing is stored, is
            // first replaced by 100. A stored 50 stays 50 but is still marked dirty.
            if (m_IdentsPerPart < 0 || m_IdentsPerPart != c_DefaultCapacity)
            {
                if (m_IdentsPerPart < 0)
                {
                    m_IdentsPerPart = c_DefaultCapacity;
                }
                SetDirty();
            }
        }

        private int LoadCapacityFromPartMapping()
        {
            // -1 means no stored capacity, and the constructor turns it into the default.
            int capacity = -1;

            var partMappingString = Loader.Load(PartMappingContext);

            if (string.IsNullOrEmpty(partMappingString))
            {
                return capacity;
            }

            var document = new SecureXmlDocument();
            document.LoadXml(partMappingString);
            var nsMgr = new XmlNamespaceManager(document.NameTable);
            nsMgr.AddNamespace("ns", "http://schemas.siemens.com/Simatic/ES/14/IdentManager/ICPayload.xsd");
            var mappings = document.SelectNodes("//ns:ByCapacityPartMapping", nsMgr);
            if (mappings == null)
            {
                return capacity;
            }

            foreach (XmlElement mapping in mappings)
            {
                // A missing CAP attribute yields an empty string, which Convert.ToInt32 rejects
                // with a FormatException. With several matching elements the last one wins.
                capacity = Convert.ToInt32(mapping.GetAttribute("CAP"));
            }

            return capacity;
        }

        public override string MappingName
        {
            get { return Name; }
        }

        public override XmlPartId XmlPartId_ForIdentBusinessLogics(IdentBusinessLogics ibl)
        {
            // The ident type is ignored. With capacity 100 and parts holding 100 and 37 elements,
            // the part with 37 is chosen. If both held 100, a new part id is assigned.
            foreach (var part in PartMappingContext.GetAllParts())
            {
                if (part.GetElementCount() < m_IdentsPerPart)
                {
                    return part.PartId;
                }
            }

            return PartMappingContext.AssignNewXmlPartId();
        }

        public override bool HasMappingFor(IdentBusinessLogics ibl)
        {
            // Placement never depends on the type, so every ident type is accepted.
            return true;
        }

        public override void OnIdentPartDeleted(XmlPartId partNumber)
        {

        }

        public override void Flush(XmlWriter xw)
        {
            xw.WriteStartElement("ByCapacityPartMapping");
            xw.WriteAttributeString("CAP", m_IdentsPerPart.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xw.WriteEndElement();
            ResetDirty();
        }

        public override void Reload()
        {
            // NOP
        }
    }
}
