using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.XPath;
using Siemens.Welrator.Lang.BlockInterface.CopyPaste;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess;
using Siemens.Welrator.Lang.IPI.Common;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;
using Siemens.Welrator.PlcLanguages.IPI.Utilities;
using Siemens.Welrator.PlcLanguages.InterfaceEditor.CopyPaste;
using Siemens.Automation.CommonServices.Browsing;
using Siemens.Automation.CommonServices.Browsing.Types;
using Siemens.Automation.Metadata;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics;
using System.Windows.Forms;



namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
   /// <summary>
   /// A member of the Ipi structure. Represents any member, from basetype through STRUCT itself to any single member in the structure or array
   /// </summary>
   [DebuggerDisplay("member={this.Name}  type={this.TypeData.DisplayName}  children={Children.ChildrenCount}")]
   internal class IpiMember : IpiMemberBase, IIpiMember
      , IClipboardSource, IWorkingContextProvider, IEquatable<IpiMember>
   {
      #region data
      public const string AggregatedElementsName = "PlcLanguages.BlockInterface.AggregatedElements";
      public const string AggregatedContainersRelation = "PlcLanguages.BlockInterface.AggregatedContainers";

      /// <summary>
      /// The child container
      /// </summary>
      private IpiMemberContainerBase m_Children;

      private readonly IpiMemberDirectComment m_MemberDirectComment;
      private IpiMemberFlags m_Flags;
      private string m_Name;

      /// <summary>
      /// Own flag only. IsHmiVisible combines it with all ancestors.
      /// </summary>
      private bool m_IsHmiVisible;

      /// <summary>
      /// Own flag only. IsHmiReadonly combines it with all ancestors.
      /// </summary>
      private bool m_IsHmiReadonly;

      //cache in member for performance
      private IPropertyContainer m_PropertyContainer;
      #endregion

      #region properties

      public override IpiMemberContainerBase Children
      {
         get { return m_Children; }
      }


      /// <summary>
      /// The Id of this member
      /// </summary>
      public uint Id { get; private set; }

      //The next member shall only be accessed for conversions, like persistence.
      internal IpiMemberDirectComment MemberDirectComment
      {
         get { return m_MemberDirectComment; }
      }
      /// <summary>
      /// add a comment text in a specific language to this ipimember
      /// </summary>
      /// <param name="culture"> CultureInfo locale name (e.g.: de, en-US)</param>
      /// <param name="comment">The comment text</param>
      public void AddComment(string culture, string comment)
      {
         if (string.IsNullOrEmpty(culture))
         {
            throw new ArgumentException("Invalid language key!", "culture");
         }

         if (string.IsNullOrEmpty(comment))
         {
            return; //adding empty comments is not wanted
         }

         MemberDirectComment.AddComment(culture, comment);
      }

      /// <summary>
      /// Member flags. Stores mainly 'this' detection results
      /// </summary>
      public IpiMemberFlags Flags
      {
         get
         {
            // Computed once on first access. The Initialized bit stops recomputation, so the
            // view's block type must be final by then.
            if ((m_Flags & IpiMemberFlags.Initialized) != IpiMemberFlags.Initialized)
            {
               m_Flags |= IpiMemberFlags.Initialized;

               // In an ArrayDB each depth-1 member is flagged as ThisMember, and Name then reports
               // THIS instead of its stored name.
               if (IpiMemberView.BlockType == IpiBlockType.ArrayDB)
               {
                  //ArrayDB container: All single elements are handled as monop blocks
                  if (IpiMemberID.Depth == 1)
                     m_Flags |= IpiMemberFlags.ThisMember;
               }
            }
            return m_Flags;
         }
      }

      /// <summary>
      /// The LocalId as read from the interface. uint.MaxValue if none was given.
      /// </summary>
      public uint LocalIdRaw { get; protected set; }

      /// <summary>
      /// The full local ID for this member. 
      /// </summary>
      public uint LocalId
      {
         get
         {
            // The top nibble marks the id kind: 4 for a member, 5 for an array element. LocalIdRaw
            // 3 gives 0x40000003, and a missing id (uint.MaxValue) gives 0xFFFFFFFF.
            if (!IsArrayElement)
               return 0x40000000 | LocalIdRaw;
            return 0x50000000 | LocalIdRaw;
         }
      }

      /// <summary>
      /// The name of this member
      /// </summary>
      public override string Name
      {
         get
         {
            if (Flags.HasAll(IpiMemberFlags.ThisMember))
               return IpiConstants.ThisMemberName;
            return m_Name;
         }
         set
         {
            m_Name = value;
         }
      }

      /// <summary>
      /// Sequence of LocalIds (the LOCAL ID PATH) describing the (complete) path to this member. 
      /// NOTE: All IDs are normalized as FULL IDS. Please check the MSB to check the ID kind. This is false for the non-normalized IDs that are available for !PLC IPIs.
      /// </summary>
      public List<uint> LocalIdPath
      {
         get
         {
            // This member gets kind 4 or 5 and its ancestors get 2 or 3. Array elements use their
            // absolute index instead of LocalIdRaw. Raw 7 inside a struct with raw 2 gives
            // [0x20000002, 0x40000007] after the reverse.
            uint id = IsArrayElement ? (0x50000000 | ArrayIpiMemberContainer.MakeAbsoluteIndex((IpiArrayMember)this)) : (0x40000000 | LocalIdRaw);
            var res = new List<uint> { id };
            for (var curr = Parent; curr != null; curr = curr.Parent)
            {
               IpiMember currIpiMember = curr as IpiMember;
               // Parents that are not IpiMember, such as the view, add nothing to the path.
               if (currIpiMember != null)
               {
                  uint currId = currIpiMember.IsArrayElement ? (0x30000000 | ArrayIpiMemberContainer.MakeAbsoluteIndex((IpiArrayMember)currIpiMember)) : (0x20000000 | currIpiMember.LocalIdRaw);
                  res.Add(currId);
               }
            }
            res.Reverse();
            return res;
         }
      }


      /// <summary>
      /// Pointer to the type of this member
      /// </summary>
      public IpiTypeData TypeData { get; private set; }


      /// <summary>
      /// is this member visible on HMI?
      /// </summary>
      public bool IsHmiVisible
      {
         get
         {
            // Visible only if every ancestor is visible. This is re-evaluated up to the root on
            // each access.
            bool res = m_IsHmiVisible;
            IpiMember thisParent = Parent as IpiMember;
            if (thisParent != null)
            {
               res &= thisParent.IsHmiVisible;
            }
            return res;
         }
         protected set { m_IsHmiVisible = value; }
      }

      /// <summary>
      /// Is this member read-only?
      /// </summary>
      public bool IsHmiReadonly
      {
         get
         {
            // Read-only as soon as any ancestor is read-only.
            bool res = m_IsHmiReadonly;
            IpiMember thisParent = Parent as IpiMember;
            if (thisParent != null)
            {
               res |= thisParent.IsHmiReadonly;
            }
            return res;
         }
         protected set { m_IsHmiReadonly = value; }
      }

      /// <summary>
      /// is this member accessible from HMI position of view?
      /// </summary>
      public bool IsHmiAccessible
      {
         get { return true; }
      }


      /// <summary>
      /// relative bit offset, relative to the parent structure.
      /// </summary>
      public int RelativeBitoffset { get; protected set; }

      /// <summary>
      /// Element bitsize for Arrays
      /// </summary>
      public int ElementBitsize { get; protected set; }

      /// <summary>
      /// Padded bitsize for any member. In case of External Type members, and non-STRUCT complex members, the element and the padded bitsize are identical.
      /// </summary>
      public int CompleteBitsize { get; protected set; }

      /// <summary>
      /// Creates the full path from the WELRATOR root to this member.
      /// </summary>
      public string PathToRoot
      {
         get
         {
            var res = new List<string>();

            IpiMember thisMember = this;
            while (thisMember != null)
            {
               // Base members are left out of the path.
               if (!thisMember.IsBase)
                  res.Add(thisMember.QuotedName);
               thisMember = thisMember.Parent as IpiMember;
               // An element's parent array is skipped, so that level appears only through the
               // element's own name.
               if (thisMember != null && thisMember.TypeData.IsArray)
                  thisMember = thisMember.Parent as IpiMember;

            }

            res.Reverse();

            return string.Join(".", res);
         }
      }

      /// <summary>
      /// determine the TOTAL MEMBER ID directly from the interface file. using the member ID tree structure.
      /// needed for the member structure data infrastructure.
      /// </summary>
      public virtual MSDMemberId IpiMemberID
      {
         get
         {
            IpiMember thisParent = Parent as IpiMember;
            // The topmost member starts the id path and each level below appends its own Id, so
            // Depth counts IpiMember levels.
            if (thisParent == null)
            {
               return new MSDMemberId(Id);
            }

            return thisParent.IpiMemberID.AppendId(Id);
         }
      }
      #endregion

      #region construction

      /// <summary>
      /// Recursively create a member tree from XML via XPathNavigator.
      /// </summary>
      /// <param name="memberNavigator">current XML node as XPathNavigator</param>
      /// <param name="ipiMemberParent">Parent IpiMember (inside the tree)</param>
      public static IpiMember FromXml(XPathNavigator memberNavigator, IpiMemberBase ipiMemberParent)
      {
         //read all needed data from the XML

         if (memberNavigator == null)
         {
            throw new ArgumentNullException("memberNavigator");
         }

         if (ipiMemberParent == null)
         {
            throw new ArgumentNullException("ipiMemberParent");
         }

         string name = memberNavigator.GetAttribute("Name", string.Empty);
         string dt = memberNavigator.GetAttribute("Datatype", string.Empty);

         uint? id = null;
         uint? localId = null;
         // -1 marks a value that was not given. These are checked after the attribute loop.
         int relativeOffset = -1;
         int paddedBitsize = -1;
         int elementBitsize = -1;
         bool hmiVisible = true;
         bool hmiReadonly = false;
         Guid versionGuid = Guid.Empty;
         Guid typeGuid = Guid.Empty;
         string originalName = "";

         //attributes
         foreach (XPathNavigator attributeNavigator in
            memberNavigator.Select("ipi:AttributeList/*", IpiNamespaceResolver.Instance))
         {
            string attributeName = attributeNavigator.GetAttribute("Name", string.Empty);
            switch (attributeName)
            {
               case "Id":
                  // Convert throws on non-numeric or out-of-range text, which aborts the import.
                  id = Convert.ToUInt32(attributeNavigator.Value);
                  break;
               case "LocalId":
                  localId = Convert.ToUInt32(attributeNavigator.Value);
                  break;
               case "HmiVisible":
               // Both names set the same flag. If both are present, the later one wins.
               case "ExternalVisible":
                  hmiVisible = Convert.ToBoolean(attributeNavigator.Value);
                  break;
               case "HmiReadonly":
                  hmiReadonly = Convert.ToBoolean(attributeNavigator.Value);
                  break;
               case "ExternalWritable":
                  // ExternalWritable is the inverse of HmiReadonly. When both appear, the later
                  // one wins.
                  hmiReadonly = !Convert.ToBoolean(attributeNavigator.Value);
                  break;
               case "VersionGuid":
                  versionGuid = new Guid(attributeNavigator.Value);
                  break;
               case "TypeGuid":
                  typeGuid = new Guid(attributeNavigator.Value);
                  break;
               case "OriginalPartName":
                  originalName = attributeNavigator.Value;
                  break;
               case "RelativeBitoffset":
                  relativeOffset = Convert.ToInt32(attributeNavigator.Value);
                  if (relativeOffset < 0)
                  {
                     throw new IpiImportException("Negative relative offset on member: " + name);
                  }
                  break;
               case "ElementBitsize":
                  elementBitsize = Convert.ToInt32(attributeNavigator.Value);
                  break;
               case "PaddedBitsize":
                  paddedBitsize = Convert.ToInt32(attributeNavigator.Value);
                  if (paddedBitsize < 0)
                  {
                     throw new IpiImportException("Negative padded bitsize on member: " + name);
                  }
                  break;
               default:
                  // Any unknown attribute aborts the whole import.
                  throw new InvalidOperationException(@"attribute unknown: [" + attributeName + @"]");
            }
         }

         // null value check
         if (!id.HasValue || id.Value == 0)
         {
            throw new IpiImportException("No Id given: " + name);
         }
         if (relativeOffset == -1)
         {
            throw new IpiImportException("No relative offset: " + name);
         }
         if (paddedBitsize == -1 && elementBitsize == -1)
         {
            throw new IpiImportException("No padded bitsize: " + name);
         }

         //special PHYS checks

         if (!IpiMemberView.DisablePlcLevelChecks)
         {
            // Plus PLC requires a LocalId, while Classic PLC forbids one.
            if (ipiMemberParent.IpiMemberView.BelowPlusPLC && !localId.HasValue)
            {
               throw new IpiImportException("No LocalId given: " + name);
            }

            if (ipiMemberParent.IpiMemberView.BelowClassicPLC && localId.HasValue)
            {
               throw new IpiImportException("LocalId on Classic-PLC forbidden: " + name);
            }
         }

         //grab info from parent
         IpiMember ipiMemberParentMember = ipiMemberParent as IpiMember;
         // Parent restrictions are also written into the member's own flags. Top-level members
         // have the view as parent and inherit nothing.
         if (ipiMemberParentMember != null)
         {
            if (ipiMemberParentMember.IsHmiReadonly)
               hmiReadonly = true;
            if (!ipiMemberParentMember.IsHmiVisible)
               hmiVisible = false;
         }

         // Resolved before construction, because the constructor picks the children container from
         // the type data.
         IpiTypeData typeData = IpiTypeData.FromString(dt, ipiMemberParent.IpiMemberView.GetExternalType, versionGuid, typeGuid, originalName);

         // Id 49 or uint.MaxValue makes this the Base member, named Base whatever the XML says. A
         // missing LocalId is stored as uint.MaxValue.
         var res = new IpiMember(id.Value, ipiMemberParent, IsBaseId(id.Value) ? IpiConstants.BaseMemberName : name, typeData)
         {
            LocalIdRaw = localId ?? uint.MaxValue,
            IsHmiVisible = hmiVisible,
            IsHmiReadonly = hmiReadonly,
            ElementBitsize = elementBitsize,
            CompleteBitsize = paddedBitsize == -1 ? elementBitsize : paddedBitsize,
            RelativeBitoffset = relativeOffset
         };

         // Children are built depth first and attached before this member's comments are read.
         foreach (XPathNavigator child in memberNavigator.Select("ipi:Member", IpiNamespaceResolver.Instance))
         {
            IpiMember childMember = FromXml(child, res);
            res.AddMember(childMember);
         }

         //read comments
         foreach (XPathNavigator commentNavigator in memberNavigator.Select("ipi:Comment/*", IpiNamespaceResolver.Instance))
         {
            // A comment without Lang yields an empty string here, and AddComment then throws.
            string lang = commentNavigator.GetAttribute("Lang", string.Empty);
            string comment = commentNavigator.Value;
            res.AddComment(lang, comment);
         }
         //Sanity check
         if (res.TypeData.IsAnyStruct && paddedBitsize == -1)
         {
            throw new IpiImportException("No PaddedBitsize given for non-elementary interface member: " + name);
         }
         // Multi-instance arrays need no element bitsize.
         if (res.TypeData.IsArray && !res.IsMultiInstanceMember() && elementBitsize == -1)
         {
            throw new IpiImportException("Array must have element bitsize: " + name);
         }

         return res;
      }

      /// <summary>
      /// Update comments of matching members from the passed xml member node.
      /// The node must have the exact tree structure (equal to the model tree) that shall be updated.
      /// </summary>
      public static void UpdateCommentFromXml(XPathNavigator memberNavigator, IpiMemberBase ipiMemberParent)
      {
         //read all needed data from the XML

         if (memberNavigator == null)
         {
            throw new ArgumentNullException("memberNavigator");
         }

         if (ipiMemberParent == null)
         {
            throw new ArgumentNullException("ipiMemberParent");
         }

         string name = memberNavigator.GetAttribute("Name", string.Empty);

         // Members are matched by name and the first match wins. A name that is not found skips
         // its whole XML subtree.
         IpiMember member = ipiMemberParent.Children.FirstOrDefault(m => m.Name == name);
         if (member == null)
         {
            return;
         }

         foreach (XPathNavigator child in memberNavigator.Select("ipi:Member", IpiNamespaceResolver.Instance))
         {
            UpdateCommentFromXml(child, member);
         }

         // Cleared first so removed languages disappear and old entries cannot clash with new ones
         // in the default/language check.
         member.MemberDirectComment.Clear();
         //read comments
         foreach (XPathNavigator commentNavigator in memberNavigator.Select("ipi:Comment/*", IpiNamespaceResolver.Instance))
         {
            string lang = commentNavigator.GetAttribute("Lang", string.Empty);
            string comment = commentNavigator.Value;
            member.AddComment(lang, comment);
         }
      }

      private void AddMember(IpiMember childMember)
      {
         Children.AddMember(childMember);
      }

      /// <summary>
      /// construct an instance of IpiMember. Warning! The ctor does NOT update the ParentModifiedStamp of top! use the DbIpiTweaks to do this after loading
      /// </summary>
      /// <param name="parent">parent member of this member.</param>
      /// <param name="name">name of the instance.</param>
      /// <param name="td">data type of the instance.</param>
      /// <param name="doInitChildren">must make sense - that is for external types -> children get initialized ONLY if doInitChildren is true, for all other types always</param>
      protected IpiMember(IpiMemberBase parent, string name, IpiTypeData td, bool doInitChildren = true)
         : base(parent)
      {
         // TypeData must be set before InitChildrenCollection, which depends on it.
         if (null == td)
            throw new ArgumentNullException("td");

         if (string.IsNullOrEmpty(name))
            throw new ArgumentException("name mustn't be neither null nor empty");

         m_Name = name;
         TypeData = td;

         m_MemberDirectComment = new IpiMemberDirectComment(this);

         // With doInitChildren false, Children stays null until the caller assigns it, as Clone
         // does.
         if (doInitChildren)
            InitChildrenCollection();
      }

      /// <summary>
      /// construct an instance of IpiMember. Warning! The ctor does NOT update the ParentModifiedStamp of top! use the DbIpiTweaks to do this after loading
      /// </summary>
      /// <param name="id">tag id of the instance.</param>
      /// <param name="parent">parent member of this member.</param>
      /// <param name="name">name of the instance.</param>
      /// <param name="td">data type of the instance.</param>
      /// <param name="doInitChildren">must make sense - that is for external types -> children get initialized ONLY if doInitChildren is true, for all other types always</param>
      protected IpiMember(uint id, IpiMemberBase parent, string name, IpiTypeData td, bool doInitChildren = true)
         : this(parent, name, td, doInitChildren)
      {
         // Assigned after the chained constructor, so Id and IsBase still hold defaults while the
         // children container is created.
         Id = id;
         IsBase = IsBaseId(id);
      }
      #endregion construction

      #region construction clone

      /// <summary>
      /// a direct clone.
      /// </summary>
      public static IpiMember ReassignParent(IpiMember member, IpiMember newParent)
      {
         return member.Clone(newParent);
      }

      #endregion construction clone

      /// <summary>
      /// Returns true if the member is (or is part of) an array element
      /// </summary>
      public virtual bool IsArrayElement
      {
         get
         {
            return false; /* IpiArrayMember sets this TRUE! */
         }
      }

      /// <summary>
      /// Returns TRUE if the member is/is a member of the pseudo BASE member
      /// </summary>
      public bool IsBase { get; private set; }

      private void InitChildrenCollection()
      {
         // Order matters: arrays first, then external types, then struct elements of an array of
         // structs, otherwise a plain container.
         if (TypeData.IsArray)
         {
            m_Children = new ArrayIpiMemberContainer(this);
            return;
         }

         if (TypeData.IsExternalType)
         {
            m_Children = new ExternalTypeMemberContainer(this, TypeData.ExternalType);
            return;
         }

         // Assumes an array element's parent holds an ArrayIpiMemberContainer.
         if (IsArrayElement && TypeData.IsStructured && ((ArrayIpiMemberContainer)Parent.Children).AosChildrenCount > 0)
         {
            m_Children = new ArrayOfStructMemberContainer(this, (IpiMember)Parent);
            return;
         }

         m_Children = new IpiMemberContainer(this);
      }

      private static bool IsBaseId(uint id)
      {
         // The Base pseudo member is recognised by id 49 or by uint.MaxValue.
         return (id == IpiConstants.BaseMemberId || id == uint.MaxValue);
      }

      #region VelvoTroLanguageObject

      public override object GetService(Type serviceType)
      {
         if (serviceType == typeof(IPropertyContainer))
         {
            // Only the property container is cached. Every other service object is created anew
            // per request.
            return m_PropertyContainer ??
                   (m_PropertyContainer = new BrowsableIpiMemberPropertyContainer(this));
         }
         if (serviceType == typeof(IMemberCopyData))
         {
            //create copydata only on demand
            return
               new MemberCopyData(MemberStructureDataUsingIPIMember.Create(this, MsdViewElements.Editor));
         }
         if (serviceType == typeof(IClipboardSource))
         {
            return this;
         }
         if (serviceType == typeof(IWorkingContextProvider))
         {
            return this;
         }
         if (serviceType == typeof(IStructureItem))
         {
            return new UnifiedStructureItem(MemberStructureDataUsingIPIMember.Create(this, MsdViewElements.StructureItem));
         }
         if (serviceType == typeof(IBrowsable))
         {
            return UnifiedBrowsable.CreateBrowsableMember(MemberStructureDataUsingIPIMember.Create(this, MsdViewElements.Browsable));
         }
         if (serviceType == typeof(IModelAccess))
         {
            // IModelAccess is served by the same structure item type as IStructureItem.
            return new UnifiedStructureItem(MemberStructureDataUsingIPIMember.Create(this, MsdViewElements.StructureItem));
         }

         return null;
      }

      #endregion

      /// <summary>
      /// Get the list of IPI Names from the root of the IpiTree (exclusive) to the parent of this member (inclusive)
      /// </summary>
      public IList<string> GetNamePath()
      {
         List<string> result = new List<string>();
         // Root-first names of the ancestors, stopping at the view. This member's own name is not
         // included.
         for (var tmp = Parent; tmp != null; tmp = tmp.Parent)
         {
            if (tmp is IpiMemberView)
               break;

            result.Add(tmp.Name);
         }

         result.Reverse();

         return result;
      }

      /// <summary>
      /// the member name relative to the ipi member view
      /// </summary>
      public virtual string RelativeName
      {
         get { return Name; }
      }

      /// <summary>
      /// Returns true if this member denotes a multi-instance member. Affects handling of LocalIds in PLC conversion.
      /// </summary>
      public bool IsMultiInstanceMember()
      {
         if (TypeData.IsExternalType)
         {
            // Only FB, FBT and SFB external types count as multi-instances.
            switch (TypeData.ExternalType.BlockType)
            {
               case IpiBlockType.FB:
               case IpiBlockType.FBT:
               case IpiBlockType.SFB:
                  return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Searches the path towards the root down for multi-instance member and returns it, or Null if the member is not part of a multi-instance member
      /// </summary>
      public IpiMember GetMultiInstanceMember()
      {
         IpiMember theMember = null;
         // Starts with this member itself, and the nearest multi-instance upward wins.
         for (IpiMember member = this; member != null && theMember == null; member = member.Parent as IpiMember)
         {
            if (member.IsMultiInstanceMember())
            {
               theMember = member;
            }
         }
         return theMember;
      }

      #region IClipBoardSource

      bool IClipboardSource.CanCut
      {
         // Cutting is not offered, and ProvideCutData throws if called anyway.
         get { return false; }
      }

      bool IClipboardSource.CanCopy
      {
         get { return true; }
      }

      void IClipboardSource.ProvideCopyData(IFormatterCache formatterCache, bool byRef)
      {
         if (formatterCache == null)
         {
            throw new ArgumentNullException("formatterCache");
         }
         FillFormatterCache(formatterCache);
      }

      void IClipboardSource.ProvideCutData(IFormatterCache formatterCache, bool byRef)
      {
         throw new NotSupportedException();
      }

      DragDropEffects IClipboardSource.DoBeginDrag(IFormatterCache formatterCache)
      {
         if (formatterCache == null)
         {
            throw new ArgumentNullException("formatterCache");
         }
         // Copy data is filled before the drag effects are offered.
         FillFormatterCache(formatterCache);
         return DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link;
      }

      private void FillFormatterCache(IFormatterCache formatterCache)
      {
         var formatter = formatterCache.GetWritableFormatter(typeof(IIndependentFormatter)) as IIndependentFormatter;
         // A cache without a writable IIndependentFormatter is rejected.
         if (null == formatter)
         {
            throw new ArgumentNullException("formatterCache");
         }
         //IpiMember is direct IDataProvider of DataSourceCopyData === MemberCopyData
         CopyHelper.Copy(formatter, (IMemberCopyData)GetService(typeof(IMemberCopyData)), false);
      }
      #endregion IClipBoardSource

      #region IWorkingContextProvider implementation

      IWorkingContext IWorkingContextProvider.WorkingContext
      {
         // Delegated to the view, which must provide IWorkingContextProvider.
         get { return ((IWorkingContextProvider)IpiMemberView.GetService(typeof(IWorkingContextProvider))).WorkingContext; }
      }

      #endregion

      public virtual IpiMember Clone(IpiMember newParent)
      {
         // Children are not built here but cloned from this member's container below. The name
         // comes from the Name getter, so a ThisMember's clone stores THIS.
         var member = new IpiMember(Id, newParent, Name, TypeData, false);
         member.LocalIdRaw = LocalIdRaw;
         member.RelativeBitoffset = RelativeBitoffset;
         member.ElementBitsize = ElementBitsize;
         member.CompleteBitsize = CompleteBitsize;
         // The effective values are copied, so restrictions inherited from the old parent become
         // the clone's own.
         member.IsHmiReadonly = IsHmiReadonly;
         member.IsHmiVisible = IsHmiVisible;

         // Comment expands a default comment per used culture, so the clone holds language-tagged
         // comments instead.
         foreach (var comment in MemberDirectComment.Comment)
         {
            member.AddComment(comment.Key, comment.Value);
         }

         member.m_Children = Children.Clone(member);
         return member;
      }

      #region ToString

      public override string ToString()
      {
         // The text is the member id path.
         return IpiMemberID.ToString();
      }

      /// <summary>
      ///   Returns the languages for which the comment contains values.
      /// </summary>
      public IEnumerable<string> CommentLanguages
      {
         get { return Comments.Keys; }
      }

      /// <summary>
      /// Gets all comments of the ipi-member.
      /// </summary>
      public IDictionary<string, string> Comments
      {
         // Unlike MemberDirectComment, this goes through IpiCommentsProvider for the supported
         // cultures.
         get { return IpiCommentsProvider.GetCommentsForSupportedCultures(this); }
      }

      public string GetComment(string culture)
      {
         return IpiCommentsProvider.GetCommentTextForCulture(this, culture);
      }

      /// <summary>
      /// Returns true if ((Children of) this member is inside (any) external type or STRUCT)
      /// </summary>
      public bool InsideExternalOrStruct
      {
         get
         {
            // Top-level members are never inside a struct or external type.
            if (IpiMemberID.Depth == 1)
               return false;

            var par = Parent as IpiMember;
            if (par == null)
               return false;

            return par.TypeData.IsExternalType || par.TypeData.IsAnyStruct || par.InsideExternalOrStruct;
         }
      }

      /// <summary>
      /// Returns true if ((Children of) this member is inside (any) STRUCT)
      /// </summary>
      public bool InsideStruct
      {
         get
         {
            if (IpiMemberID.Depth == 1)
               return false;

            var par = Parent as IpiMember;
            if (par == null)
               return false;

            return par.TypeData.IsAnyStruct || par.InsideStruct;
         }
      }

      public bool Equals(IpiMember other)
      {
         if (other == null)
            return false;

         // Equal means the same view and the same id path. The hash uses only the id path, which
         // equal members share.
         if (!IpiMemberView.Equals(other.IpiMemberView))
            return false;

         return IpiMemberID.Equals(other.IpiMemberID);
      }

      public override bool Equals(object obj)
      {
         IpiMember other = obj as IpiMember;
         return other != null && Equals(other);
      }

      public override int GetHashCode()
      {
         return IpiMemberID.GetHashCode();
      }
      #endregion
   }

}
