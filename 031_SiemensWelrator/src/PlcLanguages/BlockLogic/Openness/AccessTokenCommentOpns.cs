/*
 * Wraps one XML child node of a logic line as one of three kinds: a member access, a token or a
 * comment-like node. m_Type records which kind it is. Import reads the reader's current element
 * name, hands the node to the matching parser and sets the kind. Export switches on the same kind
 * to write the node back. The Fill overloads build instances from model objects without any XML.
 * Import and each Fill set only the member that matches m_Type, and the other two stay null.
 */
using System;
using System.Linq;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Parity;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.PlcLanguages.BlockLogic.Parity.Infrastructure;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class AccessTokenCommentOpns
    {
        private AccessOpns m_Access;
        private TokenOpns m_Token;
        private CommentGOpns m_Comment;
        /// <summary>
        /// Access has the value 0, so it is also the value m_Type holds before anything assigns it.
        /// </summary>
        private enum AccessTokenCommentEnum { Access = 0, Token, Comment};
        /// <summary>
        /// Selects which of the three members counts and drives Export. An instance made by the
        /// parameterless constructor keeps the default Access until Import sets it.
        /// </summary>
        private AccessTokenCommentEnum m_Type;

        public AccessTokenCommentOpns()
        {
        }

        /// <summary>
        /// Used by Clone. Each non-null member is cloned through its own Clone and cast back, null
        /// members stay null, and the kind is copied as it is.
        /// </summary>
        public AccessTokenCommentOpns(AccessTokenCommentOpns opns):this(){
            if (opns == null)
            {
                throw new ArgumentNullException(nameof(opns));
            }

            Access = (AccessOpns)opns.Access?.Clone();
            Comment = (CommentGOpns)opns.Comment?.Clone();
            Token = (TokenOpns)opns.Token?.Clone();
            m_Type = opns.m_Type;
        }

        /// <summary>
        /// Called only by the Fill overloads, which fix the kind here before they assign the
        /// matching member.
        /// </summary>
        private AccessTokenCommentOpns(AccessTokenCommentEnum atcenum)
        {
            m_Type = atcenum;
        }

        public AccessOpns Access
        {
            get { return m_Access; }
            set
            {
                m_Access = value;
            }
        }

        /// <summary>
        /// These flags read only m_Type and never check whether the member is null, so a Fill given
        /// null still reports its kind.
        /// </summary>
        public bool isAccessDefined
        {
            get { return (m_Type == AccessTokenCommentEnum.Access) ; }
        }

        public TokenOpns Token
        {
            get { return m_Token; }
            set
            {
                m_Token = value;
            }
        }

        public bool IsTokenDefined
        {
            get { return (m_Type == AccessTokenCommentEnum.Token); }
        }
        public CommentGOpns Comment
        {
            get { return m_Comment; }
            set
            {
                m_Comment = value;
            }
        }

        public bool IsCommentDefined
        {
            get { return (m_Type == AccessTokenCommentEnum.Comment); }
        }

        /// <summary>
        /// Expects the reader to be positioned on the child element itself. The element name alone
        /// picks the parser, and an unknown name throws a UserException that carries the name and
        /// parentUId.
        /// </summary>
        public static AccessTokenCommentOpns Import(XmlReader xmlReader, string parentUId, ProgrammingLanguage language)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            AccessTokenCommentOpns attco = new AccessTokenCommentOpns();
            ICalculateInterface iAccessLogic;

            switch (xmlReader.Name)
            {
                case "Access":
                    {
                        // The V15 access logic is the default. A reader that reports schema
                        // version V1 switches to the V14SP1 logic before the access is parsed.
                        iAccessLogic = new OtherLanguageAccessLogicV15();

                        if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
                        {
                            iAccessLogic =  new OtherLanguageAccessLogicV14SP1();
                        }

                        attco.m_Access = new AccessOpns(iAccessLogic, xmlReader, language, parentUId);
                        attco.m_Type = AccessTokenCommentEnum.Access;
                        break;
                    }

                case "Token":
                    {
                        // The token is parsed from a subtree reader, and then Skip advances the
                        // outer reader for the caller. The token is always parsed with
                        // ProgrammingLanguage.Unknown rather than the language argument.
                        XmlReader subTreeStart = xmlReader.ReadSubtree();
                        subTreeStart.MoveToContent();

                        attco.m_Token = new TokenOpns(subTreeStart, ProgrammingLanguage.Unknown, parentUId);
                        xmlReader.Skip();
                        attco.m_Type = AccessTokenCommentEnum.Token;
                        break;
                    }

                // All four node names are treated as comment content, and CommentGOpns.Import
                // tells them apart.
                case "NewLine":
                case "Blank":
                case "Comment":
                case "LineComment":
                    {
                        attco.m_Comment = CommentGOpns.Import(xmlReader, parentUId, language);
                        attco.m_Type = AccessTokenCommentEnum.Comment;
                        break;
                    }

                default:
                    {
                        throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode", xmlReader.Name, parentUId);
                    }
            }

            return attco;
        }


        /// <summary>
        /// Writes only the member that m_Type selects; the other members are ignored even when they
        /// are set.
        /// </summary>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, AccessTokenCommentOpns accessTokenComment, ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            if (accessTokenComment == null)
            {
                throw new ArgumentNullException(nameof(accessTokenComment));
            }
            switch (accessTokenComment.m_Type)
            {
                case AccessTokenCommentEnum.Access:
                    {
                        // Access is always written with the V15 logic, whichever logic parsed it
                        // on import.
                        ICalculateInterface iAccessLogic = new OtherLanguageAccessLogicV15();
                        iAccessLogic.Export(accessTokenComment.Access, writer, flags);
                        break;
                    }

                case AccessTokenCommentEnum.Token:
                    {
                        TokenOpns.Export(writer, flags, accessTokenComment.m_Token);
                        break;
                    }

                case AccessTokenCommentEnum.Comment:
                    {
                        CommentGOpns.Export(writer, flags, accessTokenComment.m_Comment, language);
                        break;
                    }

                // An out-of-range kind writes nothing.
                default:
                    break;
            }
        }

        public static AccessTokenCommentOpns Fill(AccessOpns access)
        {
            AccessTokenCommentOpns accessTokenComment = new AccessTokenCommentOpns(AccessTokenCommentEnum.Access);
            accessTokenComment.Access = access;
            return accessTokenComment;
        }

        public static AccessTokenCommentOpns Fill(TokenOpns token)
        {
            AccessTokenCommentOpns accessTokenComment = new AccessTokenCommentOpns(AccessTokenCommentEnum.Token);
            accessTokenComment.Token = token;
            return accessTokenComment;
        }

        public static AccessTokenCommentOpns Fill(CommentGOpns comment)
        {
            AccessTokenCommentOpns accessTokenComment = new AccessTokenCommentOpns(AccessTokenCommentEnum.Comment);
            accessTokenComment.Comment = comment;
            return accessTokenComment;
        }

        /// <summary>
        /// Returns a new instance built by the copy constructor, whose members are clones of this
        /// instance's members.
        /// </summary>
        public virtual object Clone()
        {
            return new AccessTokenCommentOpns(this);
        }
    }
}
