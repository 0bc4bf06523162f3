namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.IO;
   
   using Siemens.Automation.Basics;
   using Siemens.Automation.Basics.Browsing;
   using Siemens.Automation.CommonServices;
   using Siemens.Automation.ObjectFrame;
   using Siemens.Welrator.PlcLanguages.Model;
   using Siemens.Welrator.PlcLanguages.Public.BlockInterface;


   /// <summary>
   /// Builds member browsables from a block's interface data view and resolves dotted member paths.
   /// </summary>
   internal class MemberBrowsableCollectionProvider
   {
      #region Implementation

      internal IBrowsableCollection GetMemberBrowsableCollection(IBrowsable parent, string[] relationNames, BrowsableCollectionBehavior collectionBehavior)
     {
         // Matched as a substring of the first relation name only; a null or empty array throws
         // here.
         if (relationNames[0].Contains(OpennessStringDefs.BlockToInterfaceRelationName))
         {
            BrowsableCollection browsableCollection = new BrowsableCollection(default(BrowsableCollectionBehavior))
            {
                new PlcBlockInterfaceBrowsable(parent)
            };
            return browsableCollection;
         }

         BrowsableCollection browsableCollection1 = new BrowsableCollection(BrowsableCollectionBehavior.Eager);
         // Past the relation check, the parent must be a PlcBlockInterfaceBrowsable whose Parent
         // is an IBlock, or the casts throw.
         IBrowsable parent1 = ((PlcBlockInterfaceBrowsable)parent).Parent;
         ViewElements viewElements = ViewElements.PlcBlockInterface;
         IMemberList children = ((IBlock)parent1).BlockInterface.CreateDataView(viewElements).Children;

         // Top-level members are added even if not user-visible; only nested members are filtered
         // by IsUserVisible.
         foreach (IMember iMemberChild in children)
         {
            browsableCollection1.Add(new MemberBrowsable(parent1, iMemberChild));
            if (iMemberChild.ChildrenCount > 0)
            {
               // Subtrees are flattened into this one collection in depth-first order, each member
               // directly before its children.
               browsableCollection1.Add((ICollection)GetAllChildrenBrowsable(parent1, iMemberChild), false);
            }
         }
         return browsableCollection1;
      }

      /// Recursively find all children, and prepare a collection of such
      private IBrowsableCollection GetAllChildrenBrowsable(IBrowsable parent, IMember member)
      {
         BrowsableCollection collection = new BrowsableCollection(BrowsableCollectionBehavior.Eager);
         try
         {
            if (member.Children == null)
            {
               return collection;
            }

            foreach (IMember iMemberChild in member.Children)
            {
               if (iMemberChild.IsUserVisible)
               {
                  collection.Add(new MemberBrowsable(parent, iMemberChild));

                  if (iMemberChild.ChildrenCount > 0)
                  {
                     collection.Add((ICollection)GetAllChildrenBrowsable(parent, iMemberChild), false);
                  }
               }
            }
         }
         catch (PathTooLongException)
         {
            collection.Dispose();
            collection = null;
            throw;
         }
         catch (ModelVersionMismatchException)
         {
            collection.Dispose();
            collection = null;
            throw;
         }

         return collection;
      }

      private static bool IsArrayDb(IBrowsable parent)
      {
         return parent.GetBrowsableType().TypeName.Contains(OpennessStringDefs.ArrayDB);
      }

      /// This is for supporting custom attribute filtering for MemberBrowsable such as passing "Name" attribute and member name to retrieve a specific MemberBrowsable
      /// returns IList<IBrowsable>
      internal System.Collections.Generic.IList<IBrowsable> GetMemberBrowsableByMemberName(IBrowsable parent, string memberName)
      {
         IList<IBrowsable> browsableList = new List<IBrowsable>();
         IBrowsable parentBrowsable = ((PlcBlockInterfaceBrowsable)parent).Parent;
         var viewElements = ViewElements.PlcBlockInterface;
         IMemberDataView blockInterfaceDataView = ((IBlock)parentBrowsable).BlockInterface.CreateDataView(viewElements);

         // Only for an ArrayDB does a leading block name count as the implicit "this" member.
         bool isArrayDB = IsArrayDb(parentBrowsable);
         List<string> memberPath = GetMemberPath(memberName, isArrayDB, ((IBlock)parentBrowsable).Name);
         IMember member = GetMember(blockInterfaceDataView, memberPath);
         if(member == null)
         {
            throw new UserException("FeedbackOpenness", "Openness_Fbk_MemberNotExist", memberName);
         }
         browsableList.Add(new MemberBrowsable(parentBrowsable, member));
         return browsableList;
      }

      /// <summary>
      /// Parts are matched one level at a time by name. A missing name anywhere but the last part
      /// throws; a missing last part returns null.
      /// </summary>
      private IMember GetMember(IMemberView memberView, List<string> memberPath)
      {
         IMember matchingMember = memberView.Children[memberPath[0]];
         // descend through the remaining parts of the path
         for (int i = 1; i < memberPath.Count; i++)
         {
            if (matchingMember == null)
            {
               throw new UserException("FeedbackOpenness", "Openness_Fbk_MemberNotExist", memberPath[i - 1]);
            }
            // A member without children ends the walk as null, so the next step or the caller
            // reports it as not found.
            matchingMember = matchingMember.ChildrenCount > 0 ? matchingMember.Children[memberPath[i]] : null;
         }
         return matchingMember;
      }

      /// <summary>
      /// Chops the input string at the "." chars, throwing unless valid
      /// member names and syntax; used for Finds, and like scenarios
      /// </summary>
      /// <param name="memberPath">input string like GetMemberPath("member"),
      /// GetMemberPath("member1.member2") or GetMemberPath("member1.member3[42].member4")</param>
      /// <returns>a List of the throw-parsed portions of memberPath</returns>
      private List<string> GetMemberPath(string memberPath, bool isArrayDb, string blockName = "")
      {
         if (String.IsNullOrEmpty(memberPath))
         {
            throw new ArgumentNullException("memberPath");
         }

         bool valid = true;

         List<string> parts = new List<string>();

         // split at the separators that are neither quoted nor inside array access
         bool insideQuote = false;
         // A dot splits parts only when it is outside quotes and outside brackets, so "a.b".c
         // gives two parts and x[i.j].k gives two parts.
         int arrayDepth = 0;
         int partStart = 0;

         int i = 0;
         for (; i < memberPath.Length; ++i)
         {
            switch (memberPath[i])
            {
               case '"': // quote
                  insideQuote = !insideQuote;
                  break;
               case '[': // array access
                  if (!insideQuote) ++arrayDepth;
                  break;
               case ']': // end array
                  if (!insideQuote) --arrayDepth;
                  break;
               case '.': // member separator
                  if (!insideQuote && arrayDepth == 0)
                  {
                     if (!ParsePart(memberPath.Substring(partStart, i - partStart), parts))
                     {
                        valid = false;
                     }
                     partStart = i + 1;
                  }
                  break;
               default:
                  // ignore for this scan
                  break;
            }

            // A ']' without a matching '[' marks the path invalid, but scanning continues.
            if (arrayDepth < 0)
            {
               valid = false;
            }
         }

         // This is always true, so the last part is always parsed; a trailing dot makes that part
         // empty.
         if (partStart <= memberPath.Length)
         {
            if (!ParsePart(memberPath.Substring(partStart, i - partStart), parts))
            {
               valid = false;
            }
         }

         if (!valid)
         {
            throw new UserException("FeedbackOpenness", "Openness_Fbk_MemberNotExist", memberPath);
         }

         // for an ArrayDB, a leading block name stands for the "this" member
         if (isArrayDb && parts[0] == blockName)
         {
            parts[0] = OpennessStringDefs.This;
         }

         return parts;
      }

      /// Used for parsing input, and adding result to passed in list
      private static bool ParsePart(string input, List<string> list)
      {
         string name = String.Empty;
         bool isQuoted = false;  // leading "
         bool nameFound = false; // end of name found
         bool hasArray = false;
         bool hasTarget = false;
         bool success = true;
         // Example: for "a b"[1] the name is a b, and from the first '[' onward the input is
         // checked by ScanArrayAccess.
         int start = 0, finish = input.Length - 1;

         // first find potential quote start
         if (start < input.Length && input[start] == '"')
         {
            isQuoted = true;
            ++start;
         }

         int i = start;
         for (; i < input.Length; ++i)
         {
            char c = input[i];

            switch (c)
            {
               case '"': // end quote
                  if (nameFound)
                  {
                     // multiple end quotes
                     success = false;
                  }
                  else if (isQuoted)
                  {
                     name = input.Substring(start, i - start);
                     nameFound = true;
                  }
                  else
                  {
                     // there was never a start quote
                     success = false;
                  }
                  break;
               // Inside an open quote, '[' counts as part of the name.
               case '[': // array access, also forces end of member name
                  if (nameFound)
                  {
                     // must be preceeded by the end quote, if in fact quoted
                     hasArray = true;
                  }
                  else if (!isQuoted)
                  {
                     // unquoted and first array access means end of name now
                     name = input.Substring(start, i - start);
                     nameFound = true;
                     hasArray = true;
                  }
                  break;
               // A '^' after the name is accepted as target access, but only once; an unquoted
               // part ends its name at the '^'.
               case '^': // target access
                  if (hasTarget)
                  {
                     // multiple targets
                     success = false;
                  }
                  else if (nameFound)
                  {
                     hasTarget = true;
                  }
                  else if (!isQuoted)
                  {
                     // unquoted and target access markes end of name
                     name = input.Substring(start, i - start);
                     nameFound = true;
                     hasTarget = true;
                  }
                  break;
               // After a closing quote only '[' or '^' may follow; any other character marks the
               // part invalid.
               default: // ignore rest of quoted chars, or really, anything more once the name is done
                  if (nameFound)
                  {
                     // should be a valid array access then...
                     success = false;
                  }
                  break;
            }

            // assert input scanning completion
            if (!success || hasArray)
               break;
         }

         // for naked member names, just copy the finished part
         if (!nameFound)
         {
            name = input.Substring(start, i - start);
         }

         start = i;

         if (success) // member
         {
            if (hasArray)
            {
               // pass through remainder of array access syntax
               string arrayAccess = (start < input.Length) ? input.Substring(start, input.Length - start) : String.Empty;
               success = ScanArrayAccess(arrayAccess);
               if (success) list.Add(input);
            }
            else
            {
               // simple case: just the parsed-out name, and real or not, add 'er
               list.Add(name);
            }
         }

         return success;
      }

      /// <summary>
      /// Ensures syntax only, not indicative of anything actually valid
      /// </summary>
      private static bool ScanArrayAccess(string input)
      {
         bool valid = true;

         bool insideQuote = false;
         int arrayDepth = 0;

         int i = 0;
         for (; i < input.Length; ++i)
         {
            switch (input[i])
            {
               case '"': // quote
                  insideQuote = !insideQuote;
                  break;
               case '[': // array access
                  if (!insideQuote) ++arrayDepth;
                  break;
               case ']': // end array
                  if (!insideQuote)
                  {
                     --arrayDepth;
                     valid = arrayDepth >= 0; // not valid unless start agrees
                  }
                  break;
               case ',': // multi dim
                  break;
               default: // probably/hopefully member access part
                  if (arrayDepth == 0)
                  {
                     // invalid anything not in array brackets
                     valid = false;
                  }
                  break;
            }

            if (!valid)
               break;
         }

         return valid;
      }

      #endregion
   }
}
