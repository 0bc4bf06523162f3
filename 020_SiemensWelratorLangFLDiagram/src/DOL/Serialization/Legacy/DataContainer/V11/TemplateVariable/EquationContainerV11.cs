/*
 * Holds a part's equation text together with a flag that PartDataV11.CopyTo passes on as its
 * validity.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.DataContainer.V11.TemplateVariable
{
    class EquationContainerV11
    {                
        #region Properties
        public bool Valid
        {
            get;
            set;
        }
        public string Equation
        {
            get;
            set;
        }
        #endregion
    }
}
