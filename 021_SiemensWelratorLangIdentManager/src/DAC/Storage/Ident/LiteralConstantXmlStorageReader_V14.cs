/*
 * Builds LiteralConstant idents from storage for V14 and V15 by chaining the base readers: common
 * ident data, then operand data, then constant data, each step taking the previous result. The
 * ParseConstants flag from the requirements is passed to the constant step unchanged. V15 also
 * passes the ImTypeStringSerializer to the operand step. Neither class reads an element of its
 * own, so all parsing, validation and exceptions come from the base readers.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    using DOL.IdentBl;
    using DOLExternal.Ident;
    using DACPrivate.DataAbstraction;
    using Interfaces;

    /// <summary>
    /// Defines the reader for ident data.
    /// </summary>
    internal class LiteralConstantXmlStorageReader_V14 : ConstantXmlStorageReader_V14
    {
        public static readonly LiteralConstantXmlStorageReader_V14 Instance = new LiteralConstantXmlStorageReader_V14();

        protected LiteralConstantXmlStorageReader_V14()
        {
        }

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            TempIdentData tempIdentData = LoadTempIdentData(requirements.XmlReader);
            TempOperandData tempOperandData = LoadTempOperandData(requirements.XmlReader, tempIdentData);
            // The steps must run in this order because each one consumes the next part of the
            // forward-only reader and builds on the previous result.
            TempConstantData tempConstantData = LoadTempConstantData(requirements.XmlReader,
                                                                     tempOperandData, requirements.ParseConstants);
            return new LiteralConstant(tempConstantData);
        }
    }

    /// <summary>
    /// Defines the reader for ident data.
    /// </summary>
    internal class LiteralConstantXmlStorageReader_V15 : ConstantXmlStorageReader_V15
    {
        public static readonly LiteralConstantXmlStorageReader_V15 Instance = new LiteralConstantXmlStorageReader_V15();

        protected LiteralConstantXmlStorageReader_V15()
        {
        }

        public override IIdent LoadData(IRequiredDataAndServicesForLoad requirements)
        {
            TempIdentData tempIdentData =
                                       LoadTempIdentData(requirements.XmlReader);
            // The V15 operand step also receives the type string serializer, the only difference
            // from V14.
            TempOperandData tempOperandData = LoadTempOperandData(requirements.XmlReader,
                                                                          tempIdentData, requirements.ImTypeStringSerializer);
            TempConstantData tempConstantData = LoadTempConstantData(requirements.XmlReader,
                                                                     tempOperandData, requirements.ParseConstants);
            return new LiteralConstant(tempConstantData);
        }
    }
}
