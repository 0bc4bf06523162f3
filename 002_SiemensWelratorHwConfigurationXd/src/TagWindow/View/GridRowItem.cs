/*
 * Presents one tag as a grid row by reading and writing named entries of a property container,
 * which must be assigned before any tag property is used. Each string getter returns an empty
 * string when its entry or the entry's value is null, and the icon getter falls back to a default
 * icon. Each setter writes only when the entry already exists. GetPropertyAdapter maps the row
 * names TagName, TagType and Address to container keys and passes every other name through
 * unchanged. Dispose clears the container reference.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Browsing.IoChannels;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Interfaces;
using System.Drawing;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
   internal class GridRowItem : BaseGridDataItem, ITagRowItem
   {
      #region Constructor
      public GridRowItem()
      {
         // Can be removed, if the background theme should not apply
         RowIdent = this;
      }

      #endregion

      #region BaseGridDataItem

      /// <summary>
      /// Dispose() because this is an IDisposable, which might make sense when this row item is being deleted
      /// </summary>
      /// <param name="disposing"></param>
      protected override void Dispose(bool disposing)
      {
         try
         {
            if (disposing)
            {
               // Only the reference is dropped. After this, reading or writing a tag property
               // dereferences a null container, while GetPropertyAdapter returns null.
               PropertyContainer = null;
            }
         }
         finally
         {
            // This runs in finally so the base cleanup still happens if clearing the container
            // throws.
            base.Dispose(disposing);
         }
      }
      #endregion

      #region Properties

      /// <summary>
      /// Data integration for column Name.
      /// </summary>
      public IPropertyContainer PropertyContainer { get; set; }

      #endregion

      #region ITagRowItem
      /// <summary>
      /// Icon of tag
      /// </summary>
      public Icon TagIcon
      {
         get
         {
            // The icon entry is looked up twice. The default resource icon is used both when the
            // key is absent and when the entry holds no value.
            if (PropertyContainer[IoChannelConstants.IoChannelFinalIcon] == null ||
                PropertyContainer[IoChannelConstants.IoChannelFinalIcon].PropertyValue == null)
            {
               return TagWindowResources.IO_Tag;
            }

            // The cast requires the stored value to be an Icon. Any other type throws
            // InvalidCastException here rather than falling back to the default.
            return
                (Icon) PropertyContainer[IoChannelConstants.IoChannelFinalIcon].PropertyValue;
         }
         set
         {
            // If the entry does not exist, the assignment is silently dropped, and the next read
            // returns the default icon.
            if (PropertyContainer[IoChannelConstants.IoChannelFinalIcon] != null)
            {
               PropertyContainer[IoChannelConstants.IoChannelFinalIcon].PropertyValue = value;
            }
         }
      }

      /// <summary>
      /// Text of the Tag
      /// </summary>
      public string TagName
      {
         get
         {
            // A container without a name entry yields "" instead of null, so the name cell shows
            // blank rather than failing on a null string.
            if (PropertyContainer[IoChannelConstants.IoChannelName] == null ||
                PropertyContainer[IoChannelConstants.IoChannelName].PropertyValue == null)
            {
               return String.Empty;
            }

            // ToString is applied to whatever object is stored, so a non-string value appears in
            // its text form.
            return PropertyContainer[IoChannelConstants.IoChannelName].PropertyValue.ToString();
         }
         set
         {
            // As with the icon, writing to a missing entry has no effect, so a set followed by a
            // get can return "".
            if (PropertyContainer[IoChannelConstants.IoChannelName] != null)
            {
               PropertyContainer[IoChannelConstants.IoChannelName].PropertyValue = value;
            }
         }
      }

      /// <summary>
      /// Tag type of the Tag
      /// </summary>
      public string TagType
      {
         get
         {
            if (PropertyContainer[IoChannelConstants.IoChannelType] == null ||
                PropertyContainer[IoChannelConstants.IoChannelType].PropertyValue == null)
            {
               return String.Empty;
            }

            return PropertyContainer[IoChannelConstants.IoChannelType].PropertyValue.ToString();
         }
         set
         {
            if (PropertyContainer[IoChannelConstants.IoChannelType] != null)
            {
               PropertyContainer[IoChannelConstants.IoChannelType].PropertyValue = value;
            }
         }
      }

      /// <summary>
      /// Address of the tag
      /// </summary>
      public string Address
      {
         get
         {
            if (PropertyContainer[IoChannelConstants.IoChannelAddress] == null ||
                PropertyContainer[IoChannelConstants.IoChannelAddress].PropertyValue == null)
            {
               return String.Empty;
            }

            return PropertyContainer[IoChannelConstants.IoChannelAddress].PropertyValue.ToString();
         }
         set
         {
            if (PropertyContainer[IoChannelConstants.IoChannelAddress] != null)
            {
               PropertyContainer[IoChannelConstants.IoChannelAddress].PropertyValue = value;
            }
         }
      }

      /// <summary>
      /// Tag Table of the Tag
      /// </summary>
      public string TagTable
      {
         get
         {
            // TagTable and Comment are looked up by literal keys rather than IoChannelConstants,
            // so the stored entry's key must match these strings exactly.
            if (PropertyContainer["TagTable"] == null ||
                PropertyContainer["TagTable"].PropertyValue == null)
            {
               return String.Empty;
            }

            return PropertyContainer["TagTable"].PropertyValue.ToString();
         }
         set
         {
            if (PropertyContainer["TagTable"] != null)
            {
               PropertyContainer["TagTable"].PropertyValue = value;
            }
         }
      }

      /// <summary>
      /// Comment of the Tag
      /// </summary>
      public string Comment
      {
         get
         {
            if (PropertyContainer["Comment"] == null ||
                PropertyContainer["Comment"].PropertyValue == null)
            {
               return String.Empty;
            }

            return PropertyContainer["Comment"].PropertyValue.ToString();
         }
         set
         {
            if (PropertyContainer["Comment"] != null)
            {
               PropertyContainer["Comment"].PropertyValue = value;
            }
         }
      }

      /// <summary>
      /// IoChannel base object of the Tag
      /// </summary>
      public IIoChannel IoChannel { get; set; }

      /// <summary>
      /// Tag Address Details of the tag
      /// </summary>
      public AddressDetails? ChannelAddressDetails { get; set; }

      /// <summary>
      /// IOType property of the Tag
      /// </summary>
      public IoType IoType { get; set; }

      /// <summary>
      /// Signal Type property of the Tag
      /// </summary>
      public SignalType SignalType { get; set; }
      #endregion ITagRowItem

      /// <summary>
      /// Method to get particular property adapter from table
      /// </summary>
      /// <param name="propertyAdapterName"></param>
      /// <returns></returns>
      public IPropertyAdapter GetPropertyAdapter(string propertyAdapterName)
      {
         // An empty name also raises ArgumentNullException, not only null.
         if (String.IsNullOrEmpty(propertyAdapterName))
         {
            throw new ArgumentNullException("propertyAdapterName");
         }

         // The row item may not have a PropertyContainer yet
         if (PropertyContainer == null)
         {
            return null;
         }

         String adapterName = String.Empty;
         // For example, "Address" resolves to the IoChannelConstants.IoChannelAddress entry, while
         // "Comment" goes to the default branch and is looked up as "Comment" itself.
         switch (propertyAdapterName)
         {
            case "TagName":
               adapterName = IoChannelConstants.IoChannelName;
               break;
            case "TagType":
               adapterName = IoChannelConstants.IoChannelType;
               break;
            case "Address":
               adapterName = IoChannelConstants.IoChannelAddress;
               break;
            default:
               // Names outside the three mapped ones are used directly as keys. The result may be
               // null when the container has no such entry, which callers must handle, as with the
               // mapped lookup below.
               return PropertyContainer[propertyAdapterName];
         }
         return PropertyContainer[adapterName];
      }
   }
}
