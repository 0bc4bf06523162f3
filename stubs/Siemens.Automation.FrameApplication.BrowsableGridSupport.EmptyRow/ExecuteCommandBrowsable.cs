// Stand-in for the host framework: an empty row of a browsable grid that shows a text in one column and runs a command
// (with its arguments) when it is used, e.g. "<Add new>".
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.FrameApplication.BrowsableGridSupport.EmptyRow
{
    public class ExecuteCommandBrowsable : IBrowsable
    {
        public ExecuteCommandBrowsable(IBrowsable rowBrowsable, string propertyName, string text, string commandId, NameObjectCollection commandArguments)
        {
            RowBrowsable = rowBrowsable;
            PropertyName = propertyName;
            Text = text;
            CommandId = commandId;
            CommandArguments = commandArguments;
        }

        /// <summary>The row the empty row stands for.</summary>
        public IBrowsable RowBrowsable { get; }

        /// <summary>The column the text shows in.</summary>
        public string PropertyName { get; }

        public string Text { get; }

        public string CommandId { get; }

        public NameObjectCollection CommandArguments { get; }

        public bool IsDeleted => false;

        public bool IsLink => false;

        public bool SupportsMultiRelationQuery => false;

        public IBrowsableTypeInfo GetBrowsableType() => RowBrowsable?.GetBrowsableType();

        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            return new BrowsableCollection();
        }
    }
}
