/*
 * Supplies SHS template entries for a CPU and cover criteria from an XML file found under the
 * runtime data path. The file is located, opened and deserialized on the first request, and the
 * result is kept on this instance for later requests. Each request maps the cover criteria's
 * PROFIsafe mode to LP or XP, then picks the single calculation whose version list contains the
 * CPU's safety system version and whose mode matches.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Siemens.Automation.Basics.FileService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using ICoverCriteria = Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.ICoverCriteria;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature.DataSource
{
    internal class ShsCalculationsDataSource : IShsCalculationsDataSource
    {
        private const string XmlFilePath = @"data\S7FP\BusinessLogic\ShsActualCalculation";
        private const string XmlFileName = "ShsActualCalculation.xml";

        /// <summary>
        /// Null until the first LoadXml and reused after that, so later edits to the file are not
        /// seen by this instance.
        /// </summary>
        private ShsActualCalculations m_ShsActualCalculations;

        public IEnumerable<ShsEntry> GetShsEntriesOrderedByPosition(IFCpu fCpu, ICoverCriteria coverCriteria)
        {
            LoadXml();

            ProfisafeMode profisafeMode = GetProfisafeModeFrom(coverCriteria);
            string safetySystemVersion = fCpu.FProgramSettings.SafetySystemVersion;

            // Single throws InvalidOperationException when no calculation matches the version and
            // mode, or when more than one does. The matching entries are sorted by Position into a
            // new list.
            return m_ShsActualCalculations.Items.Single(t => t.SafetySystemVersionList.Any(u => u.Equals(safetySystemVersion)) && t.ProfisafeMode == profisafeMode).ShsEntries.OrderBy(v => v.Position).ToList();
        }

        private void LoadXml()
        {
            if (m_ShsActualCalculations == null)
            {
                // The stream is disposed after deserialization. If Deserialize throws, the field
                // stays null and the next call tries again.
                using (Stream fileStream = GetFileStream())
                {
                    var reader = new XmlSerializer(typeof(ShsActualCalculations));
                    m_ShsActualCalculations = (ShsActualCalculations)reader.Deserialize(XmlReader.Create(fileStream));
                }
            }
        }

        private Stream GetFileStream()
        {
            return FileServiceFacade.FileService.ReadFile(ResolveDataFile());
        }

        private FilePath ResolveDataFile()
        {
            // SingleOrDefault throws if the directory yields more than one match; no match yields
            // null, which leads to the exception below.
            FilePath filePath = FileServiceFacade.FileService.GetFiles(FilePath.CreateFilePath(FileServiceStrategy.Runtime, XmlFilePath), XmlFileName).SingleOrDefault();

            if (filePath == null)
            {
                throw new FunctionalSignatureException("The file ShsActualCalculation.xml could not be found.");
            }

            return filePath;
        }

        private ProfisafeMode GetProfisafeModeFrom(ICoverCriteria coverCriteria)
        {
            // Only the legacy (LP) and the expanded, 32 bit seed (XP) protocols of V2 are mapped. Any other mode throws NotImplementedException.
            switch (coverCriteria.PsMode)
            {
                case Safety.Interface.ProfisafeMode.PROFIsafe_LegacyMode:
                    return ProfisafeMode.LP;
                case Safety.Interface.ProfisafeMode.PROFIsafe_CRC_Seed32:
                    return ProfisafeMode.XP;
                default:
                    throw new System.NotImplementedException();
            }
        }
    }
}
