/*
 * Loads V15 label idents: LoadData reads the common ident data, then the LD element, and builds a
 * Label from both.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using DOLExternal.Ident;
    using DACPrivate.DataAbstraction;
    using DOL.IdentBl;
    using DOL.Workflow.Interfaces;
    using Interfaces;
    using System.Xml;

    /// <summary>
    /// Defines the reader for ident data.
    /// </summary>
    internal class LabelXmlStorageReader_V15 : IdentXmlStorageReader_V15
    {
        public static readonly LabelXmlStorageReader_V15 Instance = new LabelXmlStorageReader_V15();

        protected LabelXmlStorageReader_V15()
        {
        }

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            TempIdentData tempIdentData = LoadTempIdentData(requirements.XmlReader);
            TempLabelData tempLabelData = LoadTempLabelData(requirements.XmlReader, tempIdentData);

            // Label is qualified with DOLInternal.Ident to select that namespace's type.
            return new DOLInternal.Ident.Label(tempLabelData);
        }

        private TempLabelData LoadTempLabelData(XmlReader reader, TempIdentData tempIdentData)
        {
            // The reader must be on LD after the common ident step. LID must parse as a signed
            // 32-bit integer, so a missing, empty or out-of-range value throws
            // IdentStorageManagerException, while a negative value such as -3 is accepted.
            if (reader.Name != "LD")
                throw new IdentStorageManagerException("Label: reader not on Label element");
            int labelId;
            if (!int.TryParse(reader["LID"], out labelId))
                throw new IdentStorageManagerException("Label: Label ID not valid.");

            TempLabelData tempLabelData = new TempLabelData(labelId, tempIdentData);
            return tempLabelData;
        }
    }
}
