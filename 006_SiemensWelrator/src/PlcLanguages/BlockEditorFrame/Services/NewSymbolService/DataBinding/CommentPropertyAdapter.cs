/*
 * Binds the comment field of a NewSymbolObject for editing. The comment is always editable, and
 * the setter stores the value as given, without trimming, and refreshes only the Comment property.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
    internal sealed class CommentPropertyAdapter : PropertyAdapterBase<string>
    {
        public const string NAME = "Comment";

        public CommentPropertyAdapter(NewSymbolObject newSymbolObject)
            : base(newSymbolObject, new StringTypeConverter(newSymbolObject))
        {
        }

        protected override string Name { get { return NAME; } }

        protected override bool ReadOnly
        {
            get
            {
                return false;
            }
        }

        protected override string Value
        {
            get { return NewSymbolObject.Comment; }
            set
            {
                // A null value leaves the stored comment unchanged, while an empty string is
                // stored and clears it.
                if (value == null)
                {
                    // do nothing!
                    return;
                }

                NewSymbolObject.Comment = value;
                NewSymbolObject.UpdateProperties(NAME);
            }
        }
    }
}
