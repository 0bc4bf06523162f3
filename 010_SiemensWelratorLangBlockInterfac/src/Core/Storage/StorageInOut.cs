/*
 * Reads and writes the XML payloads of block-interface storage parts: root parts, nested structure
 * subparts with their member lines and offsets, external and referenced types, named value types,
 * structural constants, user-defined attributes, start values and compile messages. Reading walks
 * an XmlReader element by element, installs managers on the root part and builds LineCollections,
 * descending into struct subparts through ReadLine and ReadSubPart. Storing mirrors this through
 * StoreRoot, StoreLines and StoreSubPart, writing each element in a fixed order so that a later
 * read finds the external type references before the member lines that need them. After the member
 * elements of a part comes an Offsets element, whose optimized offsets are matched to the lines by
 * position. Many attributes are written and read against the same default value, and undo version
 * numbers let a read skip subparts and messages whose stored content has not changed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile.Offsets;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Data;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox.Algoritm;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;
using MetaType = Siemens.Welrator.PlcLanguages.Public.BlockInterface.TypeDataKind;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
   /// <summary>
   /// Holds only the storage manager and the version element workflow handler; every read and store
   /// method works on the part passed in and leaves its results on that part, its managers or the
   /// declaration, not on this instance.
   /// </summary>
   [DebuggerDisplay("{m_StorageManager}")]
   internal sealed class StorageInOut : IStorageReader
   {
      #region private infrastructure methods, types, constants and fields
      /// <summary>
      /// Note: This string is exported as BRIVOBEX macro BRIVOBEX2:CompileSource:EmptyUDT and should not be changed.
      /// </summary>
      public const string EmptyRootUDT = "<Root/>";

      /// <summary>
      /// Note: This string is exported as BRIVOBEX macro BRIVOBEX2:CompileSource:EmptyFB and should not be changed.
      /// </summary>
      public const string EmptyRootFB = "<Root><Member ID='2' Name='Input' SubPartIndex='0'/>" +
                                              "<Member ID='3' Name='Output' SubPartIndex='1'/>" +
                                              "<Member ID='4' Name='InOut' SubPartIndex='2'/>" +
                                              "<Member ID='5' Name='Static' SubPartIndex='3'/>" +
                                              "<Member ID='6' Name='Temp' SubPartIndex='4'/>" +
                                              "<Member ID='8' Name='Constant' SubPartIndex='5'/></Root>";

      /// <summary>
      /// Keeps only the low six bits of a change counter when it is stored as a "v" attribute, so
      /// values wrap modulo 64; for example a change version of 70 (0x46) is written and read back
      /// as 6. Used for member lines in ReadLine and StoreLines and for UDA change counts in
      /// StoreUdas.
      /// </summary>
      public const int UndoVersionMask = 0x3F;

      /// <summary>
      /// Supplies the declaration, the value part manager, the error store and the real root object
      /// used by StoreRoot, StoreMessages and ReadMessages.
      /// </summary>
      private readonly IStorageManager m_StorageManager;
      /// <summary>
      /// Used only by GetFreeVersionElement when a changed message blob needs a new version
      /// element.
      /// </summary>
      private readonly IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;

      /// <summary>
      /// A single table shared by every instance and thread of this class; it is handed to
      /// LibraryPayload.Read for each member line that carries a LibData child.
      /// </summary>
      private static readonly PESharedStringTable s_SharedStringTable = new PESharedStringTable();
      #endregion
      #region constructors, constructing instances and related methods
      /// <summary cref="StorageInOut"/>
      /// <param name="storageManager">Manager for accessing the storage instance.</param>
      /// <param name="versionElementWorkflowHandler">The version element workflow handler used within StoreRoot.</param>
      /// <exception cref="ArgumentNullException">Argument <paramref name="storageManager"/> is <see langword="null"/>.</exception>
      public StorageInOut( IStorageManager storageManager, IVersionElementWorkflowHandler versionElementWorkflowHandler )
      {
         // Both dependencies are required; a null argument fails at construction rather than on
         // the first store.
         if (storageManager == null)
            throw new ArgumentNullException( "storageManager" );

         m_StorageManager = storageManager;
         m_VersionElementWorkflowHandler = versionElementWorkflowHandler ?? throw new ArgumentNullException(nameof(versionElementWorkflowHandler));
      }
      #endregion
      #region methods
      #region implementation of IStorageReader
      /// <summary>
      /// Read the XML blob from a root part.
      /// </summary>
      /// <param name="rootPart">Part to read XML from.</param>
      /// <param name="data">On return: the data which must be saved outside of xml.</param>
      /// <returns>Collection of all member lines of this root part; including XML-Upgrade.</returns>
      public LineCollection ReadRoot( XmlPartRoot rootPart, ref RootInterfaceT data )
      {
         // A null root part and a part without an XML payload are treated alike and both end in
         // the exception below; unlike ReadLines, a root is never allowed to yield an empty
         // collection from missing XML.
         var reader = rootPart != null ? ModelHelper.GetXmlReader( rootPart.PartCoreObject ) : null;
         if (reader == null)
         {
            throw new InvalidOperationException("The XML data in a root part must never be empty!");
         }

         // Runs before any attribute is parsed, so a part that still has the old format throws a
         // BlockInterfaceException instead of being read with the new layout.
         CheckPartIsUpgraded(rootPart);

         // The caller's data is replaced as a whole. MFlags falls back to 0x0F when the attribute
         // is absent, the same default StoreRoot passes when writing it, so a root whose flags
         // equal 0x0F reads back unchanged.
         data = new RootInterfaceT
         {
            InterfaceGuid = reader.ParseGuidAttribute("InterfaceGuid"),
            StructRIdSlots = reader.ParseAttribute("RIdSlots", value => new RIdSlots(value), (RIdSlots)null),
            MemberFlags = (MemberFlags)reader.ParseUIntAttribute("MFlags", 0x0F),
         };

         // Prepares the root before any child element installs managers or lines on it.
         rootPart.PrepareRead();
         LineCollection lines = null;
         // Children are dispatched by name and unknown elements are skipped. StoreRoot writes
         // Externals, References, Constants and NamedValueTypes before the Member elements, so the
         // reference manager already exists when ReadTypeData looks up a reference member by its
         // subpart index.
         foreach (var name in reader.EnumerateSubElements())
         {
            switch (name)
            {
               default: reader.Skip(); break;
               // The reader is already on the first Member element, so ReadLines is told not to
               // move; it consumes every consecutive Member sibling and a following Offsets
               // element in one call, which is why a single case handles all sections.
               case "Member": rootPart.ProvideDefaultManager(); lines = ReadLines(rootPart, reader, false); break;
               case "Externals": ReadExternalTypes(rootPart, reader); break;
               case "References": ReadReferencedTypes(rootPart, reader); break;
               // The named value types are read through a subtree reader so that the Read loop in
               // ReadNamedValueTypes cannot run past this element; once the subtree reader is
               // disposed the outer reader sits on the element's end tag, and Read steps past it
               // to the next sibling.
               case "NamedValueTypes": using (var xrVersioned = reader.ReadSubtree()) ReadNamedValueTypes(rootPart, xrVersioned); reader.Read(); break;
               case "Constants": ReadStructuralConstants(rootPart, reader); break;
               case "ExtensionMemory": data.ExtensionMemory = ExtensionMemoryData.FromXml(rootPart, reader); break;
               case "Values": ReadMergedValues(rootPart, reader); break;
            }
         }
         // A root with no Member element, such as the empty UDT form "<Root/>", still returns a
         // usable collection with an initial capacity of 4.
         return lines ?? new LineCollection(rootPart, 4);
      }

      /// <summary>
      /// Checks if the <see cref="IXmlPartRoot"/> is upgraded or not.
      /// </summary>
      /// <param name="rootPart">The <see cref="IXmlPartRoot"/> which will be checked.</param>
      private static void CheckPartIsUpgraded(XmlPartRoot rootPart)
      {
         // preventing exception if it's a shadow storage (tests only)
         if (rootPart.StorageManager is StorageManagerShadow)
         {
            // Shadow storage managers are not checked at all.
            return;
         }

         // Part is already the newest version (>= 2) => everything fine!
         if ((int) rootPart.VersionData.Version >= 2)
         {
            // Part version 2 or newer is accepted without looking at the storage root.
            return;
         }

         // Part version is older than 2, but the storage version is not => everything fine!
         if ((int) rootPart.StorageManager.Root.VersionData.Version >= 2)
         {
            // An older part is also accepted when the storage root itself already has version 2 or
            // newer; only an old part under an old root reaches the exception.
            return;
         }

         //Part isn't upgraded -> Block Version is 2 & partData.Version is 1, throw exception
         var blockInterface = rootPart.PartCoreObject;
         // The linked block's name is used only in the message; "none" is printed when there is no
         // linked block or its target is null.
         var linkedBlock = InterfaceModelHelper.GetLinkedBlock(blockInterface)?.GetTarget();
         string message = $"{rootPart.Declaration}/target={linkedBlock?.GetName() ?? "none"}" +
            $": the BlockInterface part '{blockInterface.GetName()}' [{blockInterface.Id}] must be upgraded first, before it can be accessed.";

         throw new BlockInterfaceException(message);
      }

      /// <summary>
      /// Reads the lines from a part.
      /// (1) GetXmlReader may return 'null'.<br />
      /// (2) This is valid for parts without lines (e.g. Separate section in Classic programming style)<br />
      ///     and precondition is, that total member count is '0'. By the way type request will cause this problem.<br />
      /// &nbsp;&nbsp; In both cases we should return a valid (not null) LineCollection useful for Add().
      /// </summary>
      /// <param name="part">Part to read XML from.</param>
      /// <returns>Collection of all member lines of this part.</returns>
      public LineCollection ReadLines( XmlStructurePart part )
      {
         // The reader may be null for parts without lines; the private ReadLines overload then
         // returns an empty collection.
         var reader = ModelHelper.GetXmlReader( part.PartCoreObject );
         var oldParentId = part.ParentId;
         // The parent id is refreshed from the XML before the undo check, so the part carries the
         // stored parent even when null is returned below.
         part.ParentId = ReadParentId( part, reader );

         // During undo, a part that already had a known parent and now reads a different one
         // returns null instead of a collection; callers of this method must handle that null.
         if (BlockInterfaceContext.IsUndoActive && oldParentId != MemberID.Empty && oldParentId != part.ParentId)
         {
            return null; // Undo active but id differs, we must handle this as performance killer!
         }

         var lines = ReadLines( part, reader ); //including subparts!

         return lines;
      }
      #endregion

      /// <summary>
      /// Reads the "ParentId" attribute. StorePart never writes it for section parts, so when it is
      /// missing a section part takes the MemberID of its parent line and any other part gets
      /// MemberID.Empty.
      /// </summary>
      private static MemberID ReadParentId( XmlStructurePart part, XmlReader reader )
      {
         string val = reader.ParseStringAttribute( "ParentId" );
         if (val.IsNullOrEmpty())
         {
            return part is XmlSectionPart ? part.ParentLine.MemberID : MemberID.Empty; // switch from path to section
         }
         return new MemberID( val );
      }

      /// <param name="moveToMember">Specifies if the reader moves to the read member.</param>
      private static LineCollection ReadLines( XmlStructuralPartBase part, XmlReader reader, bool moveToMember = true )
      {
         // Returns an empty collection with capacity 4 when there is no reader, or when moving is
         // requested and no Member descendant exists; with moveToMember false the reader is
         // assumed to be on the first Member already.
         if (reader == null || (moveToMember && !reader.ReadToDescendant( "Member" )))
         {
            return new LineCollection( part, 4 );
         }

         // A member context is required to resolve types; without one the read fails instead of
         // producing lines with unresolved types.
         var context = part.VerifyMemberContext( true );
         if (context == null)
         {
            throw new BlockInterfaceException( part.Declaration + ": cannot find context for " + part );
         }

         // Sized from the part's stored member count so insertion does not reallocate when the
         // count is accurate.
         var lines = new LineCollection( part, part.TotalMemberCount );
         // Structure parts take the section of their parent line, roots that of the declaration;
         // the chosen section is passed to every line read below.
         var section = (part as XmlStructurePart)?.ParentLine?.Section ?? part.Declaration.Section;
         // Shadow storage in the Temp section is read as Input.
         if (section == Section.Temp && part.StorageManager is StorageManagerShadow)
         {
            section = Section.Input; // IntShadows tests have with TempSection offsets but they want default 'Input'
         }

         // Each ReadLine call consumes one whole Member element, including its subpart, and leaves
         // the reader on the next sibling, so the loop ends at the first sibling that is not a
         // Member.
         while (reader.IsStartElement( "Member" ))
         {
            var line = ReadLine( part, reader, section );
            lines.InsertLine( lines.Count, line );
         }

         // The Offsets element follows the members of the same part; reading it assigns each
         // line's optimized offset by position.
         if (reader.IsStartElement( "Offsets" ))
         {
            ReadOffsets( part, reader, lines );
         }
         return lines;
      }

      /// <summary>
      /// A line whose RID is absent defaults to the Section kind, as for the section members of an
      /// empty FB root, and becomes a section line; every other RID produces a typed member line.
      /// </summary>
      private static XmlPartLine ReadLine( XmlStructuralPartBase part, XmlReader reader, Section section )
      {
         var id = reader.ParseUIntAttribute( "ID" );
         string name = reader[ "Name" ];
         var rid = reader.ParseAttribute( "RID", ParseRId, RId2.Section );
         int subPartIndex = reader.ParseIntAttribute( "SubPartIndex", -1, false );
         int implementationIndex = reader.ParseIntAttribute( "ImplementationIndex", -1, false );

         // Section lines carry only an id, a section parsed from the name, a subpart index and a
         // standard offset defaulting to 0; their children are read as a subpart before the rest
         // of the element is skipped.
         if (rid.Kind == RIdKind.Section)
         {
            var line = new XmlPartLine( part, id, MemberUtilities.TryParseSection( name ), subPartIndex ) {
               StandardOffset = OffsetStorage.ReadStandardOffset( reader, 0 )
            };

            ReadSubPart( part, line, reader ); //read subparts!
            reader.Skip();
            return line;
         }

         // Same 0x0F default as StoreLines uses for member flags.
         var flags = (MemberFlags)reader.ParseUIntAttribute( "MFlags", 0x0F );

         // The BlockEnd member is always placed in the Input section, whatever section the
         // surrounding part has. The type starts as the invalid type and is replaced by
         // ReadTypeData.
         var mline = new XmlPartLine( part, id, name, TypeDataFactory.Instance.InvalidType,
             id == MemberID.BlockEnd ? Section.Input : section, subPartIndex, implementationIndex ) {
            ChangeVersion = (byte)(reader.ParseUIntAttribute( "v", 1 ) & UndoVersionMask),
            LocalId = reader.ParseUIntAttribute( "LID" ),
            StoredRemanence = reader.ParseEnum<ParameterArea>( "Remanence", ParameterArea.NonRetain ),
            StoredOverlayMemberID = reader.ParseUIntAttribute( "AtMemberID" ),
            Accessibility = reader.ParseEnum<Accessibility>( "Accessibility" ),
            MemberFlags = flags,
            StandardOffset = OffsetStorage.ReadStandardOffset( reader, int.MinValue ),
            OptimizedOffset = int.MinValue,
         };

         // BlockEnd gets optimized offset 0 here except while creating system libraries; other
         // members keep int.MinValue until ReadOptimizedOffsets assigns them.
         if (id == MemberID.BlockEnd && !BlockInterfaceContext.IsCreateSysLibActive)
            mline.OptimizedOffset = 0;

         // Must run before HasStructSubPart, which decides from the type data set here whether the
         // subpart index points to a struct.
         ReadTypeData( part, reader, mline, subPartIndex, rid, flags );

         string memberTag = reader.Name;
         // endTag is set to the member's own tag only when a struct subpart with at least one
         // member was read; otherwise it stays null. It is passed by reference into ReadChild,
         // which walks the remaining child elements.
         string endTag = HasStructSubPart( subPartIndex, mline ) && ReadSubPart( part, mline, reader ) ? memberTag : null;
         string tag;
         while ((tag = reader.ReadChild( ref endTag )) != null)
         {
            switch (tag)
            {
               default: reader.Skip(); continue;
               // LibData children go to the library payload reader; all other children are
               // skipped.
               case "LibData": LibraryPayload.Read( mline, reader, s_SharedStringTable ); continue;
            }
         }
         return mline;
      }

      /// <summary>
      /// Gathers the library reference, multi-FB flag and linked instance from the member's subpart
      /// index and builds the type data from the type name, RID and array index; it leaves these at
      /// null or false when the index is -1.
      /// </summary>
      private static void ReadTypeData( XmlStructuralPartBase part, XmlReader reader, XmlPartLine line, //input
         int subPartIndex, RId2 rid, MemberFlags flags ) //input
      {
         bool isMultiFB = false;
         LibBlockRef libRef = null; // Library has own guid
         ICoreObject linkedInstance = null;

         if (subPartIndex != -1)
         {
            // For reference RIDs the subpart index is an index into the root's external type
            // reference manager, which ReadRoot has already filled from the References element.
            if (rid.IsReference)
            {
               var externalTypeRef = part.StorageRootPart.ExternalTypeReferenceManager.GetExternalTypeRef( subPartIndex );
               linkedInstance = externalTypeRef.Block;
               libRef = externalTypeRef.LibRef;
               isMultiFB = externalTypeRef.IsMultiFB;
            }
            else
            {
               // Otherwise the index names a subpart of the storage root; when that subpart is not
               // an XmlPartRoot, the library reference, flag and linked instance keep their
               // defaults.
               var subPart = part.StorageRootPart.GetSubPart( subPartIndex ) as XmlPartRoot;
               if (subPart != null)
               {
                  isMultiFB = subPart.SymbolicAccessFlag;
                  libRef = subPart.LibRef;
                  string type = reader[ "InstrTypeGuid"];
                  // A stored InstrTypeGuid replaces the subpart's library reference with one built
                  // from VersionGuid and that type guid; StoreLines writes both attributes
                  // together only when the guid is non-empty. Guid.Parse throws a FormatException
                  // on a malformed value.
                  if (type.IsNotEmpty())
                  {
                     // Extract external library version ... 
                     libRef = LibBlockRef.ParseReference( reader[ "VersionGuid" ], new PlcLibElementTypeId( Guid.Parse( type ) ) );
                  }

                  var structMemberContext = subPart.MemberContext as MemberContextShadow;
                  // The linked instance is known only when the subpart's member context is a
                  // MemberContextShadow; otherwise it stays null.
                  linkedInstance = structMemberContext?.RelatedBlock;
               }
            }
         }

         var context = part.MemberContext;
         string dataTypeName = reader[ "Type" ];
         // AoDTindex defaults to 0, the value StoreLines omits.
         byte ixDataTypeArray = reader.ParseByteAttribute( "AoDTindex" );
         bool refNamedValueType = reader.ParseBoolAttribute( "NVT", false );
         var typeData = TypeDataFactory.Instance.CreateFromRid (context, dataTypeName, rid, ixDataTypeArray, libRef, isMultiFB, line, refNamedValueType );
         // Inside library types the stored IsBool flag decides the byte-bool form: if the flag is
         // set but the type is not byte-bool, UpdateByteBool(8) is applied; if the flag is clear
         // but the type is byte-bool, UpdateByteBool(1) is applied.
         if(context.InsideLibraryType && flags.Has(MemberFlags.IsBool) != typeData.IsByteBool())
            typeData = typeData.UpdateByteBool(flags.Has(MemberFlags.IsBool) ? 8u : 1u);
         line.SetTypeData( typeData, linkedInstance);
      }

      /// <summary>
      /// True only when a subpart index exists and the type is neither external nor a reference,
      /// which leaves the struct case.
      /// </summary>
      private static bool HasStructSubPart( int supPartIndex, XmlPartLine member )
      {
         if (supPartIndex == -1)
            return false; // no links for this member

         var typeData = member.TypeData;
         return !typeData.IsExternalType && !typeData.IsReference; // must be Struct since supPartIndex != -1
      }

      /// <summary>
      /// Reads the attributes of a struct subpart from the current member element and, when it has
      /// members, its lines. Returns true only when "n" is non-zero, which tells ReadLine that
      /// child Member elements were consumed.
      /// </summary>
      private static bool ReadSubPart( XmlStructuralPartBase parentPart, XmlPartLine parent, XmlReader reader )
      {
         // reading struct subpart
         int totalCount = reader.ParseIntAttribute( "n" ); //counts only members
         // "n" counts only members; 0 means the struct is empty or its element carries no subpart
         // data.
         if (totalCount == 0)
         {
            // some classic lib blocks can contain empty options part
            if (!reader.IsEmptyElement && parent.IsSection && parent.Section == Section.Static && parentPart.StorageRootPart.IsFromLib)
            {
               reader.Read();

               if (reader.IsStartElement( "Offsets" ))
               {
                  ReadOffsets( parent.ChildrenPart, reader, LineCollection.Empty );
               }

               return false;
            }

            // Outside undo, or when the existing subpart is not already merged into the XML, an
            // empty count ends here. During undo a merged subpart continues so that its lines can
            // be replaced by an empty collection.
            if (!BlockInterfaceContext.IsUndoActive || parentPart.StorageRootPart.GetSubPart( parent, false )?.MergeXML != true)
               return false; //empty struct
         }

         var part = (XmlStructurePart)parent.ChildrenPart;
         // Marks the subpart as merged into the parent's XML so StoreSubPart writes it again, and
         // clears the dirty flag because its state now matches the XML.
         part.MergeXML = true; // will be written even if new empty/undefined
         part.SetDirty( false );
         // The old undo history version is kept to detect below whether the XML holds newer undo
         // data.
         short undoHistoryVersionOld = part.UndoHistoryVersion;

         part.TotalMemberCount = totalCount;
         part.AtMemberCount = reader.ParseIntAttribute( "ATMember" );
         part.UserHiddenCount = reader.ParseIntAttribute( "Hidden" );
         // StructDepth and PathLength default to 1; the attributes are narrowed to ushort and "ph"
         // to byte.
         part.StructDepth = (ushort)reader.ParseIntAttribute( "Depth", 1 ); // take from ParseReader instead
         part.PathLength = (ushort)reader.ParseIntAttribute( "PathLength", 1 );
         part.UndoHistoryVersion = (byte)reader.ParseIntAttribute( "ph" );

         // A normal read, or an undo on a subpart not yet loaded, simply replaces the line
         // collection with the lines read from the XML.
         if (!BlockInterfaceContext.IsUndoActive || (!part.IsLoaded))
         {
            part.LineCollection = ReadLines( part, reader );
         }
         else // UNDO
         {
            // During undo an unchanged "ph" value means the loaded lines are already current, so
            // the member elements are skipped instead of re-read.
            if (part.UndoHistoryVersion == undoHistoryVersionOld)
            {
               //no new UNDO history info in the XML -> nothing to do
               if (totalCount != 0)
               {
                  // Steps into the element and skips child after child until the end tag, leaving
                  // the reader on that end tag.
                  reader.Read(); // skip the remainder of this xml element
                  while (reader.NodeType != XmlNodeType.EndElement) reader.Skip();
               }
               return false;
            }

            // new UNDO data found
            var oldLineCollection = part.LineCollection;
            // New undo data: an empty count yields an empty collection with capacity 4, and both
            // the old and the new collection are handed to SendUndoEvents.
            var newLineCollection = (totalCount == 0) ? new LineCollection(part, 4) : ReadLines(part, reader);
            part.SendUndoEvents(oldLineCollection, newLineCollection);
         }
         return totalCount != 0;
      }

      /// <summary>
      /// Method-group form of RId2.Parse for the ParseAttribute call in ReadLine.
      /// </summary>
      private static RId2 ParseRId( string arg ) //used for lambda parse
      {
         return RId2.Parse( arg );
      }

      /// <summary>
      /// Formats an RID for the "RID" attributes written in StoreSections and StoreLines.
      /// </summary>
      private static string ToString( RId2 rid ) //used for lambda format
      {
         return rid.ToString();
      }

      #region Store
      /// <summary>
      /// Write the XML blob to a root part.
      /// </summary>
      /// <param name="rootPart">Part to write XML to.</param>
      /// <param name="setupBlock">If true the merged value part is ignored.</param>
      public void StoreRoot( IXmlPartRoot rootPart, bool setupBlock = false )
      {
         // Library roots may be rewritten only during block setup, during project conversion, or
         // during a classic regenerate that is not offline; any other case throws before anything
         // is written.
         var declaration = m_StorageManager.Declaration;
         if (!setupBlock && rootPart.IsFromLib && !BlockInterfaceContext.IsProjectConvertActive)
         {
            if (!declaration.IsClassicRegenerate() || declaration.IsScopeOffline)
               throw new BlockInterfaceException( rootPart.Declaration + ": a root of lib block must not be rewritten!" );
         }

         //Always save XML of root! Reason: Version was changed and version is part of XML!

         if (m_StorageManager.CreateNewRootVersion ?? true)
            VersionElementWorkflowHandler.Instance.UpdatePartVersionized( rootPart );
         else rootPart.PartCoreObject.ResetBusinessLogic( "BlockInterface.Factory" );

         CoreXmlBlob blob = new CoreXmlBlob();
         using (XmlTextWriter xw = blob.GetXmlWriter())
         {
            xw.WriteStartElement( "Root" );

            // Read once so that every attribute below comes from the same data value.
            RootInterfaceT data = rootPart.Data; //access once

            // The interface guid is omitted while creating system libraries; ReadRoot then parses
            // it from an absent attribute.
            if (!BlockInterfaceContext.IsCreateSysLibActive) { xw.WriteAttribute( "InterfaceGuid", data.InterfaceGuid ); }
            if (data.StructRIdSlots != null) { xw.WriteAttribute( "RIdSlots", data.StructRIdSlots.ToString() ); }
            xw.WriteHexAttribute( "MFlags", (uint)data.MemberFlags, 0x0Fu );

            StoreExternalTypes( rootPart.ExternalTypeInstanceManager, xw );
            StoreReferencedTypes( rootPart.ExternalTypeReferenceManager, xw );
            // Must run before the constants and named value types are written, so the
            // declaration's HasConstAndSysAttrs state matches what is stored.
            UpdateUsesConstantsState( rootPart.StructuralConstantManager, rootPart.NamedValueTypeManager );
            StoreStructuralConstants( rootPart.StructuralConstantManager, xw );
            StoreNamedValueTypes( rootPart.NamedValueTypeManager, xw );
            // Block roots write their section lines, each containing its merged subpart; other
            // roots write their member lines directly.
            if (rootPart is XmlBlockPart)
            {
               StoreSections( xw, rootPart );
            }
            else
            {
               StoreLines( xw, rootPart );
            }

            data.ExtensionMemory?.ToXml( xw );

            // Merged values are skipped during block setup; outside system library creation
            // StoreMergedValues writes nothing either.
            if (!setupBlock)
               StoreMergedValues( xw, m_StorageManager.ValuePartManager );

            xw.WriteEndElement();
         }

         // The blob is saved only after the writer is disposed, so the payload contains the closed
         // Root element.
         StoreBlob( rootPart, blob );
      }

      /// <summary>
      /// Store the XML in a transactional
      /// context using the BlockInterf/InterfaceStorage PLI.
      /// </summary>
      /// <param name="xw">Xml writer to describe sections.</param>
      /// <param name="rootPart">Root part object to get sections from.</param>
      private void StoreSections( XmlWriter xw, IXmlPartRoot rootPart )
      {
         // Every section line of the root is written as a Member element with its subpart index
         // and standard offset.
         foreach (XmlPartLine section in rootPart.LineCollection)
         {
            xw.WriteStartElement( "Member" );

            xw.WriteAttribute( "ID", section.Id );
            xw.WriteAttribute( "Name", section.Name );
            xw.WriteAttribute( "SubPartIndex", section.RefId );
            OffsetStorage.WriteOffset(xw, section.StandardOffset, false);

            // The BlockEnd line has no subpart; it stores its RID, type name, local id and flags
            // instead, which ReadLine turns back into a typed member line.
            if (section.Id == MemberID.BlockEnd)
            {
               xw.WriteAttribute("RID", ToString(section.RIdRaw));
               xw.WriteAttribute("Type", section.TypeName);
               xw.WriteAttribute("LID", section.LocalId);
               xw.WriteAttribute("MFlags", (uint)section.MemberFlags, 0x0Fu);
            }
            else
            {
               // Writes the section's children inside its Member element if its subpart is merged
               // into the root XML.
               StoreSubPart(xw, section); // merge children
            }

            xw.WriteEndElement();
         }

         // Offsets of the root follow all section elements; the returned sizes are not used.
         Object _ = StoreOffsets(xw, rootPart);
      }


      /// <summary>
      /// Write the XML blob to a part.
      /// </summary>
      /// <param name="part">Part to write XML to.</param>
      public void StorePart( XmlStructurePart part )
      {
         // The part's version is updated before its XML is regenerated.
         VersionElementWorkflowHandler.Instance.UpdatePartVersionized( part );

         CoreXmlBlob blob = new CoreXmlBlob();
         using (XmlTextWriter xw = blob.GetXmlWriter())
         {
            xw.WriteStartElement( "Member" );

            // The parent id is refreshed from the parent line before writing; section parts omit
            // it because ReadParentId recovers it from their parent line.
            part.ParentId = part.ParentLine.MemberID;
            if (!(part is XmlSectionPart))
            {
               xw.WriteAttribute( "ParentId", part.ParentId );
            }
            // Nested merged subparts are written inside their member elements through
            // StoreSubPart.
            StoreLines( xw, part ); // may call recursive StoreSubpart 

            xw.WriteEndElement();
         }

         StoreBlob( part, blob );
      }

      /// <summary>
      /// Store the XML in a transactional
      /// context using the BlockInterface/InterfaceStorage PLI.
      /// </summary>
      /// <param name="xw">Xml writer to describe members.</param>
      /// <param name="part">Part object to get members from.</param>
      private void StoreLines( XmlWriter xw, IXmlStructuralPartBase part )
      {
         // A part without members writes no Member or Offsets element; only the offset storage is
         // flushed so its slot pointer count is kept.
         if (part.TotalMemberCount == 0)
         {
            part.OffsetStorage.FlushData( false ); // save SlotPointerCount
            return;
         }

         // Counts overlay members while writing, to check against the part's stored AtMemberCount
         // after the loop.
         int atMemberCounter = 0;
         int memberUserHiddenCount = 0;

         foreach (XmlPartLine member in part.LineCollection)
         {
            xw.WriteStartElement( "Member" );

            xw.WriteAttribute( "ID", member.Id );
            xw.WriteAttribute( "Name", member.Name );
            var td = member.TypeData;
            xw.WriteAttribute("RID", ToString(td.RIdRaw));
            // Array index 0 is the default, the same value ReadTypeData assumes.
            xw.WriteAttribute("AoDTindex", td.ArrayOfDtStructIndex, (byte)0);
            // The type name is stored only where the RID alone does not identify the type: named
            // value type references, kinds at or beyond UDT1, arrays, strings and invalid types.
            // For a named value type the NVT flag keeps undo from replacing that dependency with
            // the underlying type.
            if (td.ReferencesNamedValueType)
            {
               xw.WriteAttribute( "Type", td.DisplayName ); // otherwise our UNDO replaces a NamedValueType dependency by planed type
               xw.WriteAttribute( "NVT", true ); // otherwise our UNDO replaces a NamedValueType dependency by planed type
            }
            else if (td.Kind >= MetaType.UDT1 || td.IsArray || td.IsAnyString || !td.IsValid)
            {
               xw.WriteAttribute( "Type", td.DisplayName ); // see fix above...
            }

            // -1 marks "no subpart" and "no implementation", the defaults ReadLine uses when these
            // attributes are missing.
            if (member.RefId != -1) xw.WriteAttribute( "SubPartIndex", member.RefId );
            if (member.ImplementationRefId != -1) xw.WriteAttribute( "ImplementationIndex", member.ImplementationRefId );
            OffsetStorage.WriteOffset(xw, member.StandardOffset, false);

            xw.WriteAttribute( "LID", member.LocalId, 0u );

            // Overlay members store the member they overlay, and each one is counted.
            if (Utilities.IsOverlay( member ))
            {
               xw.WriteAttribute( "AtMemberID", member.StoredOverlayMemberID );
               atMemberCounter++;
            }

            // Recounts hidden members; the result replaces the part's UserHiddenCount after the
            // loop.
            if (!member.IsUserVisible)
               memberUserHiddenCount++;

            // Accessibility and remanence are written only when they differ from Default and
            // NonRetain, the values ReadLine assumes.
            if (member.Accessibility != Accessibility.Default) xw.WriteAttribute( "Accessibility", member.Accessibility );

            if (member.StoredRemanence != ParameterArea.NonRetain) xw.WriteAttribute( "Remanence", member.StoredRemanence );
            xw.WriteAttribute( "MFlags", (uint)member.MemberFlags, 0x0Fu );
            // VersionGuid and InstrTypeGuid are written together and only when the type guid is
            // non-empty; ReadTypeData relies on this pairing.
            if (td.InstrTypeGuid != Guid.Empty)
            {
               xw.WriteAttribute("VersionGuid", td.LibBlockRef);
               xw.WriteAttribute( "InstrTypeGuid", td.InstrTypeGuid ); //fix PCP_DEVELOP 6.0 -title,comment-
            }

            // The change version is masked to six bits and uses default 1, matching ReadLine.
            xw.WriteAttribute("v", member.ChangeVersion & UndoVersionMask, 1);

            // The subpart is written inside the member element, before the library payload.
            StoreSubPart( xw, member );
            LibraryPayload.Write( xw, member );

            xw.WriteEndElement();

         }

         // A mismatch between the stored overlay count and the overlays actually written aborts
         // the store with a BlockInterfaceException.
         if (part.AtMemberCount != atMemberCounter) // BRIVOBEX-12422
         {
            throw new BlockInterfaceException( part.StorageManager.Declaration + ": AtMemberCount differs!  stored=" + part.AtMemberCount + "  actual=" + atMemberCounter );
         }

         // Replaced with the count from the loop so the value stored for a subpart ("Hidden")
         // stays in step with the lines.
         part.UserHiddenCount = memberUserHiddenCount; // fresh computed

         // Offsets follow the member elements of this part; the returned sizes are not used.
         object _ = StoreOffsets( xw, part );
      }

      /// <summary>
      /// Writes a struct subpart's attributes and lines into the current member element; subparts
      /// that are not merged into the parent XML write nothing here.
      /// </summary>
      private void StoreSubPart( XmlWriter xw, XmlPartLine line )
      {
         var subpart = line.ChildrenPart as XmlStructurePart;
         if (subpart == null || !subpart.MergeXML)
            return;

         // An empty subpart writes no "n" attribute, so ReadSubPart later sees a count of 0. Its
         // undo history version is reset to 0.
         if (subpart.TotalMemberCount == 0)
         {
            // empty but not undefined (is from design time but empty)? BRIVOBEX wants that for example to get a 'section's comment' 
            if (BlockInterfaceContext.IsCreateSysLibActive && subpart.ParentLine.Section == Section.Static)
               StoreOffsets( xw, subpart );

            subpart.UndoHistoryVersion = 0;
            return; //empty struct
         }

         // These attributes are written with the same defaults ReadSubPart uses.
         xw.WriteAttribute( "n", subpart.TotalMemberCount );
         xw.WriteAttribute( "ATMember", subpart.AtMemberCount, 0 );
         xw.WriteAttribute( "Hidden", subpart.UserHiddenCount, 0 );
         xw.WriteAttribute( "Depth", (int)subpart.StructDepth, 1 );

         // The undo history version "ph" is left out while creating system libraries.
         if (!BlockInterfaceContext.IsCreateSysLibActive)
            xw.WriteAttribute("ph", (int)subpart.UndoHistoryVersion, 0);

         // Writes the subpart's member elements and offsets, recursing for deeper merged structs,
         // then clears the subpart's dirty flag.
         StoreLines( xw, subpart ); // recursive calls .. by 'enumerate'
         subpart.SetDirty( false );
      }
      #endregion
      #region Read Offsets
      private static void ReadOffsets( IXmlStructuralPartBase part, XmlReader reader, ILineCollection lines )
      {
         // The header attributes are read while the reader is still on the Offsets element.
         var offsets = ReadOffsetsInfo( reader, part );

         // Must be captured before Read, because Read moves off the element; an empty element has
         // no children to read.
         var isEmpty = reader.IsEmptyElement;
         reader.Read();
         // reader IMPORTANT: MUST BE behind "<Offsets" or "<Offsets/>"

         if (isEmpty) // "offsets == null" must always set empty structures
            return;

         // The first child decides the layout: "o" elements hold optimized offsets per line,
         // "ParamSize" holds parameter realm sizes, "SlotCounts" holds slot usage.
         switch (reader.Name)
         {
            case "o":
               ReadOptimizedOffsets( reader, lines );
               break;

            // The parameter sizes go into the part's realm data when it exists. "allFlags"
            // defaults to the union of the retain and volatile flags, the same default
            // WriteOptimizedBlockHeader uses when writing it.
            case "ParamSize":
               var paramSectionsData = offsets.RealmsData;
               if (paramSectionsData != null)
               {
                  var retVolRealmSize = ReadOffsetSizes(reader, "retSize"); //stdSize,volSize
                  paramSectionsData.Size = retVolRealmSize;
                  paramSectionsData.ParamSectionsTypeFlags = reader.ParseTypeFlagsAttribute("allFlags", retVolRealmSize.m_RetainTypeFlags | retVolRealmSize.m_VolatileTypeFlags);
                  paramSectionsData.ParamTComSize = reader.ParseIntAttribute("TComSize");
                  paramSectionsData.ParamStructDepth = (ushort)reader.ParseIntAttribute("StructDepth", 1); // take from ParseReader instead
                  paramSectionsData.ParamPathLength = (ushort)reader.ParseIntAttribute("PathLength", 1);
               }
               reader.Skip();
               // After ParamSize, optimized offsets follow only in the FB_DB_Common context,
               // matching WriteOptimizedBlockHeader.
               if (offsets.Has(OffsetContext.FB_DB_Common) && reader.IsStartElement("o"))
                  ReadOptimizedOffsets( reader, lines );
               break;

            case "SlotCounts":
               // Slot usage is read only when the offset storage has RIdSlotsClaimed.
               if (offsets.Has(TypeFlags.RIdSlotsClaimed))
                  offsets.SlotUsage.ReadXml(reader);

               reader.Skip();
               break;
         }
         reader.Skip();
      }

      /// <summary>
      /// Assigns one optimized offset to each line in collection order, the same order StoreOffsets
      /// and WriteOptimizedBlockHeader write them.
      /// </summary>
      private static void ReadOptimizedOffsets( XmlReader reader, ILineCollection lines )
      {
         foreach (ILine line in lines)
         {
            line.OptimizedOffset = OffsetStorage.ReadOptimizedOffset( reader );
         }
      }

      /// <summary>
      /// Read "stdSize" "(ext.)StructSize" "optSize" "volSize" attributes.
      /// </summary>
      static OffsetStorage ReadOffsetsInfo( XmlReader reader, IXmlStructuralPartBase part )
      {
         //update OffsetInfos (those were not saved in XML -> PLI)
         if (!part.IsVirtual) // BRIVOBEX-7178: GetOffsetInfo() should not be called for a virtual part -> an exception could occur
         {
            // Virtual parts keep their current offset info and path length; other parts refresh
            // both from their part data before the header is read.
            part.OffsetInfo = part.PartData.OffsetInfo;
            part.PathLength = part.PartData.PathLength;
         }

         OffsetStorage offsets = part.OffsetStorage;
         // During undo the offset context is refreshed first, because a member's type may have
         // changed kind, for example from array to struct.
         if (BlockInterfaceContext.IsUndoActive)
            offsets.RefreshContext(); // in undo not known type changes from for example array to struct

         bool isFBWithMultiFBs = false;
         string optSizeAttName = "optSize";

         // The context selects which attribute holds the retain size ("optSize" or "retSize") and
         // whether multi-FB sizes are expected, mirroring the choices StoreOffsets makes when
         // writing.
         switch (offsets.Context & OffsetContext.PartMask)
         {
            case OffsetContext.SeparateSection:
               var rootPart = part.StorageRootPart;
               // A separate section reads multi-FB sizes only when the root has type-flag offsets
               // and this part does not, the FB_DB context is set and the root's extension memory
               // is activated.
               if (rootPart.HasOffsetsByTypeFlags && !part.HasOffsetsByTypeFlags && offsets.Has(OffsetContext.FB_DB))
               {
                  isFBWithMultiFBs = rootPart.Data.ExtensionMemory?.IsActivated == true;
               }
               optSizeAttName = "retSize";
               break;

            case OffsetContext.CombinedSection:
               optSizeAttName = "retSize";
               break;

            case OffsetContext.Struct:
            case OffsetContext.TempSection:
            case OffsetContext.FCSection:
               break;

            default: // Read optimized offsets for FB-like parts.
               // For FB-like parts, "retSize" is used unless the optimized, future slotting and
               // has-offsets flags are all set without FB_DB; multi-FB sizes are assumed only when
               // "usedVolSize" or "usedRetSize" is present.
               if (!offsets.Has(OffsetContext.OptimizedBlock | OffsetContext.FuturSlotping | OffsetContext.HasOffsets) || offsets.Has(OffsetContext.FB_DB))
               {
                  optSizeAttName = "retSize";
                  isFBWithMultiFBs = reader["usedVolSize"] != null || reader["usedRetSize"] != null; // otherwise fields are 0 
               }
               break;
         }

         var realmSizes = ReadOffsetSizes( reader, optSizeAttName); //stdSize,[ret|opt]Size,[vol|volSize]
         var tcomSize = reader.ParseIntAttribute( "TComSize" ); // DB with HTML Archiv-properties
         var typeFlags = reader.ParseTypeFlagsAttribute("Flags", TypeFlags.Empty);
         var slotPointerCount = reader.ParseIntAttribute("SlotPointerCount");

         // The CRC of the part's offset info is handed over with the sizes.
         offsets.Read(realmSizes, tcomSize, typeFlags, slotPointerCount, part.OffsetInfo.OffsetCRC, isFBWithMultiFBs);
         // The used retain and volatile sizes are kept only when multi-FB sizes were detected and
         // realm data exists.
         if (isFBWithMultiFBs && offsets.RealmsData != null)
         {
            // In FB with associated ext. memory DB additional usedExtMemSize must be saved.
            offsets.RealmsData.UsedExtMemSizeFB = new OffsetRealmSizes
            {
               m_RetainRealmBitSize = reader.ParseIntAttribute("usedRetSize"),
               m_VolatileRealmBitSize = reader.ParseIntAttribute("usedVolSize"),
            };
         }

         return offsets;
      }

      /// <summary>
      /// Reads the classic, retain and volatile realm sizes; the retain size comes from whichever
      /// attribute name the caller chose.
      /// </summary>
      static OffsetRealmSizes ReadOffsetSizes( XmlReader reader, string optSizeName )
      {
         var retVolRealmSize = new OffsetRealmSizes
         {
            m_ClassicRealmBitSize = reader.ParseIntAttribute( "stdSize" ),
            m_RetainRealmBitSize = reader.ParseIntAttribute( optSizeName ), // must not be written if all nonret
            m_VolatileRealmBitSize = reader.ParseIntAttribute( "volSize" ),

            m_RetainTypeFlags = reader.ParseTypeFlagsAttribute("retFlags") & TypeFlags.IsNonRet, // give hint where problem where
            m_VolatileTypeFlags = reader.ParseTypeFlagsAttribute("volFlags") & TypeFlags.IsNonRet, // give hint where problem where
         };
         return retVolRealmSize;
      }

      #endregion
      #region Write Offsets
      /// <summary>
      /// Writes the Offsets element of a part and returns the realm sizes it wrote as an object, or
      /// null when offsets are skipped; callers in this class discard the result.
      /// </summary>
      private static object StoreOffsets( XmlWriter xw, IXmlStructuralPartBase part )
      {
         var os = part.OffsetStorage;
         bool isPartProvidedByCO = part.PartCoreObject != null;

         //Update Corresponding coObject attributes when blockinterface part required
         if (isPartProvidedByCO)
         {
            // Offset data is flushed first; when the offsets cannot be saved, saving without
            // calculation is off, extension memory is inactive and no system library is being
            // created, the whole Offsets element is omitted and null is returned.
            os.FlushData( false );
            /* Skip CRC for blocks where offsets>2GB are potentially unsupported
             * Motivation:
             * 1. Welrator target doesn't accept too big offsets and using the min() algorithm
             *    would be a compatibility break when loading an old file and adding some new code for example.
             * 2. Block isn't compilable anyway and CRC would be useless
             *    because the block would need recompilation when updated to the supported RT3 RIds.
             */
            if (!OffsetStorage.SavingWithoutCalc && !os.CanSaveOffsets() && !os.Declaration.IsExtensionMemoryActive() && !BlockInterfaceContext.IsCreateSysLibActive)
               return null;

            var iData = part.PartCoreObject.GetAttributeSet<IInterfaceVersionData>( false );
            if (iData != null) // caller RemoveOffsets may set null because BlockInterface might just be created yet
            {
               // The stored interface state excludes the unknown-type and messages flags. FB and
               // SDB blocks also store the overall volatile size and the TComSize.
               iData.State = ((Declaration)part.StorageManager.Declaration).CompileState & ~(InterfaceState.HasUnknownType | InterfaceState.HasMessages);

               var context = iData.Context;
               if (context.IsBlockType( InterfaceContext.BlockFunctionBlock ) || context.IsBlockType( InterfaceContext.BlockSDB ))
               {
                  iData.VolatileAreaSize = (uint)part.OverallVolatileBitSize;
                  iData.TComSize = (uint)os.TComSize;
               }
            }
         }

         // CompilerModel is not allowed to store/read offsets in sections
         bool withOffsets = !os.Has(OffsetContext.NonAdjacentOffsets); // support of read-only access

         string optSizeName = "optSize"; //default
         int volSize = 0;
         TypeFlags retRealmTypeFlags = 0, volRealmTypeFlags = 0;

         // Chooses the retain size attribute name, the volatile size and flags, and whether
         // per-member offsets follow, from the part kind in the context.
         switch (os.Context & OffsetContext.PartMask)
         {
            // Sections store "retSize" and take the volatile size and both flag sets from the
            // realm data when it exists; otherwise they stay 0.
            case OffsetContext.SeparateSection:
            case OffsetContext.CombinedSection:
               if (os.RealmsData != null)
               {
                  var retVolRealmSize = os.RealmsData.Size;
                  volSize = retVolRealmSize.m_VolatileRealmBitSize;
                  volRealmTypeFlags = retVolRealmSize.m_VolatileTypeFlags;
                  retRealmTypeFlags = retVolRealmSize.m_RetainTypeFlags;
               }
               optSizeName = "retSize"; // special case for the single section!
               break;
            case OffsetContext.TempSection:
            case OffsetContext.FCSection:
               // Temp and FC sections write per-member offsets only in the FB_DB context.
               withOffsets = os.Has(OffsetContext.FB_DB);
               break;
            case OffsetContext.Struct:                          //Array, PointerTo, ...
               // A struct with offsets must have a non-zero StructDepth; outside project
               // conversion depth 0 throws an OffsetValidationException.
               if (os.HasOffsets && part.StructDepth == 0 && !BlockInterfaceContext.IsProjectConvertActive)
               {
                  throw new OffsetValidationException(part + ": StructDepth must be different to 0!");
               }
               withOffsets = true;
               break;
            default:
               // FB-like parts with extension memory, with all-adjacent slotting, or without realm
               // data get a flat "retSize" header with the overall volatile size; all others get
               // the optimized block header with a ParamSize child.
               if (os.Has(OffsetContext.ExtMemSize | OffsetContext.HasOffsets) || os.Has(OffsetContext.AllAdjacent | OffsetContext.FuturSlotping | OffsetContext.HasOffsets) || os.RealmsData == null)
               {
                  optSizeName = "retSize"; // is special IN_OUTs or if InputOffs=0 no InRet (fix for BRIVOBEX-12961)
                  volSize = part.OverallVolatileBitSize;

                  // Per-member offsets are then written only for DBs with multi-FBs or
                  // all-adjacent layouts.
                  withOffsets = os.IsDBWithMultiFBs || os.Has(OffsetContext.AllAdjacent);
               }
               else
               {
                  return WriteOptimizedBlockHeader( xw, part, os );
               }
               break;
         }

         xw.WriteStartElement( "Offsets" );
         WriteOffsetHeader( xw, os, optSizeName, volSize, volRealmTypeFlags, retRealmTypeFlags);

         if (withOffsets)
         {
            // One offset per line in collection order, which ReadOptimizedOffsets reads back by
            // position.
            foreach (var member in part.LineCollection)
            {
               OffsetStorage.WriteOffset(xw, member.OptimizedOffset, true);
            }
         }
         else if (os.SlotUsage != null && !os.Has(OffsetContext.NonAdjacentOffsets))
         {
            os.SlotUsage.WriteXml( xw );
         }
         xw.WriteEndElement();
         // Reports the standard, optimized and volatile sizes of the part; the retain flags are
         // the part's type flags rather than the realm flags.
         return new OffsetRealmSizes { 
            m_ClassicRealmBitSize = part.StandardBitSize, 
            m_RetainRealmBitSize = part.OptimizedBitSize,
            m_VolatileRealmBitSize = volSize,
            m_RetainTypeFlags = part.TypeFlags,
            m_VolatileTypeFlags = volRealmTypeFlags
         };
      }

      /// <summary>
      /// Writes the header for optimized FB-like parts: a single retain size plus the used
      /// extension memory sizes and a ParamSize child with the parameter realm sizes. This needs
      /// RealmsData, which the caller only guarantees by choosing this path when RealmsData is not
      /// null.
      /// </summary>
      private static object WriteOptimizedBlockHeader( XmlWriter xw, IXmlStructuralPartBase part, OffsetStorage os )
      {
         // write single retain size + special realm sizes for parameter, extension memory
         xw.WriteStartElement( "Offsets" );

         WriteOffsetHeader( xw, os, "retSize", part.OverallVolatileBitSize); //for interface [nonret]

         if (os.Declaration.IsExtensionMemoryActive())
         {
            var extMem = os.RealmsData.UsedExtMemSizeFB;
            // The used extension memory sizes are written only while extension memory is active;
            // ReadOffsetsInfo detects multi-FB parts by their presence.
            xw.WriteAttribute( "usedRetSize", extMem.m_RetainRealmBitSize, 0 ); // BRIVOBEX-12629
            xw.WriteAttribute( "usedVolSize", extMem.m_VolatileRealmBitSize, 0 );
         }

         var paramSizeOffset = os.RealmsData.Size;
         xw.WriteStartElement( "ParamSize" );
         {
            xw.WriteAttribute( "stdSize", paramSizeOffset.m_ClassicRealmBitSize, 0 );
            xw.WriteAttribute( "retSize", paramSizeOffset.m_RetainRealmBitSize, 0 );
            xw.WriteAttribute( "volSize", paramSizeOffset.m_VolatileRealmBitSize, 0 );
            xw.WriteAttribute("retFlags", paramSizeOffset.m_RetainTypeFlags, TypeFlags.Empty);
            xw.WriteAttribute("volFlags", paramSizeOffset.m_VolatileTypeFlags, TypeFlags.Empty);
            xw.WriteAttribute("allFlags", os.RealmsData.ParamSectionsTypeFlags, paramSizeOffset.m_RetainTypeFlags | paramSizeOffset.m_VolatileTypeFlags);
            xw.WriteAttribute("TComSize", os.RealmsData.ParamTComSize, 0);
            xw.WriteAttribute("StructDepth", (int)os.RealmsData.ParamStructDepth, 1); // take from ParseReader instead
            xw.WriteAttribute("PathLength", (int)os.RealmsData.ParamPathLength, 1);
         }
         xw.WriteEndElement();

         // Per-member offsets follow ParamSize only in the FB_DB_Common context, which ReadOffsets
         // checks the same way.
         if (os.Has( OffsetContext.FB_DB_Common ))
         {
            foreach (var line in part.LineCollection)
            {
               OffsetStorage.WriteOffset(xw, line.OptimizedOffset, true);
            }
         }

         xw.WriteEndElement();

         return paramSizeOffset;
      }

      /// <summary>
      /// Writes the attributes shared by all Offsets headers, each with the default the reader
      /// assumes.
      /// </summary>
      private static void WriteOffsetHeader( XmlWriter xw, OffsetStorage os, string optSizeName, int volSize,
                                             TypeFlags volFlags = TypeFlags.Empty, TypeFlags retFlags = TypeFlags.Empty )
      {
         var part = os.Part;
         xw.WriteAttribute( "stdSize", part.StandardBitSize, 0 );
         xw.WriteAttribute( optSizeName, part.OptimizedBitSize, 0 );
         // retFlags is written only when it differs from the part's type flags, which are always
         // stored as "Flags".
         if (part.TypeFlags != retFlags) //retFlags m_RetainTypeFlags, m_RetainTypeInterfaceFlags
            xw.WriteAttribute("retFlags", retFlags, TypeFlags.Empty);
         xw.WriteAttribute( "volSize", volSize, 0 );
         xw.WriteAttribute("volFlags", volFlags, TypeFlags.Empty);
         xw.WriteAttribute("TComSize", os.TComSize, 0); // DB with HTML-Archiv statistic data
         xw.WriteAttribute("Flags", part.TypeFlags, TypeFlags.Empty);
         xw.WriteAttribute("SlotPointerCount", os.SlotPointerCountRaw, 0);
         xw.WriteHexAttribute("CRC", os.CRC, 0u);

         // Parts that are not merged into a parent's XML flush their offset data with true.
         if (!part.MergeXML)
            os.FlushData( true );
      }
      #endregion

      #region ExternalInstances
      /// <summary>
      /// Load external type instances stored in root part.
      /// </summary>
      /// <param name="rootPart"></param>
      /// <param name="xr"></param>
      private static void ReadExternalTypes( XmlPartRoot rootPart, XmlReader xr )
      {
         // The manager is created and installed on the root before any instance is read, and each
         // instance is constructed with that manager and the shared usage dictionary.
         var usages = new PEDictionary<MemberID, Usage>();
         var externalTypes = new List<IExternalType>();
         var externalTypeInstanceManager = new ExternalTypeInstanceManager( rootPart, externalTypes, usages );
         rootPart.SetExternalsManager( externalTypeInstanceManager );

         // The multi-FB sizes exist only for a non-zero count, as StoreExternalTypes writes them.
         externalTypeInstanceManager.MultiFBCount = xr.ParseIntAttribute( "MultiFBCount" );
         if (externalTypeInstanceManager.MultiFBCount != 0)
         {
            externalTypeInstanceManager.MultiFBsSize = new OffsetRealmSizes { m_RetainRealmBitSize = xr.ParseIntAttribute( "MultiFBsRetainSize" ), m_VolatileRealmBitSize = xr.ParseIntAttribute( "MultiFBsVolatileSize" ) };
         }

         // Passed to every instance; true only when the root's version equals the current model
         // version.
         bool doExternalTypesExist = rootPart.VersionData.Version == ModelHelper.CurrentVersion;
         foreach (var element in xr.EnumerateSubElements())
         {
            if (element == "ExternalType")
            {
               externalTypes.Add( new ExternalTypeInstance( externalTypeInstanceManager, xr, usages, doExternalTypesExist, false ) );
            }
            else
            {
               xr.Skip();
            }
         }
      }
      #endregion

      #region ReferencedInstances
      /// <summary>
      /// Load external type instances stored in root part.
      /// </summary>
      /// <param name="rootPart"></param>
      /// <param name="xr"></param>
      private static void ReadReferencedTypes( XmlPartRoot rootPart, XmlReader xr )
      {
         // Same pattern as ReadExternalTypes, using the reference manager.
         var usages = new PEDictionary<MemberID, Usage>();
         var externalTypes = new List<IExternalType>();
         var externalTypeReferenceManager = new ExternalTypeReferenceManager( rootPart, externalTypes, usages );
         rootPart.SetReferencesManager( externalTypeReferenceManager );

         // The referenced blocks are fetched once for all ReferenceType elements and disposed
         // after the loop.
         using (var referencedBlocks = InterfaceModelHelper.GetReferencedBlocks( rootPart.PartCoreObject ))
            foreach (var element in xr.EnumerateSubElements())
            {
               if (element == "ReferenceType")
               {
                  externalTypes.Add( new ExternalTypeReference( externalTypeReferenceManager, xr, usages, referencedBlocks ) );
               }
               else
               {
                  xr.Skip();
               }
            }
      }
      #endregion

      #region NamedValueTypes
      /// <summary>
      /// Reads from a subtree reader, so the Read loop ends at the end of the NamedValueTypes
      /// element. The manager is installed only after all types and their usages are read.
      /// </summary>
      private static void ReadNamedValueTypes( XmlPartRoot rootPart, XmlReader xr )
      {
         var namedValueTypeInstances = new List<INamedValueTypeInstance>();

         while (xr.Read())
         {
            if (xr.Name == "NamedValueType")
            {
               string name = xr["Name"];
               int identRefId = xr.ParseIntAttribute( "IdentRefId" );
               string numDefault = xr["NumDefault"];
               string symDefault = xr["SymDefault"];
               bool nvDefault = xr.ParseBoolAttribute("NVDefault");
               bool valid = xr.ParseBoolAttribute("DefValid");
               var nvt = new NamedValueTypeInstance (identRefId, name, new DefaultValueInfo( numDefault, symDefault, nvDefault, valid ));
               // Usage elements are searched only within this NamedValueType element, so usages
               // are not attributed to a later type.
               using (var xrVersioned = xr.ReadSubtree())
               {
                  while (xrVersioned.Read())
                     if (xrVersioned.Name == "Usage")
                     {
                        var path = new MemberID(xr["Path"]);
                        int usageId = xr.ParseIntAttribute( "UID" );
                        // Each usage becomes a symbolic cross-reference location that carries only
                        // its usage id from "UID".
                        var cli = new CrossRefLocation( CrossRefAccessKind.Symbolic, 0, string.Empty, 0, 0, usageId, false );
                        nvt.Usages.Add( path, cli );
                     }
               }
               namedValueTypeInstances.Add( nvt );
            }
         }

         var namedValueTypeManager = new NamedValueTypeInstanceManager( rootPart, namedValueTypeInstances, NamedValueTypeManagerServices.Instance );
         rootPart.SetNamedValueTypeInstanceManager( namedValueTypeManager );
      }

      /// <summary>
      /// Saves external type instances stored in root part.
      /// </summary>
      /// <param name="part"></param>
      /// <param name="xw"></param>
      private static void StoreExternalTypes( IExternalTypeInstanceManager part, XmlTextWriter xw )
      {
         // With no external types no Externals element is written, so ReadRoot never calls
         // ReadExternalTypes for this root.
         if (part.ExternalTypeCount == 0)
            return;

         xw.WriteStartElement( "Externals" );
         {
            // The multi-FB sizes are written only for a non-zero count, which ReadExternalTypes
            // checks before reading them.
            xw.WriteAttribute("MultiFBCount", part.MultiFBCount, 0);
            if (part.MultiFBCount != 0)
            {
               var offsetRealmSizes = part.MultiFBsSize;
               {
                  xw.WriteAttribute("MultiFBsRetainSize", offsetRealmSizes.m_RetainRealmBitSize, 0);
                  xw.WriteAttribute("MultiFBsVolatileSize", offsetRealmSizes.m_VolatileRealmBitSize, 0);
               }
            }

            foreach (var externalTypeInstance in part.ExternalTypes)
            {
               xw.WriteStartElement( "ExternalType" );
               externalTypeInstance.Write( xw );
               xw.WriteEndElement();
            }
         }
         xw.WriteEndElement();
      }

      private static void StoreNamedValueTypes( INamedValueTypeManager manager, XmlTextWriter xw )
      {
         // Nothing is written when there are no named value types.
         if (manager.NamedValueTypeInstances.Count == 0)
            return;

         xw.WriteStartElement( "NamedValueTypes" );
         {

            foreach (var nvt in manager.NamedValueTypeInstances)
            {
               xw.WriteStartElement( "NamedValueType" );
               {
                  xw.WriteAttribute( "Name", nvt.Name );
                  xw.WriteAttribute( "IdentRefId", nvt.IdentRefId );
                  xw.WriteAttribute( "NumDefault", nvt.DefaultValue.NumericValue );
                  xw.WriteAttribute( "SymDefault", nvt.DefaultValue.SymbolicValue );
                  xw.WriteAttribute( "NVDefault",  nvt.DefaultValue.IsNamedValue );
                  xw.WriteAttribute( "DefValid", nvt.DefaultValue.IsValidNumericValue );
                  // Each usage stores its path and usage id, the two values ReadNamedValueTypes
                  // restores.
                  foreach (var usageEntry in nvt.Usages)
                  {
                     xw.WriteStartElement( "Usage" );

                     xw.WriteAttribute( "Path", usageEntry.Key );
                     xw.WriteAttribute( "UID", usageEntry.Value.UId );

                     xw.WriteEndElement();
                  }
               }
               xw.WriteEndElement();
            }
         }
         xw.WriteEndElement();
      }

      /// <summary>
      /// Saves external type instances stored in root part.
      /// </summary>
      /// <param name="part"></param>
      /// <param name="xw"></param>
      private static void StoreReferencedTypes( IExternalTypeReferenceManager part, XmlTextWriter xw )
      {
         // Nothing is written when there are no referenced types.
         if (part.ExternalTypeCount == 0)
            return;

         xw.WriteStartElement( "References" );

            foreach (var referenceTypeInstance in part.ExternalTypes)
            {
               xw.WriteStartElement( "ReferenceType" );
               referenceTypeInstance.Write( xw );
               xw.WriteEndElement();
            }

         xw.WriteEndElement();
      }

      #endregion

      #region StructuralConstant
      /// <summary>
      /// Load structural constant instances stored in root part.
      /// </summary>
      /// <param name="rootPart"></param>
      /// <param name="xr"></param>
      private static void ReadStructuralConstants( XmlPartRoot rootPart, XmlReader xr)
      {
         // The manager is installed before reading; every usage path of each constant is mapped to
         // that constant in the referencing-usages dictionary.
         var readReferencingUsages = new PEDictionary<string, IStructuralConstant>();
         var readConstants = new List<IStructuralConstant>();
         var structuralConstantManager = new StructuralConstantManager( rootPart, readConstants, readReferencingUsages );
         rootPart.SetStructuralConstantManager( structuralConstantManager );

         foreach (var element in xr.EnumerateSubElements())
         {
            if (element == "Constant")
            {
               var constant = StructuralConstant.FromXml( rootPart, xr );
               readConstants.Add( constant );
               foreach (var readPath in constant.Usages)
               {
                  readReferencingUsages.Add( readPath.Path, constant );
               }
            }
            else
            {
               xr.Skip();
            }
         }
      }

      private static void StoreStructuralConstants( StructuralConstantManager part, XmlTextWriter xw )
      {
         var constants = part.Constants;
         // Nothing is written when there are no constants.
         if (constants.Count == 0)
            return;

         xw.WriteStartElement( "Constants" );

         foreach (var structuralConstantInstance in constants)
         {
            xw.WriteStartElement( "Constant" );
            structuralConstantInstance.ToXml( xw );
            xw.WriteEndElement();
         }

         xw.WriteEndElement(); 
      }

      /// <summary>
      /// Sets the HasConstAndSysAttrs flag when there are structural constants or any named value
      /// types; only when the flag changes is the declaration's compile state copied to the root's
      /// version data.
      /// </summary>
      private static void UpdateUsesConstantsState( StructuralConstantManager part, INamedValueTypeManager namedValueTypeManager )
      {
         var partRoot = part.StorageRootPart;
         var decl = (Declaration)partRoot.Declaration;

         bool hasConstants = part.HasConstants || namedValueTypeManager.NamedValueTypeInstances.Count > 0;

         if (decl.Has(InterfaceState.HasConstAndSysAttrs) != hasConstants)
         {
            decl.Set(InterfaceState.HasConstAndSysAttrs, hasConstants);
            partRoot.VersionData.State = decl.CompileState;
         }
      }
      #endregion

      #region Attributes

      /// <summary>
      /// A part without stored data is loaded with null data and an undo version of 0.
      /// </summary>
      public void ReadUdas( UDAsExtensionPart part )
      {
         PEDictionary<string, AttributeProperties> data = null;

         XmlReader reader = CreateReader(part, out var undoVersion);
         
         if (reader != null)
         {
            // Any other start tag is rejected with a BlockInterfaceException.
            if (reader.Name != "UserDefinedAttributes")
            {
               throw new BlockInterfaceException(part + ": wrong start tag " );
            }
         
            data = ReadUdas(reader);
         }
         part.SetLoadedData(data, undoVersion);
      }

      /// <summary>
      /// Parts without a root attribute name read their own payload; the others read a blob stored
      /// in the storage root's expando attributes under that name, with the undo version from the
      /// attribute named with the "UndoVersion" suffix (default 0), as written by
      /// StoreExtensionBlob.
      /// </summary>
      private static XmlReader CreateReader(XmlExtensionPart part, out short undoVersion)
      {
         undoVersion = 0;
         XmlReader reader;
         string rootAttr = part.RootAttrName;
         if (rootAttr == null)
         {
            var partCoreObject = part.PartCoreObject;
            reader = partCoreObject == null ? null : ModelHelper.GetXmlReader( partCoreObject );
         }
         else
         {
            var rootSet = part.StorageRootPart.PartCoreObject.GetExpandoAttributes();
            var blob = rootSet.GetAttribute( rootAttr, (CoreXmlBlob)null );
            reader = ModelHelper.GetExXmlReader(blob);
            if (reader != null)
            {
               undoVersion = rootSet.GetAttribute(rootAttr+"UndoVersion", (short)0);
            }
         }

         return reader;
      }

      /// <summary>
      /// One entry per UDAs element, keyed by its path with the "v" change count; a repeated path
      /// or attribute name overwrites the earlier entry, since both are assigned by indexer.
      /// </summary>
      private static PEDictionary<string, AttributeProperties> ReadUdas(XmlReader reader)
      {
         PEDictionary<string, AttributeProperties> data = new PEDictionary<string, AttributeProperties>();
         foreach (var element in reader.EnumerateSubElements())
         {
            if (element == "UDAs")
            {
               var props = new AttributeProperties( reader.ParseIntAttribute( "v" ) );
               string key = reader["Path"];
               data[key] = props;
               foreach (var subElement in reader.EnumerateSubElements())
               {
                  if (subElement == "UDA")
                  {
                     string attrName = reader["Name"];
                     string attrValue = reader["Value"];
                     var attrType = reader.ParseEnum<UdaType>("Type");
                     var systemDefined = reader.ParseBoolAttribute("SystemDefined");
                     props.Properties[attrName] = new Extensions.Property( attrValue, attrType, systemDefined );
                  }
                  reader.Skip();
               }
            }
            else
            {
               reader.Skip();
            }
         }
         return data;
      }
      public void StoreUdas(UDAsExtensionPart part)
      {
         CoreXmlBlob blob = null;
         var data = part.AttributeProperties;

         // Without properties the blob stays null, and StoreExtensionBlob then removes the stored
         // data.
         if (data.Count > 0)
         {
            blob = new CoreXmlBlob();
            using (XmlTextWriter xw = blob.GetXmlWriter())
            {
               StoreUdas(xw, data);
            }
         }
         StoreExtensionBlob( part, blob );
      }

      private static void StoreUdas(XmlTextWriter xw, IDictionary<string, AttributeProperties> properties, int undoVersion = 0)
      {
         xw.WriteStartElement("UserDefinedAttributes");

         // The caller passes no undo version, so 0 is used, the default CreateReader also assumes.
         xw.WriteAttribute("v", undoVersion, 0);

         foreach (var item in properties)
         {
            xw.WriteStartElement("UDAs");

            xw.WriteAttribute("Path", item.Key);
            // The change count is masked to six bits, as in the member lines.
            xw.WriteAttribute("v", item.Value.ChangeCount & UndoVersionMask);

            foreach (var entry in item.Value.Properties)
            {
               xw.WriteStartElement("UDA");

               xw.WriteAttribute("Name", entry.Key);
               xw.WriteAttribute("Value", entry.Value.Value);
               xw.WriteAttribute("Type", entry.Value.Type);
               xw.WriteAttribute("SystemDefined", entry.Value.SystemDefined);

               xw.WriteEndElement();
            }

            xw.WriteEndElement();
         }
         xw.WriteEndElement();
      }
      #endregion

      #region ValueExtension


      /// <summary>
      /// During loading of merge xml format all linked UDAS's must be forwarded to all member lines loading at this point.
      /// </summary>
      /// <param name="root">Part in which the values are loaded.</param>
      /// <param name="reader">An <see cref="XmlReader"/> positioned at the "Values" node of the values xml snippet.</param>
      private static void ReadMergedValues(XmlPartRoot root, XmlReader reader)
      {
         // Values merged into the root XML are loaded into a part created for them; MergeXML must
         // be set before SetLoadedData, and the undo version is 0.
         var valuePart = root.CreatePartForMergedValues();
         valuePart.MergeXML = true; // must be set, otherwise SetLoadedData() stores incorrect

         var data = ReadValues(reader, valuePart.LoadConstantsAsInherited, out var constantsCount);
         valuePart.SetLoadedData( data, constantsCount, 0 );
      }

      /// <summary>
      /// Reads and loads the values of the given part.
      /// </summary>
      /// <param name="part">Part in which the values are loaded.</param>
      public void ReadValues(ValuesExtensionPartBase part)
      {           
         // A part without stored data is loaded with null data and a constants count of 0.
         PEDictionary<string, Value> data = null;

         XmlReader reader = CreateReader(part, out var undoVersion);
         var constantsCount = 0;

         if (reader != null)
         {
            if (reader.Name != "Values")
            {
               throw new BlockInterfaceException(part + ": wrong start tag " );
            }

            data = ReadValues(reader, part.LoadConstantsAsInherited, out constantsCount);
         }
         part.SetLoadedData(data, constantsCount, undoVersion);
      }


      /// <summary>
      /// Collects one value per V element keyed by its "p" attribute and counts how many are
      /// ConstantValue instances.
      /// </summary>
      private static PEDictionary<string, Value> ReadValues(XmlReader reader, bool isInherited, out int constantsCount)
      {
         PEDictionary<string, Value> data = new PEDictionary<string, Value>();
         var internalConstantsCount = 0;

         foreach (var element in reader.EnumerateSubElements())
         {
            if (element == "V")
            {
               string key = reader["p"];
               Value val = ReadValue(reader, isInherited);
               data.Add(key, val);
               if (val is ConstantValue)
                  internalConstantsCount++;
            }
            reader.Skip();
         }
         constantsCount = internalConstantsCount;
         return data;
      }


      /// <summary>
      /// Constants are recognised by a non-zero IdentRefID, bulk values by a BulkValueType
      /// attribute, and everything else becomes a literal; every value keeps the hash from "h".
      /// </summary>
      private static Value ReadValue(XmlReader reader, bool isInherited)
      {
         //<V p="Local1_-2130575140">
         //  <V h='7E00' IdentRefID='8' v='2'/>
         //  <V h='7E00' IdentRefID='10' v='OFF' Display='B1' Scope='project'/>
         //</V>
         uint hash = reader.ParseUIntAttribute("h");
         string value = reader["v"];

         int identRefId = reader.ParseIntAttribute("IdentRefID");
         if (identRefId != 0)
         {
            string display = reader["Display"];
            var scope = reader.ParseEnum("Scope", Scope.Undef);
            var ck = reader.ParseEnum("CK", ConstantKind.Undef); // used SCOPE otherwise
            // Without a "CK" attribute the kind is derived from the scope: Local gives
            // LocalConstant, Global gives GlobalConstant, and any other scope leaves it Undef.
            if (ck == ConstantKind.Undef)
            {
               switch (scope)
               {
                  case Scope.Local :
                     ck = ConstantKind.LocalConstant; // never updated
                     break;
                  case Scope.Global:
                     ck = ConstantKind.GlobalConstant;
                     break;
               }
            }

            // When loading as inherited, a local constant is reduced to a literal of its value;
            // for example IdentRefID 8 with Scope local becomes a LiteralValue, while a global
            // scope becomes an InheritedConstant.
            if (isInherited)
            {
               if (scope == Scope.Local)
                  return new LiteralValue( value, hash);

               return new InheritedConstant(display, identRefId, value, hash, ck);
            }
            else
            {
               // Only values loaded as non-inherited read "IdentUID" and become ConstantValue, the
               // only kind ReadValues counts.
               int identUID = reader.ParseIntAttribute("IdentUID");
               return new ConstantValue(identRefId, identUID, display, value, scope, hash, ck);
            }
         }

         TypeClass arrayType = reader.ParseEnum("BulkValueType", TypeClass.INVALID_TYPE);
         if (arrayType != TypeClass.INVALID_TYPE)
         {
            // Bulk values are stored as base64; a malformed string throws a FormatException.
            byte[] rawValue = Convert.FromBase64String(value);
            return new BulkValue(rawValue, arrayType, hash);
         }

         return new LiteralValue( value, hash);
      }

      /// <summary>
      /// Writes the merged values of the value part into the root XML.
      /// </summary>
      private static void StoreMergedValues( XmlWriter xw, IValuePartManager vpm )
      {
         // Merged values are written only while creating system libraries;
         // StoreValues(ValuesExtensionPartBase) returns early in exactly that case, so a value
         // part is stored by one of the two paths, never both.
         if (!BlockInterfaceContext.IsCreateSysLibActive)
            return;

         var part = vpm.GetPart( false );
         if (part == null || !part.MergeXML)
            return;

         var values = part.Values;
         if (values != null && values.Count > 0) // ignore empty sets
         {
            StoreValues(xw, values);
         }
         // The part is marked clean even when it held no values and nothing was written.
         part.SetDirty( false );
      }

      /// <summary>
      /// Write the XML blob of a ValuePart.
      /// </summary>
      /// <param name="part">Part provides the data and the blob must be saved at.</param>
      /// <returns>Number of Values which are associated to actual constants.</returns>
      public int StoreValues(ValuesExtensionPartBase part)
      {
         if (BlockInterfaceContext.IsCreateSysLibActive) // we need CoreXmlBlob
            return 0;

         var constantsCount = 0;
         CoreXmlBlob blob = null;
         var data = part.Values;
         // An empty or null set stores a null blob, which StoreExtensionBlob treats as removal.
         if (data != null && data.Count > 0) // ignore empty sets
         {
            blob = new CoreXmlBlob();
            using (XmlTextWriter xw = blob.GetXmlWriter())
            {
               constantsCount = StoreValues(xw, data);
            }
         }
         StoreExtensionBlob( part, blob );
         return constantsCount;
      }

      /// <summary>
      /// Counts ConstantValue entries as they are written, the same rule ReadValues uses when
      /// counting on load.
      /// </summary>
      private static int StoreValues( XmlWriter xw, IDictionary<string, Value> data )
      {
         xw.WriteStartElement( "Values" );
         int constantsCount = 0;
         foreach (var element in data)
         {
            var value = element.Value;
            value.ToXml( xw, element.Key );

            if (value is ConstantValue)
               constantsCount++;
         }
         xw.WriteEndElement();
         return constantsCount;
      }
      #endregion

      #region Messages
      /// <summary>
      ///  Write the XML blob to a root part, unless we don't have any message's to store!
      /// </summary>
      public void StoreMessages()
      {
         var declaration = m_StorageManager.Declaration;
         // Read-only declarations keep their stored messages untouched.
         if (declaration.CoreObject.Persistence.IsReadOnly)
         {
            return;
         }
         CoreXmlBlob blob = new CoreXmlBlob();

         bool hasUnknownType = false;
         InterfaceState state = InterfaceState.Unknown;

         var errorStore = m_StorageManager.ErrorStore;
         // Messages are written only when the error store reports changes; while writing, the
         // unknown-type flag is kept once set and the compile state flags of every message are
         // combined with OR.
         if (errorStore.PrepareStoring() )  // equals IsModified()), store messages if changes were detected
         {
            using (XmlTextWriter xw = blob.GetXmlWriter())
            {
               xw.WriteStartElement( "Messages" );
               xw.WriteAttribute("UndoVersion", (int)errorStore.UndoVersion, 0);

               foreach (var message in errorStore)
               {
                  var internalMessage = (ICompileMessageInternal)message;
                  StoreMessages( xw, internalMessage );

                  if (!hasUnknownType)
                     hasUnknownType |= errorStore.IsInterfaceTypeUnknown( internalMessage );

                  state |= errorStore.GetCompileState( internalMessage );
               }
               xw.WriteEndElement();
            }
         }

         var realRoot = m_StorageManager.RealRootObject;
         var rootData = realRoot.GetRootData();

         // The stored blob is replaced only after checking whether a new version element is
         // needed; the real root and its data are fetched again afterwards because the element
         // they come from may have changed.
         if (IsFreeVersionElementNeeded(rootData.ErrorStore, blob))
         {
            GetFreeVersionElement(declaration);
            realRoot = m_StorageManager.RealRootObject;
            rootData = realRoot.GetRootData();
         }

         UpdateCompileState( state, declaration );

         // The root stores the compile state without the unknown-type and messages flags.
         rootData.State = declaration.CompileState & ~(InterfaceState.HasUnknownType | InterfaceState.HasMessages);
         rootData.ErrorStore = blob;
         declaration.CoreObject.GetAttributeSet<IMakeData>().InterfaceTypeUnknown = hasUnknownType;

         declaration.LoadUndoManager();
      }

      /// <summary>
      /// Decides from the old and new message blobs whether a free version element is needed.
      /// </summary>
      private static bool IsFreeVersionElementNeeded( CoreXmlBlob originalBlob, CoreXmlBlob newBlob )
      {
         // No or empty original blob, so free version element needed if blob isn't empty
         if (originalBlob == null || originalBlob.Length == 0)
            return newBlob.Length != 0;

         // New blob is empty so free version element needed
         if (newBlob.Length == 0)
            return true;

         // Check wether binary transcoded blob equals original blob or error information in new blob is the same or blob isn't the same but errors are equal
         return originalBlob.CompareTo(newBlob) != 0 && !AreErrorsInXmlEqual(originalBlob, newBlob);
      }

      /// <summary>
      /// Compares the Msg elements of both blobs pairwise in order by path, column and message
      /// text; a different number of messages, or a Messages element in only one blob, gives false.
      /// </summary>
      private static bool AreErrorsInXmlEqual(CoreXmlBlob oldBlob, CoreXmlBlob newBlob)
      {
         if( oldBlob == null || newBlob == null || oldBlob.Length == 0 || newBlob.Length == 0 )
         {
            throw new ArgumentException( "Only non empty sequences are checked" );
         }

         XmlTextReader newReader = newBlob.GetXmlReader();
         XmlTextReader oldReader = oldBlob.GetXmlReader();
         bool isErrorInXmlOld = oldReader.ReadToFollowing("Messages");
         bool isErrorInXmlNew = newReader.ReadToFollowing("Messages");

         if (isErrorInXmlOld.Equals(isErrorInXmlNew))
         {
            // The loop ends with true only when both readers run out of Msg elements at the same
            // time.
            while (true)
            {
               isErrorInXmlOld = oldReader.ReadToFollowing("Msg");
               isErrorInXmlNew = newReader.ReadToFollowing("Msg");
               if (isErrorInXmlOld || isErrorInXmlNew)
               {
                  if (!(isErrorInXmlOld && isErrorInXmlNew))
                  {
                     return false;
                  }

                  MemberID oldPath = new MemberID(oldReader["Path"]);
                  MemberProperty oldColumn = oldReader.ParseEnum<MemberProperty>("Column");
                  CompilerMessage oldCompMsg = ReadMessage(oldReader);

                  MemberID newPath = new MemberID(newReader["Path"]);
                  MemberProperty newColumn = newReader.ParseEnum<MemberProperty>("Column");
                  CompilerMessage newCompMsg = ReadMessage(newReader);

                  if (oldPath != newPath)
                  {
                     return false;
                  }

                  if (oldColumn != newColumn)
                  {
                     return false;
                  }

                  if (!oldCompMsg.EqualsText(newCompMsg))
                  {
                     return false;
                  }
               }
               else
               {
                  return true;
               }
            }
         }
         return false;
      }

      private void GetFreeVersionElement(IDeclaration declaration)
      {
         // A null setting counts as true, as in StoreRoot.
         var createNewRootVersion = m_StorageManager.CreateNewRootVersion ?? true;

         // createNewRootVersion false: no new free version element, but the element must be moved back to the
         //                             start element. Otherwise if we have 2 consecutive transactions with
         //                             at least one switch to editmode rollback, we hit BRIVOBEX-12858
         if (createNewRootVersion && !BlockInterfaceContext.IsProjectConvertActive && !declaration.IsInstanceDB) // BRIVOBEX-12842
        {
          m_VersionElementWorkflowHandler.GetFreeVersionElement( declaration.StorageManager, null, true );
        }
      }

      /// <summary>
      /// Replaces only the four masked flags in the declaration's compile state; for example a
      /// state carrying only HasValidWarningsOnly sets both valid-warning flags and clears
      /// HasErrorMessage and MightBeExternalAccessibleBlockInterface.
      /// </summary>
      private static void UpdateCompileState( InterfaceState state, IDeclaration declaration )
      {
         state = UpdateHasValidWarningsOnlyState( state, declaration );

         const InterfaceState mask = InterfaceState.HasErrorMessage | InterfaceState.MightBeExternalAccessibleBlockInterface | InterfaceState.HasValidWarnings | InterfaceState.HasValidWarningsOnly;
         declaration.CompileState = declaration.CompileState & ~mask | state;
      }

      private static void StoreMessages( XmlTextWriter xw, ICompileMessageInternal msg )
      {
         xw.WriteStartElement("Msg");
         xw.WriteAttribute("Path", msg.MemberID);
         xw.WriteAttribute("ID", msg.FeedbackMessageId);

         // "FeedbackResource" is not written; ReadMessage leaves the service id at the message's
         // own default when the attribute is missing.
         if (msg.ServiceId != "FeedbackResource") //default by store()
            xw.WriteAttribute("ServiceID", msg.ServiceId);

         xw.WriteAttribute("Column", msg.ColumnId);
         xw.WriteAttribute("Warn", msg.Warning);

         var param = msg.Parameters;
         // A single parameter is stored as the "param0" attribute and several as Param child
         // elements, the two forms ReadMessage distinguishes.
         if (param != null && param.Length > 0)
         {
            if (param.Length == 1)
            {
               xw.WriteAttribute("param0", param[0]);
            }
            else
            {
               foreach (var p in param)
               {
                  xw.WriteStartElement("Param");
                  xw.WriteAttribute("info", p);
                  xw.WriteEndElement();
               }
            }
         }
         xw.WriteEndElement();
      }

      private static InterfaceState UpdateHasValidWarningsOnlyState( InterfaceState state, IDeclaration decl )
      {
         // HasValidWarningsOnly alone gains HasValidWarnings; both flags together lose
         // HasValidWarningsOnly; in those two cases and for HasValidWarnings alone the block is
         // set to the COSleepyMake level.
         switch (state & (InterfaceState.HasValidWarnings | InterfaceState.HasValidWarningsOnly))
         {
            // State contains valid warning messages only, so we add the HasValidWarnings flag to the state.
            case InterfaceState.HasValidWarningsOnly:
               state |= InterfaceState.HasValidWarnings;
               break;
            // Both flags are set, so we clear the HasValidWarningsOnly flag; the message icon on the block has to be updated.
            case InterfaceState.HasValidWarnings | InterfaceState.HasValidWarningsOnly:
               state &= ~InterfaceState.HasValidWarningsOnly;
               MakeUtilities.SetMakeLevel(decl.CoreObject, MakeLevel.COSleepyMake, true);
               break;
            case InterfaceState.HasValidWarnings:
               MakeUtilities.SetMakeLevel(decl.CoreObject, MakeLevel.COSleepyMake, true);
               break;
         }

         return state;
      }

      /// <summary>
      /// Loads the messages stored on the real root into the error store; force reloads even when
      /// the undo version is unchanged.
      /// </summary>
      public void ReadMessages( bool force = false )
      {
         var errorStore = m_StorageManager.ErrorStore;
         var realRoot = m_StorageManager.RealRootObject;

         // on successively compiling we may have read=null (see BRIVOBEX-12182)
         if (realRoot == null)
            return;

         var blob = realRoot.GetRootData().ErrorStore;
         XmlReader xmlReader = ModelHelper.GetExXmlReader( blob );
         // A missing blob or a wrong root element leaves the error store empty.
         if (xmlReader == null || xmlReader.Name != "Messages")
         {
            errorStore.ResetErrorStore( true ); // need empty error storage!
            //the root xml might be emtpy and thus no reader (startpage test)
            return;
         }

         // The stored undo version is compared with the error store's; without force an equal
         // value means the loaded messages are current.
         int undoVersion = xmlReader.ParseIntAttribute("UndoVersion");
         // Unless forced (the initial read), an unchanged undo version means the stored messages are
         // already loaded.
         if (!force && errorStore.UndoVersion == undoVersion)
            return; // have no changes!

         errorStore.PrepareReload();
         foreach (var name in xmlReader.EnumerateSubElements())
         {
            if (name == "Msg")
            {
               var path = new MemberID(xmlReader["Path"]);
               var column = xmlReader.ParseEnum<MemberProperty>( "Column" );
               var msg = ReadMessage( xmlReader );

               errorStore.Set( path, column, msg, BlockInterfaceContext.IsUndoActive);
               // During undo, outside the forced read and not for instance DBs, a
               // MsgTypeDependencyNoLongerExists message clears the block link of the line's type
               // when that type no longer references a named value type.
               if (!force && BlockInterfaceContext.IsUndoActive && msg.FeedbackMessageId == "MsgTypeDependencyNoLongerExists" && 
                  !m_StorageManager.Declaration.IsInstanceDB)
               {
                  // Undo changed a type to NamedValueType :-( revert to non NamedValue :O  --> reset to output of version element will never match with
                  // the compiled input version element, because the dependency will never exist again, but we still compile against that wrong signature
                  var line = m_StorageManager.Declaration.LookupPath(path);
                  if(line != null && !line.TypeData.ReferencesNamedValueType)
                     line.TypeData.UpdateBlock(null, line.TypeData.LibBlockRef);
               }
            }
            else
            {
               xmlReader.Skip();
            }
         }
         // Records the undo version read so the next unforced call can skip an unchanged blob.
         errorStore.Reloaded( undoVersion );
      }

      /// <summary>
      /// The messages of the column that the root part's object keeps stored (read without its declaration, as for an
      /// external type); null where it keeps none.
      /// </summary>
      public static IDictionary<ErrorKey, ICompileMessage> ReadMessages( IXmlPartRoot rootPart, MemberProperty column )
      {
         // Reads the messages straight from the part's root data without the error store; only
         // messages of the requested column are kept, keyed by column and path, and a later
         // duplicate replaces an earlier one.
         var blob = rootPart.PartCoreObject.GetRootData().ErrorStore;
         XmlReader xmlReader = ModelHelper.GetExXmlReader( blob );
         if (xmlReader == null || xmlReader.Name != "Messages")
            return null;

         var messages = new Dictionary<ErrorKey, ICompileMessage>();
         foreach (var name in xmlReader.EnumerateSubElements())
         {
            if (name == "Msg")
            {
               var path = new MemberID(xmlReader["Path"]);
               var msgColumn = xmlReader.ParseEnum<MemberProperty>( "Column" );
               var msg = ReadMessage( xmlReader );
               if (msgColumn == column)
                  messages[new ErrorKey(column, path)] = msg;
            }
            else
            {
               xmlReader.Skip();
            }
         }
         return messages;
      }

      /// <summary>
      /// Builds a message from its ID, optional service id, warning marker and parameters.
      /// </summary>
      private static CompilerMessage ReadMessage( XmlReader reader )
      {
         CompilerMessage msg = new CompilerMessage(reader["ID"]);
         if (reader["ServiceID"].IsNotEmpty())
            msg.ServiceId = reader["ServiceID"];

         // Any non-empty "Warn" value marks the message as a warning.
         if (reader["Warn"].IsNotEmpty())
            msg.Error = false;

         // With "param0" the message has exactly one parameter and no Param children, so Read just
         // steps past the element; otherwise Param children are collected and an empty list leaves
         // Parameters unset.
         if (reader["param0"] != null)
         {
            msg.Parameters = new[] { reader["param0"] };
            reader.Read();
         }
         else
         {
            var parameters = new List<string>(4);
            foreach (var name in reader.EnumerateSubElements())
            {
               if (name == "Param")
                  parameters.Add( reader["info"] );
               reader.Skip();
            }
            if (parameters.Count != 0)
               msg.Parameters = parameters.ToArray();
         }
         return msg;
      }
