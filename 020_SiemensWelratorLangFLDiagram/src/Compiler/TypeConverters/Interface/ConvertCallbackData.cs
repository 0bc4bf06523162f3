using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface
{
    /// <summary>
    /// Represents convert callback data.
    /// </summary>
    public struct ConvertCallbackData
    {
        /// <summary>
        /// Immutable result handed to the after-convert callback; which fields are null tells the
        /// three cases apart.
        /// </summary>
        private readonly IConvertInfo m_ConvertInfo;
        private readonly IIdent m_ConvertSource;
        private readonly IIdent m_ConvertDestination;
        private readonly IPlusStatement m_ConvertStatement;

        private ConvertCallbackData(IConvertInfo convertInfo, IIdent convertSource, IIdent convertDestination, IPlusStatement convertStatement)
        {
            m_ConvertInfo = convertInfo;
            m_ConvertSource = convertSource;
            m_ConvertDestination = convertDestination;
            m_ConvertStatement = convertStatement;
        }

        /// <summary>
        /// The convert statement was generated.
        /// </summary>
        /// <param name="convertInfo"></param>
        /// <param name="convertSource"></param>
        /// <param name="convertDestination"></param>
        /// <param name="convertStatement"></param>
        /// <returns></returns>
        public static ConvertCallbackData ForConvert(IConvertInfo convertInfo, IIdent convertSource, IIdent convertDestination, IPlusStatement convertStatement)
        {
            // All four values are set, so ConvertStatement identifies the statement that performed
            // the convert.
            return new ConvertCallbackData(convertInfo, convertSource, convertDestination, convertStatement);
        }

        /// <summary>
        /// Is an implicit convertable
        /// </summary>
        /// <param name="convertInfo"></param>
        /// <param name="convertSource"></param>
        /// <param name="convertDestination"></param>
        /// <returns></returns>
        public static ConvertCallbackData ForImplicitConvertable(IConvertInfo convertInfo, IIdent convertSource, IIdent convertDestination)
        {
            // Convertible without a statement: info is present but ConvertStatement is null.
            return new ConvertCallbackData(convertInfo, convertSource, convertDestination, null);
        }

        /// <summary>
        /// The convert statement was not generated.
        /// </summary>
        /// <param name="convertSource"></param>
        /// <param name="convertDestination"></param>
        /// <returns></returns>
        public static ConvertCallbackData ForNoConvert(IIdent convertSource, IIdent convertDestination)
        {
            // No convert: both ConvertInfo and ConvertStatement are null; callers in this code
            // pass the source as destination too.
            return new ConvertCallbackData(null, convertSource, convertDestination, null);
        }

        /// <summary>
        /// The convert info.
        /// </summary>
        public IConvertInfo ConvertInfo
        {
            get
            {
                return m_ConvertInfo;
            }
        }

        /// <summary>
        /// The convert source.
        /// </summary>
        public IIdent ConvertSource
        {
            get
            {
                return m_ConvertSource;
            }
        }

        /// <summary>
        /// The convert destination.
        /// </summary>
        public IIdent ConvertDestination
        {
            get
            {
                return m_ConvertDestination;
            }
        }

        /// <summary>
        /// If (m_convertInfo != null) then this is the convert statement.
        /// </summary>
        public IPlusStatement ConvertStatement
        {
            get
            {
                return m_ConvertStatement;
            }
        }
    }
}
