/*
 * Holds a column header's caption object and its hierarchy level. Assigning CaptionItem raises
 * OnCaptionItemChange with fresh, empty event args when a handler is attached. The constructor's
 * assignment goes through the same setter, but no handler can be attached yet, so it raises
 * nothing. HierarchyLevel changes raise no event.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	public class ColumnHeaderObject
    {
        #region Protected Members

        protected object captionItem;
		protected int hierarchyLevel;

		#endregion

		#region Constructors, Destructor

		public ColumnHeaderObject(object captionItem,int level)
		{
			CaptionItem		=	captionItem	;
			HierarchyLevel	=	level		;

		}
		#endregion

		#region Events
		
		public event AttributeChangeCallback OnCaptionItemChange;

		#endregion

 	    #region Public Methods
		
		public object CaptionItem
		{
			get
			{
				return captionItem;
			}
			set
			{
				captionItem = value;
				if(OnCaptionItemChange!=null)
					OnCaptionItemChange(new AttributeChangeEventArgs());
			}
		}
		public int HierarchyLevel
		{
			get
			{
				return hierarchyLevel;
			}
			set
			{
				hierarchyLevel = value;
			}
		}

		#endregion
 	}
}
