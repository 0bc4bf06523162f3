namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
    /// Class wrapper for InPlaceEditor of the class 'MultiplexList'.
    /// </summary>
    public class MultiplexListEditor : UIInPlaceControlBase
	{
        /// <summary>
        /// Construction of MultiplexListEditor object
        /// </summary>
        public MultiplexListEditor()
            : base()
        {

          
        }

        /// <summary>
        /// If InPlaceControls are recreated, this method is used for internal recreation of the current value.
        /// </summary>
        /// <returns>UtahControl</returns>
        public override System.Windows.Forms.Control Copy()
        {
            // The copy gets only the context; the current value is not carried over.
            MultiplexList utahControl = new MultiplexList();
            utahControl.Context = UtahContext;
            return utahControl as System.Windows.Forms.Control;
        }

        protected override Base.IHmiUITypeEditorControl CreateEditorControl()
        {
            // Unlike Copy, the editor control is created here without a context.
            return new MultiplexList();
        }
	}
}
