using System.Globalization;

namespace Siemens.Welrator.RSE.Interfaces
{
    /// <summary>
    /// Class holding information for a multi language comment entry.
    /// </summary>
    public class MultiLanguageComment
    {
        /// <summary>
        /// OB number of the comment. Used when the comment is of type OBx or PLCSIM_MODE.
        /// </summary>
        private int m_iOBNumber = -1;
        /// <summary>
        /// Name of the object. Used when the comment is of type SUBSYSTEM or SAFETY_SUPPORT.
        /// </summary>
        private string m_sName = null;
        /// <summary>
        /// CultureInfo object holding the culture information for the comment.
        /// </summary>
        private CultureInfo m_CultureInfo = null;
        /// <summary>
        /// Text for the comment.
        /// </summary>
        private string m_sText = null;

        /// <summary>
        /// Constructor for comments type SUBSYSTEM and SAFETY_SUPPORT.
        /// </summary>
        /// <param name="sName">string Name of the object</param>
        /// <param name="cultureInfo">CultureInfo Culture info of the comment</param>
        /// <param name="sText">string Text of the comment</param>
        public MultiLanguageComment(string sName, CultureInfo cultureInfo, string sText)
        {
            m_sName = sName;
            m_CultureInfo = cultureInfo;
            m_sText = sText;
        }

        /// <summary>
        /// Constructor for comments type OBx and PLCSIM_MODE.
        /// </summary>
        /// <param name="iOBNumber">int OB number of the comment</param>
        /// <param name="cultureInfo">CultureInfo Culture info of the comment</param>
        /// <param name="sText">string Text of the comment</param>
        public MultiLanguageComment(int iOBNumber, CultureInfo cultureInfo, string sText)
        {
            m_iOBNumber = iOBNumber;
            // Explicitly null, so a reader can tell this comment from the name-based kind.
            m_sName = null;
            m_CultureInfo = cultureInfo;
            m_sText = sText;
        }

        /// <summary>
        /// OB number of the comment. Only available if the comment is of type OBx or PLCSIM_MODE.
        /// </summary>
        public int OBNumber { get { return this.m_iOBNumber; } }
        /// <summary>
        /// Name of the object. Only available if the comment is of type SUBSYSTEM or SAFETY_SUPPORT.
        /// </summary>
        public string Name { get { return this.m_sName; } }
        /// <summary>
        /// CultureInfo
        /// </summary>
        public CultureInfo CultureInfo { get { return this.m_CultureInfo; } }
        /// <summary>
        /// Text of the comment.
        /// </summary>
        public string Text { get { return this.m_sText; } }
    }
}
