using System;
using JetBrains.Annotations;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.BL;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Extensions;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
  /// <summary>
  /// The class is used for creating plc tag objects for a plc content info tree.
  /// </summary>
  internal class PlcTagFactory
  {
    /// <summary>
    /// The static constructor builds the single shared instance once per AppDomain, before first
    /// use of Instance.
    /// </summary>
    static PlcTagFactory()
    {
      Instance = new PlcTagFactory();
    }

    /// <summary>
    /// Private, to disable creation of class instances from outside.
    /// </summary>
    private PlcTagFactory()
    {
    }

    /// <summary>
    /// Gets the singleton instance of the plc tag factory.
    /// </summary>
    public static PlcTagFactory Instance { get; }

    /// <summary>
    /// Creates a new plc tag instance.
    /// </summary>
    /// <param name="tagTable">Tag table replacement; required</param>
    /// <param name="tag">The tag for which an instance is to be created.</param>
    /// <returns>Created plc tag instance.</returns>
    public VelvoTroTag Create([NotNull] VelvoTroTagTable tagTable, [NotNull] IBLTag tag)
    {
      // Checked before the object initializer so a null tag is reported even when tagTable is also
      // null.
      if (tag == null)
      {
        throw new ArgumentNullException(nameof(tag));
      }

      var plcTag = new PlcTag
      {
        TagTable = tagTable ?? throw new ArgumentNullException(nameof(tagTable)),
        Name = tag.Name
      };

      var coreObject = tag.GetCoreObject();

      var address = coreObject.GetAttributeSet<ITagAddress>();

      plcTag.Lid = address.LocalIdentifier;

      // Only tags of this data type take their area from Part4 of the address; every other tag
      // lands in area 100.
      if (coreObject.IsTypeOf(typeof(EAMTZTagData)))
      {
        // Let GlobalDataAreaIndicator point to external flash data area
        plcTag.Area = (Siemens.Automation.DomainServices.WelratorAddressRange)address.Part4;
      }
      else
      {
        // Fixed area 100 for all tags not of that type, so they are grouped together in the
        // table's area dictionary.
        plcTag.Area = (Siemens.Automation.DomainServices.WelratorAddressRange)100; // Currently it is guaranteed, that the value really falls within the intended value range.
      }

      // Adjusts the last modification in dependency to the implemented plc tags.
      tagTable.UpdateLastModified((int)plcTag.Area, tag.LoadRelevantModifiedTime);

      // For structured tags the type name is kept only if the data type is a user type; otherwise
      // it stays null.
      if (tag.IsStructured)
      {
        var userTypeCoreObject = ((IBusinessLogicObject)tag.DataType).CoreObject;
        plcTag.UserDefinedTypeName = userTypeCoreObject.IsTypeOf(UserTypeData.FullName) ? userTypeCoreObject.GetName() : null;
      }

      return plcTag;
    }
  }
}
