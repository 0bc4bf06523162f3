using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Lang.Block.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    #region Model and External classes: SymboltInstanceLogic
    #region Document Index S

    //this is not a IOpnsClass, because of not defining arguments in IOpnsClass.Import() method.

    /// <summary>
    /// SymbolTInstanceTElementOpns represents the component-comment list per side of SymbolTInstanceOpns.
    /// The component-comment pairs from ObjectModel are divided by a ".".
    /// </summary>
    public class SymbolTInstanceTElementOpns
    {
        public ComponentOpns Component { get; set; }

        public bool IsComponentDefined { get; set; }

        public AbsoluteOffsetOpns AbsoluteOffset { get; set; }

        public bool IsAbsoluteOffsetDefined { get; set; }

        public TokenOpns Token { get; set; }

        public bool IsTokenDefined { get; set; }

        public IList<CommentGOpns> CommentGList { get; set; }

        public bool IsCommentGListDefined { get; set; }

        /// <summary>
        /// Converts a list of SymbolTInstanceTElementOpns-s into a name string.
        /// The components are converted via their ToString methods.
        /// </summary>
        /// <param name="componentAndCommentList">the component and comment list (maybe token too)</param>
        /// <returns>a dotted component name string</returns>
        public static string ToString(IList<SymbolTInstanceTElementOpns> componentAndCommentList)
        {
            if (componentAndCommentList == null) throw new ArgumentNullException("componentAndCommentList");
            StringBuilder sb = new StringBuilder();
            foreach (SymbolTInstanceTElementOpns componentAndComment in componentAndCommentList)
            {
                if (componentAndComment.IsComponentDefined)
                {
                    // The dot goes only between components; elements without a component add
                    // nothing, so a list of a, comment, b gives "a.b".
                    if (sb.Length > 0)
                    {
                        sb.Append(".");
                    }
                    sb.Append(componentAndComment.Component.ToString());
                }
            }
            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            // An object of another type or a null argument returns false.
            SymbolTInstanceTElementOpns other = obj as SymbolTInstanceTElementOpns;
            if (other == null) return false;
            // Every defined flag and every part must match; the parts are compared through the
            // helper so that null values can be compared with each other.
            bool areEquals = true;
            areEquals &= IsAbsoluteOffsetDefined == other.IsAbsoluteOffsetDefined;
            areEquals &= IsCommentGListDefined == other.IsCommentGListDefined;
            areEquals &= IsComponentDefined == other.IsComponentDefined;
            areEquals &= IsTokenDefined == other.IsTokenDefined;
            areEquals &= OpnsStaticHelper2.AreObjectsEquals(AbsoluteOffset, other.AbsoluteOffset);
            areEquals &= OpnsStaticHelper2.AreObjectsEquals(CommentGList, other.CommentGList);
            areEquals &= OpnsStaticHelper2.AreObjectsEquals(Component, other.Component);
            areEquals &= OpnsStaticHelper2.AreObjectsEquals(Token, other.Token);
            return areEquals;
        }

        public override int GetHashCode()
        {
            // The hash comes from the defined flags only, which Equals also compares,
            // so two instances that Equals treats as equal hash alike.
            return (IsAbsoluteOffsetDefined ? 1 : 0) | (IsCommentGListDefined ? 2 : 0)
                | (IsComponentDefined ? 4 : 0) | (IsTokenDefined ? 8 : 0);
        }

        public SymbolTInstanceTElementOpns()
        {
        }

        public SymbolTInstanceTElementOpns(ComponentOpns componentOpns)
        {
            this.Component = componentOpns;
            // Marks the component as present; ToString skips elements where this flag is false.
            IsComponentDefined = true;
        }

        /// <summary>
        /// Deep copy: every part is duplicated so the copy shares no mutable objects, and the
        /// defined flags are copied as they stand, even when the matching part is null.
        /// </summary>
        public SymbolTInstanceTElementOpns(SymbolTInstanceTElementOpns symbolTInstanceTElementOpns)
        {
            if (symbolTInstanceTElementOpns == null) throw new ArgumentNullException("symbolTInstanceTElementOpns");

            if (symbolTInstanceTElementOpns.AbsoluteOffset != null)
            {
                this.AbsoluteOffset = new AbsoluteOffsetOpns(symbolTInstanceTElementOpns.AbsoluteOffset);
            }
            if(symbolTInstanceTElementOpns.CommentGList!=null)
            {
                this.CommentGList = new List<CommentGOpns>();
                foreach (CommentGOpns commentG in symbolTInstanceTElementOpns.CommentGList)
                {
                    this.CommentGList.Add(new CommentGOpns(commentG));
                }
            }
            if (symbolTInstanceTElementOpns.Component != null)
            {
                this.Component = new ComponentOpns(symbolTInstanceTElementOpns.Component);
            }
            this.IsAbsoluteOffsetDefined = symbolTInstanceTElementOpns.IsAbsoluteOffsetDefined;
            this.IsCommentGListDefined = symbolTInstanceTElementOpns.IsCommentGListDefined;
            this.IsComponentDefined = symbolTInstanceTElementOpns.IsComponentDefined;
            this.IsTokenDefined = symbolTInstanceTElementOpns.IsTokenDefined;
            if (symbolTInstanceTElementOpns.Token != null)
            {
                this.Token = new TokenOpns(symbolTInstanceTElementOpns.Token);
            }
        }
    }
    #endregion
    #endregion
}
