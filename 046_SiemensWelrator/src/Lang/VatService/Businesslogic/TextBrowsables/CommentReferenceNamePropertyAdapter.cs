/*
 * Exposes a read-only "ReferenceName" property of a comment browsable through IPropertyAdapter.
 * Its value is a multi-language string built from a resource key, with the line number of the
 * browsable's var line within its var table as the format argument. The value is recomputed on
 * every read. Setting the value through the property or through SetValueWithoutCommand throws
 * NotSupportedException. GetService hands out this adapter only when IPropertyAdapter is
 * requested.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.DataBinding.TypeConverters;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.TextBrowsables
{
    internal class CommentReferenceNamePropertyAdapter : IPropertyAdapter, IServiceProvider
    {
        #region Fields

        public const string PropertyAdapterName = "ReferenceName";

        private ICommentBrowsable CommentBrowsable { get; }

        #endregion

        #region Constructor

        public CommentReferenceNamePropertyAdapter(ICommentBrowsable commentBrowsable)
        {
            if (commentBrowsable == null)
            {
                throw new ArgumentNullException(nameof(commentBrowsable));
            }

            this.CommentBrowsable = commentBrowsable;
        }

        #endregion

        #region IPropertyAdapter Implementation

        public string PropertyName => PropertyAdapterName;

        public object PropertyOwner => this.CommentBrowsable;

        /// <summary>
        /// Any service type other than IPropertyAdapter yields null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyAdapter))
            {
                return this;
            }

            return null;
        }

        // Since this property is read_only for now, PropertyValue returns the same value as "GetReferenceNameInformation"(the referencename) and "SetValueWithoutCommand" throws an exception
        public object PropertyValue
        {
            get => this.GetReferenceNameInformation();
            set => throw new NotSupportedException("Setting the property value is not allowed.");
        }

        public void SetValueWithoutCommand(object value)
        {
            throw new NotSupportedException("Setting the property value is not allowed.");
        }

        /// <summary>
        /// A new converter instance is created on each access.
        /// </summary>
        public TypeConverter TypeConverter => new MultiLanguageStringTypeConverter();

        public object TypeEditor => null;

        public bool ReadOnly => true;

        public bool Browsable => true;

        public bool Enable => true;

        public Type PropertyType => typeof(MultiLanguageString);

        // since this  Value read only => no need to raise event
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // Handlers are accepted and dropped, so subscribers are never called.
            add { }
            remove { }
        }

        #endregion

        #region Expander Helper Methods

        private MultiLanguageString GetReferenceNameInformation()
        {
            // The line number is looked up on each read, so the text follows the line's current
            // position in the table.
            object[] args = { this.CommentBrowsable.VarTableStorage.GetLineNumber(this.CommentBrowsable.VarLineStorage) };
            // The text comes from the resource key "CommentLocationForProjectTexts" in the named
            // assembly and resource set, with the line number filled in as its argument.
            var referenceName = new MultiLanguageString("CommentLocationForProjectTexts", "Siemens.Simatic.Lang.VatService.dll", 
                "Siemens.Simatic.PlcLanguages.VatService.Resource.VatService", args);
            
            return referenceName;
        }

        #endregion
    }
}
