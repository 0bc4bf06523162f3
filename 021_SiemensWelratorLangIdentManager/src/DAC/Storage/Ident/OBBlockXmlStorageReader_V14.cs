/*
 * Rebuilds an OB block ident from XML storage in two format variants. Each LoadData reads four
 * stacked layers in stored order: ident, operand, type operand and code block operand. Each
 * temporary result is passed into the next loader, and the OBBlock is constructed from the
 * outermost. The V14 and V15 classes differ only in the operand step: V15 hands over the
 * ImTypeStringSerializer, because its operand element keeps the type in a TD child rather than a T
 * attribute. Constructors are private, so Instance is the only object of each class.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// Reader for the V14 layout, where the operand element names its type in a T attribute.
    /// </summary>
    internal class OBBlockXmlStorageReader_V14 : CodeBlockOperandXmlStorageReader_V14
    {
        #region Construction

        /// <summary>
        ///     Constructor
        /// </summary>
        private OBBlockXmlStorageReader_V14()
        {
        }

        #endregion Construction

        #region IIdentXmlStorageReader

        /// <copydoc cref="IIdentXmlStorageReader.LoadData(IRequiredDataAndServicesForLoad)" />
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            TempIdentData tempIdentData = LoadTempIdentData(requirements.XmlReader);
            // The V14 operand loader takes no serializer and rebuilds the type from the stored
            // software type name.
            TempOperandData tempOperandData = LoadTempOperandData(requirements.XmlReader, tempIdentData);

            // All loaders share one XmlReader, so each call has to come after the previous one has
            // moved the reader past its element.
            TempTypeOperandData tempTypeOperandData = LoadTypeOperandData(requirements.XmlReader, tempOperandData, requirements.FixedIndexLinkCollectionService);

            TempCodeBlockOperandData tempCodeBlockOperandData = LoadCodeBlockOperandData(requirements.XmlReader, tempTypeOperandData);

            // Only the code block data is passed, because it already wraps the type operand,
            // operand and ident data.
            return new DOL.IdentBl.OBBlock(tempCodeBlockOperandData);
        }

        #endregion IIdentXmlStorageReader

        #region ISingleton Member

        /// <summary>
        ///     Static instance get accessor.
        /// </summary>
        public static readonly OBBlockXmlStorageReader_V14 Instance = new OBBlockXmlStorageReader_V14();

        #endregion ISingleton Member
    }

    /// <summary>
    /// Reader for the V15 layout; its steps match V14 except that the operand type is read through
    /// the serializer.
    /// </summary>
    internal class OBBlockXmlStorageReader_V15 : CodeBlockOperandXmlStorageReader_V15
    {
        #region Construction

        /// <summary>
        ///     Constructor
        /// </summary>
        private OBBlockXmlStorageReader_V15()
        {
        }

        #endregion Construction

        #region IIdentXmlStorageReader

        /// <copydoc cref="IIdentXmlStorageReader.LoadData(IRequiredDataAndServicesForLoad)" />
        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            var tempIdentData = LoadTempIdentData(requirements.XmlReader);
            // The serializer turns the TD child's TDF and T attributes back into an IImType.
            var tempOperandData = LoadTempOperandData(requirements.XmlReader, tempIdentData, requirements.ImTypeStringSerializer);

            var tempTypeOperandData = LoadTypeOperandData(requirements.XmlReader,
                                                          tempOperandData,
                                                          requirements.FixedIndexLinkCollectionService);

            var tempCodeBlockOperandData = LoadCodeBlockOperandData(requirements.XmlReader,
                                                                    tempTypeOperandData);

            // Both variants end in the same OBBlock constructor, so only the stored layout differs
            // between them.
            return new DOL.IdentBl.OBBlock(tempCodeBlockOperandData);
        }

        #endregion IIdentXmlStorageReader

        #region ISingleton Member

        /// <summary>
        ///     Static instance get accessor.
        /// </summary>
        public static readonly OBBlockXmlStorageReader_V15 Instance = new OBBlockXmlStorageReader_V15();

        #endregion ISingleton Member
    }
}
