/*
 * Exposes one member's user-defined attributes. The supported definitions come from the
 * declaration's extension manager, while values and types are read from and written to the
 * declaration's UDA manager under the member's ID. Reads fall back to the supported definition's
 * default value or type when nothing is stored locally. Writes clean and validate the value, then
 * set or remove it inside a declaration transaction and update the declaration's timestamps.
 * Validation combines per-type rules with fixed rules for two named attributes, one of which
 * depends on the other's current value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Siemens.Welrator.Lang.BlockInterface.Core.Support;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.UserAttributes;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage.UserAttributes
{
  internal sealed class MemberAttributeService : IUserAttributeService
  {
    private readonly IDeclaration m_Declaration;
    private readonly IMember m_Member;
    /// <summary>
    /// Filled lazily from the extension manager on first use and then kept for the lifetime of this
    /// service.
    /// </summary>
    private IList<UDA> m_SupportedAttributes;
    private readonly IExtensionManager m_ExtensionManager;

    private IDeclaration Declaration => this.m_Declaration;

    private MemberID MemberID => this.m_Member.MemberID;

    internal MemberAttributeService(IDeclaration decl, IMember member)
    {
      if (member == null)
        throw new ArgumentNullException(nameof (member));
      this.m_Declaration = decl;
      this.m_Member = member;
      // The extension manager comes from the declaration, yet a missing one is reported against
      // the member argument.
      this.m_ExtensionManager = this.Declaration.GetExtensionManager();
      if (this.m_ExtensionManager == null)
        throw new ArgumentException("missing ExtensionManager of member", nameof (member));
    }

    /// <summary>
    /// Caches the first result, so later changes in the extension manager are not picked up by this
    /// instance.
    /// </summary>
    public IList<UDA> SupportedAttributes => this.m_SupportedAttributes ?? (this.m_SupportedAttributes = this.m_ExtensionManager.GetUDAs(this.m_Member));

    public string GetAttributeValue(string attributeName)
    {
      if (attributeName == null)
        throw new ArgumentNullException(nameof (attributeName));
      if (!this.IsAttributeSupported(attributeName))
        return (string) null;
      // A stored value wins; when none is stored, the supported definition's default value is
      // returned.
      string str = this.Declaration.UDAManager.GetAttributeValue(this.MemberID, attributeName);
      if (str == null)
        str = this.GetUDA(attributeName).DefaultValue;
      return str;
    }

    public UdaType GetAttributeType(string attributeName)
    {
      if (attributeName == null)
        throw new ArgumentNullException(nameof (attributeName));
      UdaType attributeType = UdaType.Other;
      if (this.IsAttributeSupported(attributeName))
      {
        attributeType = this.Declaration.UDAManager.GetAttributeType(this.MemberID, attributeName);
        // Other means nothing usable is stored for this member, so the type is taken from the
        // supported definition.
        if (attributeType == UdaType.Other)
          attributeType = this.GetUDA(attributeName).Type;
      }
      return attributeType;
    }

    public bool SetAttributeValue(string attributeName, string attributeValue)
    {
      if (attributeName == null)
        throw new ArgumentNullException(nameof (attributeName));
      if (attributeValue == null)
        throw new ArgumentNullException(nameof (attributeValue));
      // Cleaning happens before validation and comparison, so surrounding whitespace never reaches
      // storage.
      attributeValue = attributeValue.RemoveInvalidCharacters(true).Trim();
      UDA uda = this.GetUDA(attributeName);
      UdaType type = uda.Type;
      // Unsupported names, and values that fail the type and name checks, return false without
      // touching storage.
      if (!this.IsAttributeSupported(attributeName) || !this.IsValidValue(attributeName, type, attributeValue))
        return false;
      // The comparison is against the locally stored value, not the defaulted one; an equal value
      // skips the transaction and the timestamp update but still returns true.
      if (!attributeValue.Equals(this.GetLocalAttrValue(attributeName), StringComparison.InvariantCulture))
      {
        IDeclaration declaration = this.Declaration;
        using (((IDeclarationStorage) declaration).Transaction())
        {
          // An empty value removes the local entry, so later reads fall back to the definition's
          // default.
          if (attributeValue.IsEmpty())
          {
            declaration.UDAManager.RemoveAttribute(this.MemberID, attributeName);
          }
          else
          {
            UDA attribute = new UDA()
            {
              Name = attributeName,
              Type = type,
              DefaultValue = attributeValue,
              SystemDefined = uda.SystemDefined
            };
            // SystemDefined is copied from the supported definition rather than taken from the
            // caller.
            declaration.UDAManager.SetAttributeValue(this.MemberID, attribute);
          }
        }
        // Instance DBs only get their header timestamp updated, while other declarations update
        // both interface and header.
        Timestamps flags = declaration.IsInstanceDB ? Timestamps.Header : Timestamps.InterfaceAndHeader;
        ((IDeclarationBuilder) declaration).UpdateTimeStamps(flags);
      }
      return true;
    }

    public bool IsAttributeSupported(string attributeName)
    {
      if (attributeName == null)
        throw new ArgumentNullException(nameof (attributeName));
      foreach (UDA supportedAttribute in (IEnumerable<UDA>) this.SupportedAttributes)
      {
        if (supportedAttribute.Name == attributeName)
          return true;
      }
      return false;
    }

    /// <summary>
    /// An attribute counts as derived only when it is supported and the declaration is an instance
    /// DB.
    /// </summary>
    public bool IsAttributeDerived(string attributeName) => this.IsAttributeSupported(attributeName) && this.Declaration.IsInstanceDB;

    public bool IsAttributeReadOnly(string attributeName) => false;

    public string GetLocalAttrValue(string attributeName)
    {
      if (attributeName == null)
        throw new ArgumentNullException(nameof (attributeName));
      return this.Declaration.UDAManager.GetLocalAttrValue(this.MemberID, attributeName);
    }

    public string GetAttributeDisplayName(string userAttributeName)
    {
      if (userAttributeName == null)
        throw new ArgumentNullException(nameof (userAttributeName));
      foreach (UDA supportedAttribute in (IEnumerable<UDA>) this.SupportedAttributes)
      {
        if (supportedAttribute.Name != null && supportedAttribute.Name.Equals(userAttributeName))
          return supportedAttribute.DisplayName.ToString(Thread.CurrentThread.CurrentUICulture);
      }
      // Unknown names yield an empty string instead of null or an exception.
      return string.Empty;
    }

    internal void UpdateSupportedAttributes()
    {
      UDAPartManager udaManager = this.Declaration.UDAManager;
      if (!udaManager.HasAttributes)
        return;
      // Prunes this member's stored attributes whose names are not in the supported list; the step
      // is skipped when nothing is stored at all.
      udaManager.RemoveInvalidAttributes(this.MemberID, (IList<string>) this.SupportedAttributes.Select<UDA, string>((Func<UDA, string>) (attribute => attribute.Name)).ToList<string>());
    }

    private UDA GetUDA(string attributeName)
    {
      // Returns the default when the name is not supported.
      UDA uda = this.SupportedAttributes.FirstOrDefault<UDA>((Func<UDA, bool>) (a => a.Name == attributeName));
      return uda;
    }

    private bool IsValidValue(string udaName, UdaType udaType, string udaValue)
    {
      switch (udaType)
      {
        // String values only need to be non-null; types other than String and Bool get no type
        // check here.
        case UdaType.String:
          if (udaValue == null)
            return false;
          break;
        case UdaType.Bool:
          bool result;
          // Bool accepts anything bool.TryParse accepts, plus "0", "1" or an empty value, which
          // SetAttributeValue treats as removal; for example "yes" is rejected.
          if (!bool.TryParse(udaValue, out result) && !(udaValue == "0") && !(udaValue == "1") && !string.IsNullOrEmpty(udaValue))
            return false;
          break;
      }
      // S7_HiddenAssignment is restricted to three exact values, so unlike other attributes it
      // cannot be set to empty.
      if (udaName == "S7_HiddenAssignment" && !(udaValue == "Hide") && !(udaValue == "HideIfNoParamAssigned") && !(udaValue == "Show"))
        return false;
      if (udaName == "S7_ShowAssignmentIfParamsNotIdentical")
      {
        bool result;
        bool.TryParse(udaValue, out result);
        // Turning on S7_ShowAssignmentIfParamsNotIdentical with "true" or "1" requires
        // S7_HiddenAssignment to currently read "Hide"; with it at "Show", the value "1" is
        // rejected, while "false" or "0" always pass this check.
        if (result || udaValue == "1")
        {
          string attributeValue = this.GetAttributeValue("S7_HiddenAssignment");
          if ("Hide" != attributeValue)
            return false;
        }
      }
      return true;
    }
  }
}
