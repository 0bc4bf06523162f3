/*
 * Holds a named template whose value is either an integer or a string. PartDataV11.CopyTo uses
 * IntValue when it is set and otherwise uses StringValue.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.TemplateVariable
{
    class TemplateCardOrTypeV11 : BaseTemplateV11
    {
        private string m_StringValue;
        private int? m_IntValue;

        #region Properties
        public string StringValue
        {
            get { return m_StringValue; }
            set { m_StringValue = value; }
        }
        public int? IntValue
        {
            get { return m_IntValue; }
            set { m_IntValue = value; }
        }
        #endregion
    }
}