#endregion

      /// <summary>
      /// Parts without a root attribute name save the blob as their own payload; the others keep it
      /// in the storage root's expando attributes, where CreateReader looks for it.
      /// </summary>
      private static void StoreExtensionBlob(XmlExtensionPart part, CoreXmlBlob blob)
      {
         var rootAttrName = part.RootAttrName;
         if (rootAttrName == null)
         {
            StoreBlob(part, blob);
         }
         else
         {
            var rootAttrSet = part.StorageRootPart.PartCoreObject.GetExpandoAttributes();
            // A null blob clears the blob, its CRC and its undo version attributes together.
            if (blob == null)
            {
               rootAttrSet.SetAttribute(rootAttrName, null);
               rootAttrSet.SetAttribute(rootAttrName + "CRC", null);
               rootAttrSet.SetAttribute(rootAttrName + "UndoVersion", null);
            }
            else
            {
               rootAttrSet.SetAttribute(rootAttrName, blob);
               rootAttrSet.SetAttribute(rootAttrName + "UndoVersion", part.UndoHistoryVersion);
               // Only ProjectLib parts store a CRC32 checksum computed over the blob's binary
               // stream, so equal content gives an equal checksum across versions.
               if (part.Kind == InterfacePartKind.ProjectLib)
               {
                  var stream = blob.GetStream(BlobMode.ReadBinary);
                  // This is because the CoreOjbect.CRC is the crc of an uncanonicalized xml with time delta, so the storage container crc would
                  // have different values for the same block in different versions.  Introduced for DB-projects but could also be used for PEC.
                  var crc = Siemens.Welrator.Lang.Toolbox.Algoritm.CRC32.Calculator.ComputeChecksum(stream);
                  rootAttrSet.SetAttribute(rootAttrName + "CRC", crc);
               }
            }
         }
      }

      /// <summary>
      /// Every own-payload blob, whether for roots, parts or extension parts, is saved through
      /// ModelHelper.SavePayload.
      /// </summary>
      private static void StoreBlob(IXmlPartBase part, CoreXmlBlob blob)
      {
         ModelHelper.SavePayload( part.PartCoreObject, blob );
      }
      #endregion
   }
}
