/*
 * Holds the actions block of a step: an optional title plus a list of actions, each with a flag
 * that says whether it is present. Import and Export convert the block to and from an Actions XML
 * element. Fill builds it from an IActionList model, and Create writes it back into an
 * IActionList. Export decides what to write from the IsTitleDefined and IsActionsDefined flags,
 * not from null checks, so code that sets Title or Actions directly must also set the matching
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Parity;
using Siemens.Welrator.Lang.BlockHandling.Common;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Parity.Infrastructure;
using Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class ActionsTOpns
    {
        public TitleOpns Title
        {
            get;
            set;
        }

        public bool IsTitleDefined
        {
            get;
            set;
        }

        public IList<ActionOpns> Actions
        {
            get;
            set;
        }

        public bool IsActionsDefined
        {
            get;
            set;
        }

        /// <summary>
        /// Expects the reader on the Actions element. Unless the element is empty, the method
        /// returns with the reader on the closing Actions tag. An empty element gives an instance
        /// with both flags false and both members null.
        /// </summary>
        public static ActionsTOpns Import(XmlReader xmlReader, string parentUId, ProgrammingLanguage language)
        {
            if (xmlReader == null)
            {
                throw new ArgumentNullException(nameof(xmlReader));
            }

            ActionsTOpns actionsT = new ActionsTOpns();

            if (xmlReader.IsEmptyElement)
            {
                return actionsT;
            }
        
            // Moves to the first child node. A Title, if there is one, must come first, and Skip
            // then advances the reader past it.
            xmlReader.Read();
            if (xmlReader.Name == "Title")
            {
                XmlReader subTreeStart1 = xmlReader.ReadSubtree();
                subTreeStart1.MoveToContent();

                actionsT.Title = TitleOpns.Import(subTreeStart1, parentUId);
                actionsT.IsTitleDefined = true;
                xmlReader.Skip();
            }

            // Any element other than Action after the optional title is rejected, and a second
            // Title is rejected here too.
            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name != "Action")
            {
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_NotSupportedNode", xmlReader.Name, parentUId);
            }

            // Loops until the closing Actions tag is reached; text and whitespace nodes are passed
            // over. The end is tested first, so Actions with only a Title reads no further.
            while (xmlReader.NodeType != XmlNodeType.EndElement || !(xmlReader.Name == "Actions"))
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Action")
                {
                    XmlReader subTreeStart5 = xmlReader.ReadSubtree();
                    subTreeStart5.MoveToContent();

                    ActionOpns actionOpns = new ActionOpns(subTreeStart5, language, parentUId);
                    // The list is created only when the first Action is found, so an Actions
                    // element with no Action children leaves Actions null and IsActionsDefined
                    // false.
                    if (actionsT.Actions == null)
                    {
                        actionsT.Actions = new List<ActionOpns>();
                        actionsT.IsActionsDefined = true;
                    }

                    actionsT.Actions.Add(actionOpns);
                    // Skip advances the outer reader past the Action just parsed before the loop
                    // test runs again.
                    xmlReader.Skip();
                }
                else
                {
                    xmlReader.Read();
                }
            }

            return actionsT;
        }

        /// <summary>
        /// Writes the title first and then each action in list order, and only the two flags decide
        /// what is included.
        /// </summary>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, ActionsTOpns actionsT, ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (actionsT == null)
            {
                throw new ArgumentNullException(nameof(actionsT));
            }

            writer.WriteStartElement("Actions");

            if (actionsT.IsTitleDefined)
            {
                TitleOpns.Export(writer, flags, actionsT.Title);
            }

            if (actionsT.IsActionsDefined)
            {
                foreach (ActionOpns action in actionsT.Actions)
                {
                    action.Export(writer, flags);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Copies the title and each action into the model list, appending them in list order. The
        /// action text is built only from token entries, so access and comment entries are dropped.
        /// For example, tokens with texts "S1", "." and "X" give the action text "S1.X", and an
        /// action with no tokens gets an empty string.
        /// </summary>
        public static void Create(IActionList iActionList, ActionsTOpns actionsTOpns, string parentUId)
        {
            if (iActionList == null)
            {
                throw new ArgumentNullException(nameof(iActionList));
            }
            if (actionsTOpns == null)
            {
                throw new ArgumentNullException(nameof(actionsTOpns));
            }

            if (actionsTOpns.IsTitleDefined)
            {
                iActionList.Title = TitleOpns.Create(actionsTOpns.Title, parentUId);
            }

            if (actionsTOpns.Actions != null && actionsTOpns.Actions.Count > 0)
            {
                foreach (ActionOpns actionOpns in actionsTOpns.Actions)
                {
                    string action = string.Empty;
                    if (actionOpns.AccessTokenCommentList != null)
                    {
                        foreach (AccessTokenCommentOpns accessTokenCommentOpns in actionOpns.AccessTokenCommentList)
                        {
                            if (accessTokenCommentOpns.IsTokenDefined)
                            {
                                action += (accessTokenCommentOpns.Token.Attributes as TokenAttributesOpns).Text;
                            }
                        }
                    }
                    // Interlock, event and qualifier come from the action's attributes, and those
                    // attributes must be ActionAttributesOpns for the cast to succeed.
                    iActionList.AppendAction(((ActionAttributesOpns)actionOpns.Attributes).Interlock, ((ActionAttributesOpns)actionOpns.Attributes).Event, ((ActionAttributesOpns)actionOpns.Attributes).Qualifier, action);
                }
            }
        }

        /// <summary>
        /// The title counts as defined only when its comment text list is defined. A non-null
        /// action list always sets IsActionsDefined, even when it is empty, so Export then writes
        /// an Actions element with no Action children.
        /// </summary>
        public static ActionsTOpns Fill(IActionList actions, ProgrammingLanguage language = ProgrammingLanguage.Unknown)
        {
            if (actions == null)
            {
                throw new ArgumentNullException(nameof(actions));
            }

            ActionsTOpns actionsT = new ActionsTOpns();

            if (actions.Title != null && actions.Title.Count > 0)
            {
                actionsT.Title = TitleOpns.Fill(actions.Title, language);
                actionsT.IsTitleDefined = actionsT.Title.CommentT.IsMultiLanguageTexListDefined;
            }

            if (actions.Actions != null)
            {
                actionsT.IsActionsDefined = true;
                actionsT.Actions = new List<ActionOpns>();
                foreach (IAction actionItr in actions.Actions)
                {
                    actionsT.Actions.Add(ActionOpns.Fill(actionItr));
                }
            }

            return actionsT;
        }
    }
}
