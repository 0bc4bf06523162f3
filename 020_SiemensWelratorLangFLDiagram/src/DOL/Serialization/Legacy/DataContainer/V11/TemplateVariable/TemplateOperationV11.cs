/*
 * Holds a named template operation together with the pin name that is passed along with it.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.TemplateVariable
{
    class TemplateOperationV11 : BaseTemplateV11
    {                
        #region Properties
        public string PinName
        {
            get;
            set;
        }
        #endregion
    }
}
