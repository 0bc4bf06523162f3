/*
 * Supplies cross-reference display data for one member of a block interface. The constructor
 * resolves the primary object, swapping a library version object for its visible part. It then
 * turns the hierarchy object's location into an id path and index information and looks up the
 * member from them. Every getter reads these cached fields. Name, address, object type and comment
 * fall back to a resource text or an empty value when that lookup yields null, while browsables
 * are resolved on demand, first through variable index access and then up the member's parent
 * chain.
 */
using System;
using System.ComponentModel;
using System.Linq;

using Siemens.Automation.CommonServices.GenericBrowser.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.CrossReference.CrossReferenceComputationEnvironment.Interfaces;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.Lang.CrossReference.Utilities.DisplayInformation;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using SiBlockInterface = Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using SiMultilanguageText = Siemens.Automation.Basics.MultilingualText;
using SiResource = Siemens.Automation.Basics.MultiLanguageString;
using SiXRefObjectState = Siemens.Automation.XRef.Data.XRefObjectState;
using SiBrowsable = Siemens.Automation.Basics.Browsing.IBrowsable;
using SiImageResource = Siemens.Automation.Basics.ImageResource;
using SiGenericBrowser = Siemens.Automation.CommonServices.GenericBrowser;
using SiCoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using SiILocationNavigator = Siemens.Automation.CommonServices.ILocationNavigator;
using SiXRefHierarchyObject = Siemens.Automation.XRef.Data.IXRefHierarchyObject;
using SiMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using SiSimaticBlockSourceDataType = Siemens.Welrator.Lang.Model.Blocks.IGeneralBlockSourceData;
using SiBlockCompilerExtractionInterface = Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IParseConstants;
using SiTypeNames = Siemens.Welrator.Lang.CrossReference.Resources.DisplayInformationResources;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    internal class InterfaceMemberDisplayInformation : BaseDisplayInformation
    {
        /// <summary>
        /// Cached device name. Null means not yet looked up; the constructor presets it to empty
        /// for library version objects, so GetDeviceName returns empty for them without a Target
        /// lookup.
        /// </summary>
        private string m_DeviceName;
        /// <summary>
        /// Interface member resolved from the id path and index information. It may be null, which
        /// the getters treat as an unresolved member.
        /// </summary>
        protected SiMember m_InterfaceMemberFixedIndex;
        protected SiCoreObject m_PrimaryObject;
        protected string m_FullName;
        /// <summary>
        /// Index information built from the location. It feeds member, name and browsable
        /// resolution and tells GetObjectType whether the last access is a dereference.
        /// </summary>
        protected Siemens.Welrator.PlcLanguages.CrossReference.XRefIndexInformation m_IndexInformation;
        /// <summary>
        /// Id path filled by ProcessLocation in the constructor and wrapped in a new ArrayOfUInt
        /// each time it is passed on.
        /// </summary>
        protected uint[] m_IdPath;
        protected SiImageResource m_Icon;

        private SiImageResource Icon
        {
            get
            {
                // Created on first use and reused afterwards. It is the fallback icon when no
                // browsable can be found.
                return m_Icon ?? (m_Icon =
                    new SiImageResource(
                        typeof(Siemens.Welrator.Lang.CrossReference.Resources.Resources),
                        "ico_iecpl_elementInterface"));
            }
        }

        /// <summary>
        /// Block source data of the primary object; GetAddress takes the data block number from it.
        /// </summary>
        private readonly SiSimaticBlockSourceDataType m_BlockSourceDataAttributes;

        /// <summary>
        /// Supplies the mnemonic constants that GetAddress passes when formatting an absolute
        /// address.
        /// </summary>
        private readonly SiBlockCompilerExtractionInterface m_ExtractionInterface;

        public InterfaceMemberDisplayInformation(Automation.Basics.IWorkingContext workingContext, SiXRefHierarchyObject hierarchyObject)
            : base(workingContext, hierarchyObject)
        {
            m_PrimaryObject = hierarchyObject.GetPrimaryObject();

            // For a library version object the visible part becomes the primary object before any
            // lookup below, so the member is resolved against that part.
            if (Siemens.Welrator.PlcLanguages.BlockLogic.IecplLibraryTypeHelper.EnabledVersionCoreObjectType(m_PrimaryObject))
            {
                m_PrimaryObject = Siemens.Welrator.PlcLanguages.BlockLogic.IecplLibraryTypeHelper.GetVisiblePartFromCoreObjectInLibrary(m_PrimaryObject);
                m_DeviceName = String.Empty;
            }
            // ProcessLocation must run first: it fills m_IdPath, which the member lookup on the
            // next line needs together with the index information.
            m_IndexInformation = new Siemens.Welrator.PlcLanguages.CrossReference.XRefIndexInformation(ProcessLocation(hierarchyObject, out m_IdPath));
            m_InterfaceMemberFixedIndex = BrowsableHelper.GetInterfaceMember(m_PrimaryObject, new ArrayOfUInt(m_IdPath), m_IndexInformation);

            m_BlockSourceDataAttributes =
                (SiSimaticBlockSourceDataType)m_PrimaryObject.GetAttributeSet(typeof(SiSimaticBlockSourceDataType));

            m_ExtractionInterface = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions.WorkingContextExtensionFacade.Instance
                .GetCommonService<Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.IBlockCompilerExtractionInterface>(WorkingContext);
        }

        public override SiBrowsable GetBrowsable()
        {
            // A deleted or deleting object yields no browsable, which makes GetIcon fall back to
            // the default icon.
            if (this.m_PrimaryObject.IsDeleted || this.m_PrimaryObject.IsDeleting)
            {
                return null;
            }
            // A browsable for variable index access takes precedence; the fixed-index member is
            // used only when none is created.
            SiBrowsable siBrowsable = Siemens.Welrator.Lang.CrossReference.XRefBrowsable.UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsableIfVariableIndexAccess(this.m_PrimaryObject, new ArrayOfUInt(this.m_IdPath), this.m_IndexInformation, false);
            if (siBrowsable != null)
            {
                return siBrowsable;
            }
            return this.GetBrowsable(this.m_InterfaceMemberFixedIndex);
        }

        /// <summary>
        /// Walks up the member's parents until one offers an IBrowsable service. It returns null
        /// for a null member or when the chain reaches a parent that is not a member.
        /// </summary>
        private SiBrowsable GetBrowsable(SiMember member)
        {
            SiBrowsable siBrowsable = (member != null) ? member.GetService<SiBrowsable>() : null;
            if (siBrowsable == null && member?.Parent is SiMember)
            {
                siBrowsable = this.GetBrowsable((SiMember)member.Parent);
            }
            return siBrowsable;
        }

        public override SiImageResource GetIcon()
        {
            SiBrowsable siBrowsable = this.GetBrowsable();
            if (siBrowsable == null)
            {
                return this.Icon;
            }
            // The icon is the value of the browsable's FinalIcon property; the cast yields null
            // when that value is not an image resource.
            return SiGenericBrowser.Extensions.BrowsableExtensions.PropertyContainer(siBrowsable)["FinalIcon"].PropertyValue as SiImageResource;
        }

        public override string GetName()
        {
            // Decides whether the primary object's name is prefixed as root of the access path.
            bool bIsRootIncluded = BrowsableHelper.ShouldDisplayRootName(m_PrimaryObject);

            if (m_InterfaceMemberFixedIndex == null)
            {
                // An unresolved member shows a resource text in place of a name.
                return Automation.Basics.MultilingualTextFactory.CreateResourceBased(nameof(DisplayInformationResources.UnexpectedResultRecreateDatabase), typeof(SiTypeNames)).ToString();
            }

            Siemens.Welrator.Lang.Common.BlockInterface.AccessPathPart[] accessParts = m_InterfaceMemberFixedIndex.AccessPath.AccessParts;
            // The root name is added only when the check above allows it, so without it the string
            // begins with the first access part.
            var xrefStringBuilder = new XRefStringBuilder(string.Empty, Separator.Unit, Separator.Name, "^", string.Empty);
            if (bIsRootIncluded)
            {
                xrefStringBuilder.SetRootName(m_PrimaryObject.GetName(), BrowsableHelper.GetQuotingStrategy(m_PrimaryObject));
            }
            // Combines the id path and index information with the member's own access path into
            // the parts appended below. Each part is quoted only when it contains special
            // characters.
            var xrefAccessParts = BrowsableHelper.GetAccessParts(new ArrayOfUInt(m_IdPath), m_IndexInformation, accessParts);

            foreach (var item in xrefAccessParts)
            {
                xrefStringBuilder.AddAccess(item, XRefStringBuilder.Quote.OnSpecialCharacter);
            }
            return xrefStringBuilder.ToString();
        }

        public override SiILocationNavigator GetLocationProvider()
        {
            // Inside a library environment the base navigator is used. Otherwise the member's own
            // navigator for its Type property is returned, or null when no member was resolved.
            if (Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.IsInsideLibaryEnvironment(m_PrimaryObject))
            {
                return base.GetLocationProvider();
            }
            return m_InterfaceMemberFixedIndex?.CreateLocationNavigator(Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty.Type);
        }

        public override String GetAddress()
        {
            string address = String.Empty;
            if (m_InterfaceMemberFixedIndex == null) return address;

            // Blocks restricted to symbolic access get no absolute address.
            if (IsSymbolicAccessOnly(m_PrimaryObject))
            {
                return address;
            }

            // An absolute address is built only when the primary object is a data block; any other
            // object type returns the empty string.
            if (m_PrimaryObject.GetObjectType().FullName == Siemens.Welrator.Lang.Model.Blocks.DataBlockData.FullName)
            {
                Automation.Basics.DataBinding.IPropertyAdapter offset = m_InterfaceMemberFixedIndex.GetPropertyContainer()[SiBlockInterface.MemberUtilities.AsPropertyName(SiBlockInterface.MemberProperty.OffsetInBytes)];
                Automation.Basics.DataBinding.IPropertyAdapter typeClass = m_InterfaceMemberFixedIndex.GetPropertyContainer()[SiBlockInterface.MemberUtilities.AsPropertyName(SiBlockInterface.MemberProperty.TypeClass)];

                int DBNumber = m_BlockSourceDataAttributes.Number;

                // Byte and bit stay 0 when the offset is missing or contains no dot.
                ushort dataStackLocation = 0;
                ushort dataBit = 0;

                if (offset != null && offset.PropertyValue != null)
                {
                    // An offset such as 12.3 gives byte 12 and bit 3.
                    if (offset.PropertyValue.ToString().Contains("."))
                    {
                        string[] data = offset.PropertyValue?.ToString().Split('.');
                        UInt16.TryParse(data[0], out dataStackLocation);
                        UInt16.TryParse(data[1], out dataBit);
                    }
                    // An offset containing three dots returns a placeholder, for example DB5.???
                    // for data block 5. The split above has already run by then, but its values
                    // are not used on this path.
                    if (offset.PropertyValue.ToString().Contains("..."))
                    {
                        return "DB" + DBNumber.ToString() + ".???";
                    }
                }

                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass typeClassValue;

                // Parses the type class text into the enum whose width the formatter needs. If
                // parsing fails, the enum's default value is used.
                Enum.TryParse(typeClass.PropertyValue.ToString(), out typeClassValue);

                // Formats the absolute data block address from block number, type width, byte and
                // bit, using the extraction interface's mnemonic constants.
                address = Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities.DisplayStringUtilities.GetAbsString(DBNumber,
                    Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.DataBlock,
                    Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.IIECPLTypeSystemExtensions.TypeToWidth(typeClassValue),
                        dataStackLocation,
                            dataBit,
                            true,
                            m_ExtractionInterface.MNemonicConstants);
            }

            return address;
        }

        /// <summary>
        /// True only when the object maps to a language block flagged for symbolic access only. Any
        /// other object, including one that does not map to a block, counts as addressable.
        /// </summary>
        private static bool IsSymbolicAccessOnly(SiCoreObject rootCoreObject)
        {
            var iecplNode = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.GetIECPLObject(rootCoreObject) as Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;
            return iecplNode != null && iecplNode.OnlySymbolicAccess;
        }

        public override SiResource GetObjectType()
        {
            if (m_InterfaceMemberFixedIndex == null)
            {
                return string.Empty;
            }

            bool isTypeNameCorrect = true;
            string typeName;

            // When the last access is a dereference, the element type's name is shown rather than
            // the name of the referencing type.
            if (m_IndexInformation.IsLastElementADereference())
            {
                typeName = m_InterfaceMemberFixedIndex.TypeData.ElementType.DisplayName;
            }
            else
            {
                // Inside a type library the name is rebuilt with library name and version. Its
                // quotes must stay, so the flag is cleared to skip the quote removal below.
                if (Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities.IsInsideTypeLibrary(m_PrimaryObject))
                {
                    typeName = GetTypeNameOfMemberInLibrary(m_InterfaceMemberFixedIndex);
                    isTypeNameCorrect = false;
                }
                else
                {
                    typeName = m_InterfaceMemberFixedIndex.TypeData.DisplayName;
                }
            }

            // For a primary object of user data type, double quotes are stripped, so a quoted
            // "Motor" becomes Motor.
            if (isTypeNameCorrect && m_PrimaryObject.IsTypeOf(typeof(UserTypeData)))
            {
                typeName = typeName.Replace("\"", "");
            }

            return typeName;
        }

        public override string GetDeviceName()
        {
            // Looked up once through the Target link and cached. An empty preset from the
            // constructor also counts as cached.
            if (m_DeviceName == null)
            {
                var deivce = m_PrimaryObject.GetLinkedObject("Target", Siemens.Automation.ObjectFrame.GetLinkedObjectsFlags.All);
                m_DeviceName = deivce.GetName();
            }

            return m_DeviceName;
        }

        public override SiMultilanguageText GetComment()
        {
            if (m_InterfaceMemberFixedIndex == null)
            {
                return string.Empty;
            }

            return m_InterfaceMemberFixedIndex.Comment;
        }

        public override SiXRefObjectState GetState()
        {
            // Always active, whatever the state of the primary object.
            return SiXRefObjectState.Active;
        }

        /// <summary>
        /// Starts from the member's plain type display name. It replaces that name only when the
        /// type traces back to a library type that has both a visible part and a browsable version.
        /// </summary>
        private static string GetTypeNameOfMemberInLibrary(SiMember member)
        {
            var typeName = member.TypeData.DisplayName;
            var libraryInfoProvider = member.TypeData as Siemens.Welrator.PlcLanguages.Public.BlockInterface.ITypeDataLibraryInfoProvider;
            if (libraryInfoProvider != null)
            {
                var coreObj = libraryInfoProvider.GetExternalTypeFromLibrary();
                if (coreObj != null)
                {
                    var partOfInLibrary = Siemens.Welrator.PlcLanguages.BlockLogic.IecplLibraryTypeHelper.GetTypeCoreObjectOfVisiblePart(coreObj);
                    var partVersionOfInLibrary = Siemens.Welrator.PlcLanguages.BlockLogic.IecplLibraryTypeHelper.GetVersionCoreObjectOfVisiblePart(coreObj);

                    var partVersionOfInLibraryB = partVersionOfInLibrary?.GetService<Automation.Basics.Browsing.IBrowsable>();
                    if (partOfInLibrary != null && partVersionOfInLibraryB != null)
                    {
                        // Part name and version, joined by a space and enclosed in double quotes.
                        var displayName = "\"" + partOfInLibrary.GetName() + " " + partVersionOfInLibraryB.NameValue() + "\"";

                        // When the type has an element type, only that element's name within the
                        // full type name is replaced, keeping the surrounding text. Otherwise the
                        // whole name becomes the library name.
                        if (member.TypeData.ElementType != null)
                        {
                            typeName = typeName.Replace(member.TypeData.ElementType.DisplayName, displayName);
                        }
                        else
                        {
                            typeName = displayName;
                        }
                    }
                }
            }
            return typeName;
        }
    }
}
