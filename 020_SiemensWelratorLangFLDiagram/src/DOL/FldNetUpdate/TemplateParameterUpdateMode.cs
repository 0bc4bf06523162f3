/*
 * Holds three independent flags, Check, UpdateTemplateValue and UpdateNet, which default to false
 * until set and carry no behaviour of their own.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate
{
    internal class TemplateParameterUpdateMode
    {
        #region private fields

        private bool m_Check;
        private bool m_UpdateTemplateValue;
        private bool m_UpdateNet;

        #endregion

        #region public properties
        public bool Check
        {
            get { return m_Check; }
            set { m_Check = value; }
        }

        public bool UpdateTemplateValue
        {
            get { return m_UpdateTemplateValue; }
            set { m_UpdateTemplateValue = value; }
        }

        public bool UpdateNet
        {
            get { return m_UpdateNet; }
            set { m_UpdateNet = value; }
        }
        #endregion
    }
}
