/*
 * Rebuilds a block declaration's member tree from a list of AsSSBNode entries. The constructor
 * opens a structural view over the given declaration, and FindSection uses that view to look up
 * section containers. CreateLines walks the nodes and picks a parent container for each. It adds a
 * member whose type string comes from GetTypeName and applies any initial values through the
 * declaration's value access. It then recurses into struct and array-of-struct children, passing
 * the new member as their parent.
 */
using System;
using System.Collections.Generic;
using static Siemens.Welrator.Lang.BlockInterface.Online.BISAsSSB;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Online;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
   /// #GROUP ONLINE
   sealed class BISAsSSBRegenerator
   {
      private readonly IDeclaration m_Declaration;
      private readonly IMemberStructuralView m_View;

      public BISAsSSBRegenerator(IDeclaration decl)
      {
         if (decl == null)
         {
            throw new ArgumentNullException("decl");
         }

         m_Declaration = decl;
         // The view is built once here with all elements; FindSection later casts it to
         // IMemberRoot to reach the section containers.
         m_View = decl.CreateStructuralView(ViewElements.All);
      }

      public void CreateLines(List<AsSSBNode> lineList, IMemberContainer parent = null)
      {
         if (lineList == null)
         {
            return;
         }
         // Only the outermost call has a null parent, so only there is each node's own section
         // used to find a container; recursive calls attach nodes to the member passed in.
         var first = (parent == null);
         foreach (AsSSBNode theNode in lineList)
         {
            TypeClass operandType = theNode.OperandType;
            string type = GetTypeName(theNode);
            Section newSection = Section.Static;
            if (operandType == TypeClass.TYPE_FB || operandType == TypeClass.TYPE_SFB)
            {
               // Falls FB oder SFB, grenze Sektion anhand des VarDecl Knotens des ersten Children ab
               newSection = theNode.Children[0].Attribute.Section;
               // FB and SFB nodes carry their section on their first child, so such a node needs
               // at least one child, and its parent becomes a section container even inside a
               // recursive call.
               parent = FindSection(newSection);
            }
            else if (first)
            {
               newSection = theNode.Attribute.Section;
               parent = FindSection(newSection);
            }

            if (parent == null)
            {
               throw new InconsistentAsssbException("no parent found for type: " + type + ", section: " + newSection.ToString());
            }

            IMember var;
            // The Return section already holds its first child, so the top-level return node
            // reuses that member instead of adding one.
            if (first && (newSection == Section.Return))
            {
               var = parent.Children[0];
               // ... type will be set to "void", but should be "voidTarget", so overwrite it:
               var.TypeName = type;
            }
            else
            {
               var = CreateMember(theNode, parent, type);
            }

            // Strukturen
            if (operandType == TypeClass.TYPE_STRUCT)
            {
               CreateLines(theNode.Children, var);
            }
            else if (operandType == TypeClass.TYPE_ARRAY)
            {
               // Arrays
               if (theNode.SubType == TypeClass.TYPE_STRUCT)
               {
                  // For an array of structs, the struct fields hang under the array node's first
                  // child, and they are attached to the array member itself.
                  CreateLines(theNode.Children[0].Children, var);

               }
            }
         }
      }

      private IMember CreateMember(AsSSBNode theNode, IMemberContainer parent, string type)
      {
         IMember parentMember = parent as IMember;
         // A top-level parent is a section container rather than an IMember, so Declaration is
         // used for naming; the name is the section string, an underscore and the current child
         // count, e.g. suffix _2 when two children already exist.
         Section parentSection = (parentMember == null) ? Section.Declaration : parentMember.Section;
         string memberName = parentSection.AsString() + "_" + parent.ChildrenCount;
         IMember member = parent.AddChild(memberName, type);

         SetInitialValue(theNode, member);

         return member;
      }

      private void SetInitialValue(AsSSBNode theNode, IMember member)
      {
         // Nodes whose attribute does not flag an initial value keep the member's default.
         if (! theNode.Attribute.InitialValue)
         {
            return;
         }
         if (theNode.OperandType != TypeClass.TYPE_ARRAY)
         {
            if ((theNode.InitialValue == null) || (theNode.InitialValue.Count == 0))
            {
               return;
            }

            IValuePartManager valueAccess = m_Declaration.ValueAccess;
            // A scalar takes only the first listed value; any further entries are ignored.
            valueAccess.SetValue(member, theNode.InitialValue[0]);
         }
         else
         {
            // Arrays of FB, SFB or struct elements get no values here.
            if ((theNode.SubType != TypeClass.TYPE_FB) && (theNode.SubType != TypeClass.TYPE_STRUCT) && (theNode.SubType != TypeClass.TYPE_SFB))
            {
               SetInitialValuesForArrays(theNode, member);
            }
         }
      }

      private void SetInitialValuesForArrays(AsSSBNode theNode, IMember member)
      {
         if (member == null)
         {
            return;
         }

         int valueCount = theNode.InitialValue.Count;
         IList<string> valueList = theNode.InitialValue;
         IValuePartManager valueAccess = m_Declaration.ValueAccess;

         int i = 0;
         // Values are given to the array's elements in enumeration order; surplus elements stay
         // unset and surplus values are ignored.
         foreach (IMember var in member)
         {
            if (i >= valueCount)
            {
               return;
            }
            valueAccess.SetValue(var, valueList[i]);
            i++;
         }
      }

      private static string GetTypeName(AsSSBNode asssbNode)
      {
         string type;
         switch (asssbNode.OperandType)
         {
            case TypeClass.TYPE_S7_STRING:
               type = asssbNode.OperandType.AsString();
               // Lengths below 254 add an explicit bound, e.g. StringLength 20 yields the type
               // name followed by "[20]"; longer strings keep the bare name.
               if (asssbNode.StringLength < 254)
               {
                  type = type + "[" + asssbNode.StringLength + "]";
               }
               break;

            case TypeClass.TYPE_ARRAY:
               type = "Array";
               string prefix = "[";
               for (int i = 0; i < asssbNode.DimensionCount; i++)
               {
                  // Two dimensions with bounds 0..3 and 1..5 give "Array[0..3,1..5]", and the
                  // element type is then appended from the first child, recursively for nested
                  // arrays.
                  type = type + prefix + asssbNode.LowerBound[i] + ".." + asssbNode.UpperBound[i];
                  prefix = ",";
               }
               type = type + "] of " + GetTypeName(asssbNode.Children[0]);
               break;
            case TypeClass.TYPE_FB:
               // Instance types are named by block number, e.g. block number 5 gives "FB5".
               type = "FB" + asssbNode.MultiinstanzBlockNumber;
               break;
            case TypeClass.TYPE_SFB:
               type = "SFB" + asssbNode.MultiinstanzBlockNumber;
               break;
            default:
               type = asssbNode.OperandType.AsString();
               break;
         }
         return type;
      }

      public IMemberContainer FindSection(Section section)
      {
         return ((IMemberRoot)m_View).Children.GetBySection(section);
      }
   }
}
