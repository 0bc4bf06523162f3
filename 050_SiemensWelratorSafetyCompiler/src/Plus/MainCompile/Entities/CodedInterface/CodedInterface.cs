/*
 * Builds and looks up the variables of a coded block interface that mirror variables of a plain
 * interface, translating names, operand types, sections and array bounds through the injected
 * conventions object. Callers get an edit session from CreateEditSession and pass it to the
 * creating methods. Each created variable is read back from the wrapped interface by its coded
 * name, and struct or UDT members are then copied recursively through AddMember. Lookups by
 * qualified path start at the interface's top-level children and descend through child members,
 * falling back to prefixed names where the conventions allow it. Struct problems found while
 * building delete every variable of the affected block's interface and cancel the compile with a
 * warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface
{
   internal class CodedInterface : ICodedInterface
   {
      /// <summary>
      /// Wrapped coded interface; every lookup by name and the creation of edit sessions go through
      /// it.
      /// </summary>
      private readonly ICompileInterface m_CodedInterface;
      private readonly IPlainCodedVariableConventions m_CodedVariableConventions;
      /// <summary>
      /// Not null-checked; it is only dereferenced on the two struct-error paths that cancel the
      /// compile.
      /// </summary>
      private readonly ICompileFeedbackProvider m_CompileFeedback;

      public CodedInterface(ICompileInterface codedInterface, IPlainCodedVariableConventions codedVariableConventions, ICompileFeedbackProvider compileFeedback)
      {
         if (codedInterface == null)
            throw new ArgumentNullException("codedInterface");
         if (codedVariableConventions == null)
            throw new ArgumentNullException("codedVariableConventions");
         m_CodedInterface = codedInterface;
         m_CodedVariableConventions = codedVariableConventions;
         m_CompileFeedback = compileFeedback;
      }

      /// <summary>
      /// Converts the plain name, type and section, then creates the variable (plus any UDT members
      /// of plainNode) in the session, and returns it by looking the coded name up again in the
      /// wrapped interface rather than using the session's result.
      /// </summary>
      public ICompileInterfaceMember GetOrCreateCodedVariable(IVariableDefinition plainVariableDefinition, ICompileInterfaceEditSession interfaceEditSession, IFNode plainNode = null)
      {
         if (plainVariableDefinition == null)
            throw new ArgumentNullException("plainVariableDefinition");
         string codedVariableName = m_CodedVariableConventions.GetCodedVariableName(plainVariableDefinition.Name, false);
         // Every plain array becomes a hidden array whose coded element type is OT_UDT, regardless
         // of the plain element type.
         if (plainVariableDefinition.IsArray)
            CreateVariable(VariableDefinition.CreateUserHiddenArray(codedVariableName, GetCodedOperandType(TypeClass.OT_UDT), GetCodedUserArrayBounds(plainVariableDefinition.ArrayBounds), GetCodedSection(plainVariableDefinition.OperandType, plainVariableDefinition.Section)), interfaceEditSession, plainNode);
         else
            CreateVariable(VariableDefinition.CreateUserHidden(codedVariableName, GetCodedOperandType(plainVariableDefinition.OperandType), GetCodedSection(plainVariableDefinition.OperandType, plainVariableDefinition.Section)), interfaceEditSession, plainNode);
         return GetMember(codedVariableName);
      }

      /// <summary>
      /// The name comes from the plain operand type, the node and the appendix, while the section
      /// is fixed by the conventions instead of being derived from the plain variable.
      /// </summary>
      public ICompileInterfaceMember GetOrCreateVkeVariable(string vkeAppendix, TypeClass plainOperandType, ICompileInterfaceEditSession interfaceEditSession, IFNode plainNode = null)
      {
         string variableName = m_CodedVariableConventions.GetVkeVariableName(plainOperandType, plainNode, vkeAppendix);
         CreateVariable(VariableDefinition.CreateUserHidden(variableName, GetCodedOperandType(plainOperandType), m_CodedVariableConventions.SectionForVke), interfaceEditSession, plainNode);
         return GetMember(variableName);
      }

      public void InsertPlainInterface(IEnumerable<ICompileInterfaceMember> plainInterface, ICompileInterfaceEditSession interfaceEditSession)
      {
         if (plainInterface == null)
            throw new ArgumentNullException("plainInterface");
         // Members are inserted one by one in enumeration order, and each one is fully built,
         // including its struct members, before the next.
         foreach (ICompileInterfaceMember plainDataMember in plainInterface)
            Insert(plainDataMember, interfaceEditSession);
      }

      /// <summary>
      /// The first qualifier names a top-level coded variable and the rest name nested members. For
      /// example, ["a","b"] converts both names, finds coded "a" by exact name or prefixed lookup,
      /// then finds coded "b" inside it. An empty sequence makes First throw
      /// InvalidOperationException.
      /// </summary>
      public ICompileInterfaceMember GetCodedVariableFor(IEnumerable<string> qualifiers)
      {
         // Materialized so that First and Skip(1) do not run the name conversion twice.
         qualifiers = qualifiers.Select(t => m_CodedVariableConventions.GetCodedVariableName(t, false)).ToArray();
         string codedVariableName = qualifiers.First();
         ICompileInterfaceMember member = null;
         // The exact name is tried first, and the prefixed lookup is used only when no top-level
         // child has exactly this name.
         if (HasMember(codedVariableName))
            member = GetMember(codedVariableName);
         else
            member = m_CodedVariableConventions.GetPrefixedCodedCompileInterfaceMember(m_CodedInterface.Children, codedVariableName);
         if (member != null)
            member = FindDataMemberForMultiInstance(qualifiers, member);
         // Reached both when the top-level name is unknown and when any nested qualifier fails to
         // resolve.
         if (member == null)
            throw new InvalidOperationException("coded variable not found");
         return member;
      }

      /// <summary>
      /// Walks the qualifiers after the first, one child level per qualifier. With a single
      /// qualifier it returns dataMember unchanged, and it returns null at the first step that
      /// finds nothing.
      /// </summary>
      private ICompileInterfaceMember FindDataMemberForMultiInstance(IEnumerable<string> qualifiers, ICompileInterfaceMember dataMember)
      {
         foreach (string name in qualifiers.Skip(1))
         {
            ICompileInterfaceMember foundMember = dataMember.GetChildByNameOrDefault(name);
            if (foundMember == null && dataMember.HasMultiInstanceBlock)
            {
               // Direct cast, so a non-null MultiInstanceBlock that is not an IFFunctionBlock
               // throws InvalidCastException.
               IFFunctionBlock multiInstanceBlock = (IFFunctionBlock)dataMember.MultiInstanceBlock;
               // The prefixed lookup is allowed only when the instance's block is a coded library
               // block whose plain block declares that coded names carry data-type prefixes.
               if (multiInstanceBlock != null && multiInstanceBlock.HasBlockExtension && multiInstanceBlock.FBlockExtension is IFCodedLibraryBlock && multiInstanceBlock.GetFBlockExtension<IFCodedLibraryBlock>().PlainBlock.CodedVariableNamesHaveDataTypePrefixes)
               {
                  foundMember = m_CodedVariableConventions.GetPrefixedCodedCompileInterfaceMember(dataMember.Children, name);
               }
            }
            dataMember = foundMember;
            if (dataMember == null)
               break;
         }
         return dataMember;
      }

      public void InsertMultiInstanceFor(IFPlainBlock plainBlock, ICompileInterfaceEditSession interfaceEditSession)
      {
         // Static multi-instance named after the plain block and typed by its coded block. It is
         // created directly, with no section conversion and no UDT expansion.
         IVariableDefinition multiInstanceDef = VariableDefinition.CreateMultiInstance(plainBlock.FBlock.BlockName, plainBlock.CodedBlock.FBlock, TypeClass.OT_FB, Section.Static, VariableSettings.None);
         interfaceEditSession.GetOrCreate(multiInstanceDef);
      }

      public ICompileInterfaceEditSession CreateEditSession()
      {
         return m_CodedInterface.CreateEditSession();
      }

      /// <summary>
      /// Creation must come before initialization, because InitializeCodedUserVariable reads the
      /// new variable back from the interface by name.
      /// </summary>
      private void Insert(ICompileInterfaceMember plainDataMember, ICompileInterfaceEditSession interfaceEditSession)
      {
         string codedVariableName = m_CodedVariableConventions.GetCodedVariableName(plainDataMember.Name, false);
         Section codedSection = GetCodedSection(plainDataMember.TypeData.OperandType, plainDataMember.Section);
         IVariableDefinition codedVariableDefinition = GetCodedVariableDefinition(plainDataMember, codedVariableName, codedSection);
         CreateVariable(codedVariableDefinition, interfaceEditSession);
         InitializeCodedUserVariable(plainDataMember, codedVariableDefinition, interfaceEditSession);
      }

      /// <summary>
      /// Precedence is timer/counter first, then array, then a plain hidden variable. A member
      /// matching both timer/counter and array is therefore built as a multi-instance.
      /// </summary>
      private IVariableDefinition GetCodedVariableDefinition(ICompileInterfaceMember plainDataMember, string codedVariableName, Section codedSection)
      {
         if (plainDataMember.AreYouA(DataMemberContext.TimerCounter))
         {
            IFBlock multiInstanceBlock = plainDataMember.MultiInstanceBlock as IFBlock;
            // Also thrown when MultiInstanceBlock is null, since the as-cast then yields null.
            if (multiInstanceBlock == null)
               throw new ArgumentException("A used multiinstance is not a f-block");
            // A timer or counter instance is retyped to the coded counterpart of the plain block
            // it instantiates.
            IFCodedBlock codedPlainBlock = multiInstanceBlock.GetFBlockExtension<IFPlainBlock>().CodedBlock;
            return VariableDefinition.CreateMultiInstance(codedVariableName, codedPlainBlock.FBlock, GetCodedOperandType(plainDataMember.TypeData.OperandType), codedSection, VariableSettings.None);
         }
         if (plainDataMember.AreYouA(DataMemberContext.Array))
         {
            // Unlike GetOrCreateCodedVariable, the element type here is converted from the plain
            // element type.
            TypeClass arrayElementType = GetCodedOperandType(plainDataMember.TypeData.ElementType.OperandType);
            return VariableDefinition.CreateUserHiddenArray(codedVariableName, arrayElementType, GetCodedUserArrayBounds(plainDataMember), codedSection);
         }
         return VariableDefinition.CreateUserHidden(codedVariableName, GetCodedOperandType(plainDataMember.TypeData.OperandType), codedSection);
      }

      /// <summary>
      /// Lazy iterator evaluated when the definition consumes it. A dynamic dimension becomes a
      /// default ArrayBounds and a fixed one copies its limits, so dimensions [0..9] and a dynamic
      /// one yield (0,9) followed by a default bound.
      /// </summary>
      private IEnumerable<ArrayBounds> GetCodedUserArrayBounds(ICompileInterfaceMember plainDataMember)
      {
         foreach (var item in plainDataMember.TypeData.ArrayDimensions)
         {
            if(item.IsDynamic)
               yield return new ArrayBounds();
            else
               yield return new ArrayBounds(item.LowerBound, item.UpperBound);
         }
      }

      /// <summary>
      /// Same dynamic and fixed mapping as the overload above, applied to bounds given directly.
      /// </summary>
      private IEnumerable<ArrayBounds> GetCodedUserArrayBounds(IEnumerable<ArrayBounds> plainArrayBounds)
      {
         foreach (var item in plainArrayBounds)
         {
            if (item.IsDynamic)
               yield return new ArrayBounds();
            else
               yield return new ArrayBounds(item.LowerBound, item.UpperBound);
         }
      }

      private void InitializeCodedUserVariable(ICompileInterfaceMember plainDataMember, IVariableDefinition codedVariableDefinition, ICompileInterfaceEditSession interfaceEditSession)
      {
         // Timers and counters are multi-instances whose members come from their block, so no
         // members are copied here.
         if (plainDataMember.AreYouA(DataMemberContext.TimerCounter))
            return;
         // Members are copied only when AreYouAAndNotB holds for Struct and Array; every other
         // member has nothing to initialize.
         if (!plainDataMember.AreYouAAndNotB(DataMemberContext.Struct, DataMemberContext.Array))
            return;

         ICompileInterfaceMember codedStruct = GetMember(codedVariableDefinition.Name);
         // The multiple-array error is checked before any members are added to the coded struct.
         HandleStructError((IFBlock)plainDataMember.Block, codedStruct);
         AddAndInitStructMembers(plainDataMember, codedStruct,interfaceEditSession);
      }

      private void AddAndInitStructMembers(ICompileInterfaceMember parentPlain, ICompileInterfaceMember parentCoded, ICompileInterfaceEditSession interfaceEditSession)
      {
         // Only direct children are handled here, and deeper levels are reached through
         // AddMember's UDT recursion.
         foreach (ICompileInterfaceMember plainMember in parentPlain.Children)
         {
            AddMember(plainMember, parentCoded,interfaceEditSession);
         }
      }

      private void AddMember(ICompileInterfaceMember plainMember, ICompileInterfaceMember parentCoded, ICompileInterfaceEditSession interfaceEditSession)
      {
         // Each child goes into the parent's section under the parent, with a converted name and
         // type.
         IVariableDefinition codedVariableDefinition = VariableDefinition.CreateWithParent(m_CodedVariableConventions.GetCodedVariableName(plainMember.Name, false), GetCodedOperandType(plainMember.TypeData.OperandType), parentCoded.Section, parentCoded, VariableSettings.None);
         ICompileInterfaceMember codedVariable = interfaceEditSession.GetOrCreate(codedVariableDefinition);

         // Only UDT members are expanded, depth-first, through their UDT interface's children.
         // Other children are created without members.
         if (plainMember.AreYouA(DataMemberContext.Udt))
         {
            // plainBlock is parentCoded.Block cast with as, so it is null when that block is not
            // an IFBlock.
            HandleStructIfInvalid(parentCoded.Block as IFBlock, plainMember, codedVariable);

            foreach (ICompileInterfaceMember childPlainMember in plainMember.Udt.UdtCompileInterface.Children)
            {
               AddMember(childPlainMember, codedVariable, interfaceEditSession);
            }
         }
      }

      private void HandleStructIfInvalid(IFBlock plainBlock, ICompileInterfaceMember plainMember, ICompileInterfaceMember codedVariable)
      {
         // Invalid type data on the created member is what triggers the too-many-members warning.
         if (!codedVariable.TypeData.IsValid)
         {
            codedVariable.Block.BlockInterface.DeleteAllVariables();
            IFeedbackEditorDefinition editorDefinition = FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(plainBlock);
            IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSectionWithoutRuntimegroupEntry(FeedbackType.DeactivationInfo, plainBlock),
               Siemens.Automation.CommonServices.MessageClass.Warning, FeedbackMessage.StructHasTooManyMembers, plainBlock, editorDefinition, plainMember.Name ?? "");
            m_CompileFeedback.CompileFeedback.CancelCompile(feedbackEntry);
         }
      }

      private void HandleStructError(IFBlock plainBlock, ICompileInterfaceMember codedStruct)
      {
         // This check is driven by the error recorded on the coded struct, not by anything on the
         // plain member.
         if(codedStruct.ContainsError(FeedbackMessage.DataTypeForMultipleArraysCouldNotBeCreated))
         {
            codedStruct.Block.BlockInterface.DeleteAllVariables();
            IFeedbackEditorDefinition editorDefinition = FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(plainBlock);
            m_CompileFeedback.CompileFeedback.CancelCompile(FeedbackEntryFactory.CreateFeedbackEntry(FeedbackEntryFactory.CreateBlockSectionWithoutRuntimegroupEntry(FeedbackType.DeactivationInfo, plainBlock), Siemens.Automation.CommonServices.MessageClass.Warning,
               FeedbackMessage.StructHasTooManyNestedArrays, plainBlock.Cpu, editorDefinition,plainBlock.BlockName+"["+codedStruct.Block.BlockName +"]"));
         }
      }

      private void CreateVariable(IVariableDefinition codedVariable, ICompileInterfaceEditSession interfaceEditSession, IFNode plainNode = null)
      {
         if (codedVariable.Section != Section.NoSection)
         {
            interfaceEditSession.GetOrCreate(codedVariable);
            AddMembersFromUdt(codedVariable, plainNode, interfaceEditSession);
         }
      }

      private void AddMembersFromUdt(IVariableDefinition codedVariable, IFNode plainNode, ICompileInterfaceEditSession interfaceEditSession)
      {
         // Only nodes whose identifier has a UDT get members. InsertPlainInterface never passes a
         // node, so that path expands structs through InitializeCodedUserVariable instead.
         if (plainNode != null && plainNode.HasIdent && plainNode.Ident.HasUdt)
         {
            ICompileInterfaceMember codedStruct = GetMember(codedVariable.Name);
            HandleStructError(plainNode.ParentBlock.FBlock, codedStruct);

            foreach (ICompileInterfaceMember childPlainMember in plainNode.Ident.Udt.UdtCompileInterface.Children)
            {
               AddMember(childPlainMember, codedStruct, interfaceEditSession);
            }
         }
      }

      private bool HasMember(string codedVariableName)
      {
         // Exact, case-sensitive comparison against top-level children only.
         return m_CodedInterface.Children.Any(t => t.Name.Equals(codedVariableName));
      }

      private ICompileInterfaceMember GetMember(string codedVariableName)
      {
         return m_CodedInterface.GetChildByName(codedVariableName);
      }

      private Section GetCodedSection(TypeClass operandType, Section section)
      {
         // The whole coded interface is passed to the conventions together with the plain type and
         // section.
         return m_CodedVariableConventions.GetCodedSection(operandType, section, m_CodedInterface);
      }

      private TypeClass GetCodedOperandType(TypeClass plainOperandType)
      {
         return m_CodedVariableConventions.GetCodedOperandType(plainOperandType);
      }
   }
}
