/*
 * Base for a part's template entries, holding the template name that both kinds share.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.TemplateVariable
{
    class BaseTemplateV11
    {                        
        #region Properties
        public string Name
        {
            get;
            set;
        }
        #endregion
    }
}
