/*
 * Builds and renders printouts for domain grids. GridExtensions turns a grid into a
 * DocumentationObjectParameter: the documented object is the grid print supporter's context
 * object, and its service provider hands out that supporter's content extractor.
 * PrintGridCommandHandler and PrintingGrid.HandlePrintCommand answer the document selection
 * request with such a parameter. When content is requested, PrintingGrid.GetContent first unwraps
 * an open editor into its context object and grid. It then checks the block's object state and
 * either writes the fail reason into the document or renders header, grid and footer in that
 * order.
 */
using System;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ExceptionHandling;
using Siemens.Automation.CommonServices.Printing.Client;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.CommonServices.Printing.Service.ClientImpl;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.Printing
{

    public static class GridExtensions
    {
        /// <summary>
        /// Queries the IDomainGrid for DocumentationObjectParameter which is required for printing
        /// </summary>
        /// <param name="grid">The grid</param>
        /// <returns>The DocumentationObjectParameter which is required for printing</returns>
        public static DocumentationObjectParameter PrintGrid(this IDomainGrid grid)
        {
            // Defaults to every documentation option and a null name, so the name is taken from
            // the context object when it is an ICoreObject.
            return PrintGrid(grid, DocumentationOption.All, null);
        }

        /// <summary>
        /// Queries the IDomainGrid for DocumentationObjectParameter which is required for printing
        /// </summary>
        /// <param name="grid">The grid</param>
        /// <param name="options">The options</param>
        /// <param name="printEditorName">Name of the object which is printed</param>
        /// <returns>The DocumentationObjectParameter which is required for printing</returns>
        public static DocumentationObjectParameter PrintGrid(this IDomainGrid grid, DocumentationOption options, string printEditorName)
        {
            IPrintSupporter printSupporter = grid.GetService<IPrintSupporter>();
            string editorName = printEditorName;
            // The context object's name is used only when no name was passed and the context
            // object is an ICoreObject; otherwise the passed value stays as is.
            if (editorName.IsEmpty() && printSupporter.ContextObject is ICoreObject)
            {
                editorName = ((ICoreObject)printSupporter.ContextObject).GetName();
            }

            // A null name ends up as a single space, so DocumentationObjectName is never null
            // here.
            return new DocumentationObjectParameter()
            {
                DocumentationServiceProvider = new PrintEditorGridHelper(printSupporter),
                DocumentationObject = printSupporter.ContextObject,
                DocumentationObjectName = editorName ?? " ",
                SupportedDocumentationOptions = options
            };
        }

        /// <summary>
        /// Service provider attached to the parameter; the documentation service asks it for an
        /// IDocumentationContentExtractor and gets the grid's own extractor.
        /// </summary>
        internal class PrintEditorGridHelper : IServiceProvider
        {
            private readonly IPrintSupporter m_PrintSupporter;
            #region IServiceProvider Members

            public PrintEditorGridHelper(IPrintSupporter supporter)
            {
                m_PrintSupporter = supporter;
            }

            public object GetService (Type serviceType)
            {
                if (serviceType == typeof(IDocumentationContentExtractor))
                {
                    // The extractor is read from the supporter on each call rather than captured
                    // at construction.
                    return m_PrintSupporter.DomainGridPrintContentExtractor;
                }

                // Every other service type yields null.
                return null;
            }
            #endregion
        }
    }
    /// <summary>
    /// A concrete ICommandHandler implementation to support the printing of DocumentationContent within a IDomainGrid
    /// <see cref="UICommandHandler"/>
    /// </summary>
    public class PrintGridCommandHandler : UICommandHandler
    {
        private readonly IDomainGrid m_Grid;

        public DocumentationOption SupportedDocumentationOptions
        {
            get;
            set;
        }

        public string PrintEditorName
        {
            get;
            set;
        }

        /// <summary>
        /// Registers the handler for DocumentSelectionRequest. Options default to All, and
        /// PrintEditorName stays null until set, which makes PrintGrid fall back to the context
        /// object's name.
        /// </summary>
        public PrintGridCommandHandler(IDomainGrid grid)
            : base(PrintingBase.DocumentSelectionRequest)
        {
            m_Grid = grid;
            SupportedDocumentationOptions = DocumentationOption.All;
        }

        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }                

            // The parameter is built before any ExecuteAction runs. When an action is set, the
            // result is placed on the command so the action can read it, and the action's return
            // value replaces it.
            CommandResult result = new CommandResult(CommandReturnCodes.OK, m_Grid.PrintGrid(SupportedDocumentationOptions, PrintEditorName));

            if (base.ExecuteAction != null)
            {
                command.CommandResult = result;
                result = base.ExecuteAction(command);
            }

            return result;
        }
    }

    public class PrintingGrid : PrintingBase
    {
        public const string DomainGridPrintDlcServiceId = "Automation.DomainServices.DomainGrid.PrintDlc";

        public PrintingGrid()
            : base()
        { }

        #region Handle Print Command

        /// <summary>
        /// Answers only the document selection request, with default options and name. For any
        /// other command it returns false and leaves result untouched.
        /// </summary>
        public static bool HandlePrintCommand(IDomainGrid grid, ICommand command, ref CommandResult result)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command.CommandID == DocumentSelectionRequest)
            {
                result = new CommandResult(CommandReturnCodes.OK, grid.PrintGrid());
                return true;
            }

            return false;
        }

        #endregion

        #region Render Content
        /// <inheritdoc cref="IDocumentationContentExtractor.GetContent"/>
        public override void GetContent(object payload, IClientContentDocument document, IDocumentationEventLogger eventLogger)
        {
            // Stays null unless the payload is an open editor whose print data is a grid.
            IDomainGrid grid = null;
            AdjustPayloadAndGridForOpenEditor(ref payload, ref grid);

            // A false return means the fail reason has already been written into the document, so
            // nothing else is rendered.
            if (!AbortPrintingForNotSupportedBlocks(payload, document))
            {
                return;
            }

            // Header, grid and footer are emitted in this order, so derived classes can place
            // items before and after the grid content.
            PrintHeader(payload, document, eventLogger);
            PrintGrid(grid, payload, document, eventLogger);
            PrintFooter(payload, document, eventLogger);
        }

        /// <summary>
        /// a class returning items to be printed before the content of the grid; u.e. Anhangliste,deklaration
        /// </summary>
        /// <param name="document">to be rendered</param>
        /// <param name="eventLogger">events handled during rendering</param>
        protected virtual void PrintHeader(object payload, IClientContentDocument document, IDocumentationEventLogger eventLogger)
        {
        }

        /// <summary>
        /// renders the Grid and its content asking the underlying grid service to do this item
        /// </summary>
        /// <param name="document">to be rendered</param>
        /// <param name="eventLogger">events handled during rendering</param>
        protected virtual void PrintGrid(IDomainGrid grid, object payload, IClientContentDocument document, IDocumentationEventLogger eventLogger)
        {
            // With a grid from an open editor, that grid's own print supporter renders. Otherwise,
            // for example for a block printed from the project without an open editor, the shared
            // grid print DLC loaded by its service ID renders the payload.
            if (grid != null)
            {
                IPrintSupporter printSupporter = grid.GetService<IPrintSupporter>();
                if (printSupporter != null)
                {
                    printSupporter.DomainGridPrintContentExtractor.GetContent(payload, document, eventLogger);
                }
            }
            else
            {
                IDocumentationContentExtractor extractor = WorkingContext.DlcManager.Load(DomainGridPrintDlcServiceId, true).GetService<IDocumentationContentExtractor>();
                if (extractor != null)
                {
                    extractor.GetContent(payload, document, eventLogger);
                }
            }
        }

        /// <summary>
        /// a class to handle stuff after the real content of the grid is printed
        /// </summary>
        /// <param name="document">to be rendered</param>
        /// <param name="eventLogger">events handled during rendering</param> 
        protected virtual void PrintFooter(object payload, IClientContentDocument document, IDocumentationEventLogger eventLogger)
        { }
        #endregion

        /// <summary>
        /// For an IPrintableEditor, the payload becomes its print data. If that data is a grid, the
        /// grid is handed back and the payload becomes the supporter's context object. For example,
        /// an editor showing a grid yields grid = that grid and payload = the block behind it. Any
        /// other payload leaves both arguments unchanged.
        /// </summary>
        protected static void AdjustPayloadAndGridForOpenEditor(ref object payload, ref IDomainGrid grid)
        {
            if (payload is IPrintableEditor)
            {
                payload = ((IPrintableEditor)payload).GetPrintData(false);

                grid = payload as IDomainGrid;
                if (grid != null)
                {
                    IPrintSupporter printSupporter = grid.GetService<IPrintSupporter>();
                    payload = printSupporter.ContextObject;
                }
            }
        }
        #region private methods

        /// <summary>
        /// Returns true when printing may go on. The name reads the other way round: false means
        /// printing was stopped.
        /// </summary>
        protected static bool AbortPrintingForNotSupportedBlocks(object payload, IClientContentDocument document)
        {
            // The state stays null for payloads that are not ICoreObject or have no IECPL object;
            // printing then proceeds.
            IObjectState state = null;

            if (payload is ICoreObject)
            {
                IIECPLObject blockObject = IecplUtilities.GetIECPLObject(payload as ICoreObject);
                state = blockObject != null ? blockObject.ObjectState : null;
            }

            if (state != null)
            {
                // A block that is either unsupported or not editable is not printed; its state's
                // reason is written instead.
                if (!state.IsSupported || !state.CanEdit)
                {
                    AddFailReasonToPrintout(document, state.Reason);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes one client content item named "net1" containing a SimpleText element with a
        /// single SimpleTextLine. A null message cell or text gives an empty line.
        /// </summary>
        private static void AddFailReasonToPrintout(IClientContentDocument document, IMessageCell messageCell)
        {
            //create a simple text containing the failreason
            string textValue = messageCell?.Text?.ToString() ?? string.Empty;

            // create a new document item builder to write XML messages
            XmlWriter writer = document.CreateClientContentItem("net1");
            //write <SimpleText> element            
            writer.WriteStartElement("SimpleText");
            //write <SimpleTextLine> element
            writer.WriteStartElement ("SimpleTextLine");
            // XmlWriter.WriteString escapes characters such as < and &, so the reason text cannot
            // break the XML structure.
            writer.WriteString(textValue);
            writer.WriteEndElement();
            //close <SimpleText> element
            writer.WriteEndElement();
            // add the data
            document.AddClientContentItem(writer);
        }
        #endregion
    }
}
