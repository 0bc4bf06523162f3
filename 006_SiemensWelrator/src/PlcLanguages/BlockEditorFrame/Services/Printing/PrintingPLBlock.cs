/*
 * Builds print documentation content for a PLC block, either from an editor that is open or from
 * the block's stored project object. GetContent is the entry point: editor payloads go to
 * PrintEditor, and a project object with an open registered editor is printed through that
 * editor's language service. Otherwise GetContent adds footer, header and interface, then checks
 * open mode and hands the block body to a printing module chosen by the block's language.
 * GetContent stores the payload in m_PayLoad, which PrintEditor later reads to decide whether to
 * print everything. The nested command handler lets an editor start printing itself from a
 * command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Printing.Client;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.Editor.Logic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.TagComments;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Printing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.TextualInterfaceEditor;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.OpenModeProvider;
using Siemens.Welrator.PlcLanguages.Controls.CommandHandlers;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Printing;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Printing
{
	/// <summary>
	/// Depends on the base class for WorkingContext, GetService, header, footer and grid printing,
	/// and for the settings and resource helpers used below.
	/// </summary>
	public class PrintingPLBlock : PrintingIECPLObject
	{
		/// <summary>
		/// Handles the "Common.DocumentSelectionRequest" command for one editor by printing that
		/// editor through PrintingBase.PrintEditor.
		/// </summary>
		private class CommandHandler : UICommandHandler
		{
			private readonly IBlockEditorLogic m_Editor;
			/// <summary>
			/// May be null, in which case Execute prints without any preparation step.
			/// </summary>
			private readonly Action m_PreparePrint;

			public CommandHandler(IBlockEditorLogic editor, Action preparePrint)
				: base("Common.DocumentSelectionRequest")
			{
				if (editor == null)
				{
					throw new ArgumentNullException("editor");
				}
				m_Editor = editor;
				m_PreparePrint = preparePrint;
			}

			/// <summary>
			/// Runs the optional preparation callback first, then builds a job name from the block
			/// name. For a block named "Main" whose core object is transient, the name becomes
			/// "Main - online". The editor must also implement IPrintableEditor, or the cast in the
			/// return statement throws.
			/// </summary>
			public override CommandResult Execute(ICommand command)
			{
				if (command == null)
				{
					throw new ArgumentNullException("command");
				}
				if (m_PreparePrint != null)
				{
					m_PreparePrint();
				}
				string name = ((IIECPLObject)m_Editor.CodeBlock).Name;
				if (((IBusinessLogicObject)m_Editor.CodeBlock).CoreObject.IsTransient)
				{
					name += " - online";
				}
				return new CommandResult(CommandReturnCodes.Success, PrintingBase.PrintEditor((IPrintableEditor)m_Editor, name));
			}
		}

		/// <summary>
		/// Holds the payload of the latest GetContent call; PrintEditor treats a project-object
		/// payload as a request to print everything.
		/// </summary>
		private object m_PayLoad;

		/// <summary>
		/// These two values match the convention of GetDeclarationViewType, where true means the
		/// textual interface view and false means the grid.
		/// </summary>
		private const bool GridView = false;

		private const bool TextualView = true;

		private const string s_TextualViewId = "Siemens.Welrator.PlcLanguages.BRIVOBEXEditor.TextualInterfaceView";

		private const string s_BrivoBexEditorViewId = "Siemens.Welrator.PlcLanguages.BRIVOBEXEditor.BRIVOBEXEditorView";

		public static IUICommandHandler CreateCommandHandler(IBlockEditorLogic editor, Action preparePrint)
		{
			return new CommandHandler(editor, preparePrint);
		}

		/// <summary>
		/// Produces content for one payload. An editor is printed as shown on screen. A project
		/// object is printed through its open editor when one is registered, and otherwise from
		/// stored data. Folders and controller target objects produce no content here; their
		/// children come from GetSubstructure instead.
		/// </summary>
		public override void GetContent(object payload, IClientContentDocument document, IDocumentationEventLogger eventLogger)
		{
			m_PayLoad = payload;
			if (payload is IPrintableEditor)
			{
				PrintEditor((IPrintableEditor)payload, document, eventLogger);
				return;
			}
			ICoreObject iCoreObject;
			if (payload is ICoreObject)
			{
				IEditorRegistry iEditorRegistry = base.WorkingContext.DlcManager.LoadByDlcId<IEditorRegistry>(BlockEditorFrameDlcIds.EditorRegistry, ThrowOnError.Yes);
				if (iEditorRegistry != null)
				{
					IBlock iBlock = IecplUtilities.GetIECPLObject(payload as ICoreObject) as IBlock;
					// Know-how-protected failsafe blocks skip the open-editor route and go on to
					// the stored-data path.
					if (!IsKnowHowProtectedFBlock(iBlock))
					{
						IEditor registeredEditor = iEditorRegistry.GetRegisteredEditor(payload as ICoreObject);
						if (registeredEditor != null)
						{
							BlockEditorLogicBase languageService = LanguageServiceProviderExtensions.GetLanguageService<BlockEditorLogicBase>((ILanguageServiceProvider)registeredEditor);
							if (languageService != null)
							{
								PrintEditor(languageService, document, eventLogger);
							}
							// Once a registered editor is found, nothing more is printed from
							// stored data, even if it offers no block editor language service.
							return;
						}
					}
				}
			}
			iCoreObject = (payload as ICoreObject);
			if (iCoreObject.IsTypeOf(typeof(ControllerTargetData)) || iCoreObject.IsTypeOf("Siemens.Automation.DomainModel.FolderData"))
			{
				return;
			}
			IBlock iBlock2 = (IBlock)IecplUtilities.GetIECPLObject(iCoreObject);
			IObjectState objectState = ((IIECPLObject)iBlock2).ObjectState;
			if (objectState != null)
			{
				bool isSupported = objectState.IsSupported;
				// An unsupported or non-editable block gets only one text line holding the state's
				// reason, with an empty line when there is no reason, and nothing else.
				if (!isSupported || !objectState.CanEdit)
				{
					object reasonText = objectState.Reason?.Text?.ToString();
					if (reasonText == null)
					{
						reasonText = string.Empty;
					}
					string value = (string)reasonText;
					XmlWriter xmlWriter = document.CreateClientContentItem("net1");
					xmlWriter.WriteStartElement("SimpleText");
					xmlWriter.WriteStartElement("SimpleTextLine");
					xmlWriter.WriteString(value);
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
					document.AddClientContentItem(xmlWriter);
					return;
				}
			}
			// Keeps the block's ident manager registered for this thread during all of the
			// printing below, including the modules loaded per language.
			using (((IBaseIdentManager)((IIECPLObject)iBlock2).IdentManager).Register(IdentManagerRegisterMode.ThreadRegister))
			{
				PrintClientFooterExtension(iCoreObject, document, eventLogger);
				PrintHeader(iCoreObject, document, eventLogger);
				// The interface is printed by default; only the basic-subset mode consults the
				// user's PrintInterface display setting.
				bool printInterface = true;
				if (document.ShouldPrintBasicSubset())
				{
					ISettingsService service = GetService<ISettingsService>();
					printInterface = service.GetValue<bool>("Welrator/Lang/Frame/DisplaySettings/PrintInterface");
				}
				bool declarationViewType = GetDeclarationViewType(iCoreObject);
				// ProDiag blocks never get an interface section here; their module prints all of
				// their content in the switch below.
				if (printInterface && ((IBlockBase)iBlock2).Language != ProgrammingLanguage.IEC_PRODIAG)
				{
					if (!declarationViewType)
					{
						PrintGrid(null, iCoreObject, document, eventLogger);
					}
					else
					{
						IDocumentationContentExtractor documentationContentExtractor = (IDocumentationContentExtractor)LoadDlc("Siemens.Welrator.PlcLanguages.TextualInterfaceEditor.PrintingDeclEditorBlock");
						documentationContentExtractor.GetContent(iCoreObject, document, eventLogger);
					}
				}
				IOpenModeProvider languageServiceProvider = ((ILanguageServiceProvider)iBlock2).GetLanguageService(typeof(IOpenModeProvider)) as IOpenModeProvider;
				if (languageServiceProvider != null)
				{
					OpenMode state = languageServiceProvider.GetOpenMode().State;
					// The forced know-how frame state counts as protected only when the block
					// itself is flagged as know-how protected.
					bool isForcedKnowHowProtected = state == OpenMode.KnowHowProtectedButForcedKHFrameOpened && ((IIECPLObject)iBlock2).IsKnowHowProtected;
					// Protected blocks stop after header and interface. A warning naming
					// "PLC/Block" goes to the event logger, and a feedback message goes to the
					// output window when the document offers a feedback context.
					if (state == OpenMode.KnowHowProtected || isForcedKnowHowProtected)
					{
						IIECPLObject protectedBlock = iBlock2;
						MultiLanguageString knowHowMessage = new MultiLanguageString("MsgKnowhowProtected", typeof(PrintingResources));
						string format = knowHowMessage.ToString();
						string warning = string.Format(format, ((ITargetInfoProvider)protectedBlock).PLC.Name + "/" + protectedBlock.Name);
						eventLogger.LogWarning(warning);
						IFeedbackContext service2 = document.GetService<IFeedbackContext>();
						if (service2 != null)
						{
							service2.Log("BlockEditorFrameFeedback", "MSG_KNOW_HOW_PROTECTED", DisplayStrategy.OutputWindow, new MessageCellParameters(null, ((ITargetInfoProvider)protectedBlock).PLC.Name + "/" + protectedBlock.Name));
						}
						return;
					}
					// Read-only blocks get a single text line with the read-only message in place
					// of their body.
					if (state == OpenMode.ReadOnly)
					{
						IIECPLObject readOnlyBlock = iBlock2;
						string arg = string.Format(new MultiLanguageString("MsgReadOnly", typeof(PrintingResources)).ToString(), ((ITargetInfoProvider)readOnlyBlock).PLC.Name + "/" + readOnlyBlock.Name);
						XmlWriter xmlWriter2 = document.CreateClientContentItem("net1");
						xmlWriter2.WriteStartElement("SimpleText");
						xmlWriter2.WriteStartElement("SimpleTextLine");
						xmlWriter2.WriteString(arg);
						xmlWriter2.WriteEndElement();
						xmlWriter2.WriteEndElement();
						document.AddClientContentItem(xmlWriter2);
						return;
					}
				}
				switch (((IBlockBase)iBlock2).Language)
				{
				case ProgrammingLanguage.IEC_BRIVOBEX:
				case ProgrammingLanguage.IEC_CLASS_BRIVOBEX:
				{
					bool isClassBlock = ((IIECPLObject)iBlock2).Blocktype == BlockClass.Class;
					string serviceId = isClassBlock ? "Siemens.Welrator.PlcLanguages.BRIVOBEXEditor.PrintingBRIVOBEXClassBlock" : "Siemens.Welrator.PlcLanguages.BRIVOBEXEditor.PrintingBRIVOBEXBlock";
					IDocumentationContentExtractor documentationContentExtractor = (IDocumentationContentExtractor)LoadDlc(serviceId);
					documentationContentExtractor.GetContent(iCoreObject, document, eventLogger);
					// Symbol tables are added only for non-class BRIVOBEX blocks, and only for the
					// first compile unit.
					if (!isClassBlock && iBlock2.CompileUnits.Count > 0)
					{
						PrintSymbolTables(iBlock2.CompileUnits[0], document, eventLogger);
					}
					break;
				}
				case ProgrammingLanguage.IEC_GRAPH:
				case ProgrammingLanguage.IEC_CLASS_GRAPH:
				{
					IDocumentationContentExtractor documentationContentExtractor = (IDocumentationContentExtractor)LoadDlc("Siemens.Welrator.PlcLanguages.GraphEditor.Printing.PrintingGraphBlock");
					documentationContentExtractor.GetContent(iCoreObject, document, eventLogger);
					break;
				}
				case ProgrammingLanguage.IEC_PRODIAG:
				{
					IDocumentationContentExtractor documentationContentExtractor = (IDocumentationContentExtractor)LoadDlc("IECPL.ProDiag.Printing");
					// The ProDiag module first splits the block into sub-items, and each sub-item
					// is then printed in turn.
					foreach (object item in (object[])documentationContentExtractor.GetSubstructure(iCoreObject, document.DocumentationAttributes))
					{
						documentationContentExtractor.GetContent(item, document, eventLogger);
					}
					break;
				}
				case ProgrammingLanguage.IEC_CEM:
				{
					IDocumentationContentExtractor documentationContentExtractor = (IDocumentationContentExtractor)LoadDlc("Siemens.Welrator.Lang.CemEditor.Frame.CemPrintingService");
					documentationContentExtractor.GetContent(iCoreObject, document, eventLogger);
					break;
				}
				default:
				{
					// Know-how-protected failsafe blocks of the other languages get no body
					// content.
					if (IsKnowHowProtectedFBlock(iBlock2))
					{
						break;
					}
					// The frame manager is given the payload and then disposed after printing. The
					// draw settings object is registered under both draw-settings interfaces and
					// disposed first, so the frame manager only uses it while printing.
					BlockEditorLogicBase languageFrameManager = (BlockEditorLogicBase)LoadDlc("Siemens.Welrator.PlcLanguages.PLFrame.LanguageFrameManager");
					((IViewDomainLogic)languageFrameManager).SetPayload(payload);
					using (languageFrameManager)
					{
						using (DrawSettings drawSettings = new DrawSettings(languageFrameManager.DisplaySettings))
						{
							languageFrameManager.LanguageServiceContainer.AddService(typeof(IDrawSettings), drawSettings);
							languageFrameManager.LanguageServiceContainer.AddService(typeof(IFLGDrawSettings), drawSettings);
							IFLGFeatureSet featureSet = languageFrameManager.FeatureSetProvider.GetFeatureSet<IFLGFeatureSet>();
							languageFrameManager.LanguageServiceContainer.AddService(typeof(IFLGFeatureSet), featureSet);
							PrintEditorContent(languageFrameManager, printAll: true, document, eventLogger);
						}
					}
					break;
				}
				}
			}
		}

		/// <summary>
		/// Returns the children of a controller target object in reverse of the order they are
		/// linked, so each one is printed as its own item. Any other payload, including null, has
		/// no substructure.
		/// </summary>
		public override object[] GetSubstructure(object payload, IDocumentationAttributes documentationAttributes)
		{
			ICoreObject coreObject = payload as ICoreObject;
			object[] result;
			if (coreObject != null && coreObject.IsTypeOf(typeof(ControllerTargetData)))
			{
				using (ICoreObjectCollection coreObjectCollection = coreObject.GetLinkedObjects(ControllerTargetData.Children, (GetLinkedObjectsFlags)32))
				{
					IEnumerable<ICoreObject> source = coreObjectCollection.ToArray().Reverse();
					result = source.Cast<object>().ToArray();
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Returns true only for BRIVOBEX FB, FC or FUN blocks whose interface is set to the textual
		/// view; every other block uses the grid.
		/// </summary>
		private static bool GetDeclarationViewType(ICoreObject coreObject)
		{
			ICodeBlock codeBlock = coreObject.GetBusinessLogic("PlcLanguages.BlockLogic.BlockService") as ICodeBlock;
			if (codeBlock != null)
			{
				BlockClass blocktype = ((IIECPLObject)codeBlock).Blocktype;
				if (blocktype.Equals(BlockClass.FB) || blocktype.Equals(BlockClass.FC) || blocktype.Equals(BlockClass.FUN))
				{
					if (((IBlockBase)codeBlock).Language.Equals(ProgrammingLanguage.IEC_BRIVOBEX))
					{
						return global::Siemens.Welrator.Lang.PLInternal.BlockInterface.Utilities.IsTextualView((IIECPLObject)codeBlock);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Null blocks return false; true needs both the failsafe flag and know-how protection.
		/// </summary>
		private static bool IsKnowHowProtectedFBlock(IBlock block)
		{
			if (block != null && ((IIecplSafetyFacade)IecplUtilitiesFacade.Instance).IsFailsafeBlock(block) && ((IIECPLObject)block).IsKnowHowProtected)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Prints an editor's content. It first finds the block's core object and view for the
		/// three kinds of editor it supports, and throws NotSupportedException for any other kind.
		/// When printing everything, it finds the sibling views under the same editor page so that
		/// both the interface and the code body are printed.
		/// </summary>
		private void PrintEditor(IPrintableEditor editor, IClientContentDocument document, IDocumentationEventLogger eventLogger)
		{
			ICoreObject coreObject = null;
			IView view = null;
			IDomainGrid domainGrid = null;
			BlockEditorLogicBase blockEditor = editor as BlockEditorLogicBase;

			if (blockEditor != null)
			{
				view = blockEditor.BlockEditorControlBase;
				// For block editors the header refers to the owning class block when the edited
				// block is a method.
				coreObject = GetPrintableRootCoreObject(editor);
			}
			else if (editor.GetPrintData(false) is IDomainGrid)
			{
				view = (IView)editor;
				domainGrid = editor.GetPrintData(false) as IDomainGrid;
				var supporter = domainGrid.GetService<IPrintSupporter>();
				coreObject = supporter.ContextObject as ICoreObject;
				// A grid whose context is an interface editor context rather than a core object
				// takes the block from that context.
				if (coreObject == null && supporter.ContextObject is InterfaceEditorContext context)
				{
					coreObject = context.Block;
				}
			}
			else if (editor is ITextualInterfaceView)
			{
				view = (IView)editor;
				coreObject = ((IBusinessLogicObject)((ITextualInterfaceView)view).CodeBlock).CoreObject;
			}
			else
			{
				var editorName = editor?.ToString();
				throw new NotSupportedException("printing from " + editorName + " is not supported!");
			}

			// Printing from the project tree, where GetContent received a core object, always
			// prints the full content, even when the document does not ask for it.
			var printAll = document.ShouldPrintAll() || m_PayLoad is ICoreObject;
			var editorPageFrame = GetEditorPageFrame(view);

			if (printAll && view != null)
			{
				// When started from a code view, this looks for the interface view: its grid when
				// it has one, or the textual interface view itself.
				if (domainGrid == null && editorPageFrame != null)
				{
					// non grid views
					var viewsFromParentFrame = GetViewsFromParentFrame(editorPageFrame);
					// The last view found under the page frame is taken as the interface view;
					// none is taken if the frame has no view frames at all.
					IView view2 = viewsFromParentFrame.LastOrDefault();
					if (view2 is IPrintableEditor editor2)
					{
						domainGrid = editor2.GetPrintData(false) as IDomainGrid;
					}

					if (domainGrid == null && view2 is ITextualInterfaceView editorView2)
					{
						editor = view2 as IPrintableEditor;
					}
				}
				else if (editorPageFrame != null)
				{
					// grid views
					IView[] viewsFromParentFrame2 = GetViewsFromParentFrame(editorPageFrame);
					// When started from the interface grid, the first block editor control on the
					// page becomes the editor, so the code body is printed after the grid.
					var firstOrDefault = viewsFromParentFrame2.OfType<IBlockEditorControlBase>().FirstOrDefault();
					if (firstOrDefault != null)
					{
						editor = firstOrDefault.BlockEditorLogicBase;
					}
				}

				if (document.ShouldPrintBasicSubset())
				{
					var service = GetService<ISettingsService>();
					if (!service.GetValue<bool>("Welrator/Lang/Frame/DisplaySettings/PrintInterface"))
					{
						// Dropping the grid here leaves the interface out while the body is still
						// printed.
						domainGrid = null;
					}
				}
			}

			PrintClientFooterExtension(coreObject, document, eventLogger);
			PrintHeader(coreObject, document, eventLogger);
			if (domainGrid != null && !GetDeclarationViewType(coreObject))
			{
				// Wiring output is turned off and textual output turned on only while the grid
				// prints. For example, a selection of Wiring|Graphic becomes Graphic|Textual and
				// is then set back to Wiring|Graphic afterwards.
				var documentationAttribute = document.DocumentationAttributes["SelectedOptions"];
				var documentationOption = (DocumentationOption)documentationAttribute.Value;
				documentationAttribute.Value = (documentationOption & ~DocumentationOption.Wiring) | DocumentationOption.Textual;
				PrintGrid(domainGrid, coreObject, document, eventLogger);
				documentationAttribute.Value = documentationOption;
			}
			else if (editor is ITextualInterfaceView && printAll)
			{
				// textual block
				// textual view
				PrintEditorContent(editor, printAll, document, eventLogger);
				// After the textual interface is printed, the BRIVOBEX code view on the same page
				// becomes the editor, so the next step prints the code body.
				IView[] viewsFromParentFrame3 = GetViewsFromParentFrame(editorPageFrame);
				var viewframeById = GetViewFramebyId(viewsFromParentFrame3, s_BrivoBexEditorViewId) as IBlockEditorControlBase;
				if (viewframeById != null)
				{
					editor = viewframeById.BlockEditorLogicBase;
				}
			}

			// Without printAll, a grid that was printed is the only content; otherwise the
			// editor's content follows, but only when an editor page frame was found.
			if (printAll || domainGrid == null)
			{
				if (editorPageFrame != null)
				{
					PrintEditorContent(editor, printAll, document, eventLogger);
				}
			}

			// The know-how feedback is logged only for block editors whose current block is
			// know-how protected, and only when the document offers a feedback context.
			if (blockEditor == null || !blockEditor.IsCurrentBlockKnowHowProtected())
			{
				return;
			}

			IFeedbackContext service2 = document.GetService<IFeedbackContext>();
			if (service2 == null || blockEditor.IecplObject == null)
			{
				return;
			}

			if (blockEditor.IecplObject == null)
			{
				return;
			}

			service2.Log("BlockEditorFrameFeedback", "MSG_KNOW_HOW_PROTECTED", DisplayStrategy.OutputWindow, new MessageCellParameters(null, blockEditor.IecplObject.PLC.Name + "/" + blockEditor.IecplObject.Name));
		}

		/// <summary>
		/// Collects the views of all view frames nested anywhere below the page frame, in the order
		/// they are enumerated.
		/// </summary>
		private static IView[] GetViewsFromParentFrame(IEditorPageFrame parentFrame)
		{
			return parentFrame.GetChildFramesRecursive<IViewFrame>().Select((IViewFrame viewFrame) => viewFrame.View).ToArray();
		}

		/// <summary>
		/// Maps a method block to its class block, so that the header and interface refer to the
		/// class that owns the method. Unknown editor kinds yield null.
		/// </summary>
		private static ICoreObject GetPrintableRootCoreObject(IPrintableEditor editor)
		{
			ICoreObject coreObject = null;
			if (editor is BlockEditorLogicBase editorLogic)
			{
				coreObject = ((IBusinessLogicObject)editorLogic.CodeBlock).CoreObject;
			}
			else if (editor is ITextualInterfaceView)
			{
				coreObject = ((IBusinessLogicObject)((ITextualInterfaceView)editor).CodeBlock).CoreObject;
			}
			else if (editor.GetPrintData(false) is IDomainGrid)
			{
				var coreObject2 = editor.GetPrintData(false) as IDomainGrid;
				var service = coreObject2.GetService<IPrintSupporter>();
				coreObject = service.ContextObject as ICoreObject;
				if (coreObject == null && service.ContextObject is InterfaceEditorContext context)
				{
					coreObject = context.Block;
				}
			}

			if (coreObject != null)
			{
				var iecplObject = (IBlockBase)((IIecplNavigationFacade)IecplUtilitiesFacade.Instance).GetIECPLObject(coreObject);
				if (((IIECPLObject)iecplObject).Blocktype == BlockClass.Method)
				{
					var methodBlock = (IMethodBlock)iecplObject;
					IBlockBase classBlock = methodBlock.ClassBlock;
					iecplObject = classBlock;
				}
				coreObject = ((IBusinessLogicObject)iecplObject).CoreObject;
			}
			return coreObject;
		}

		/// <summary>
		/// Returns the first view whose frame has the given view id, or null when none matches.
		/// </summary>
		private static IView GetViewFramebyId(IEnumerable<IView> views, string viewId)
		{
			return views.FirstOrDefault((IView view) => view.ViewFrame.ViewId.Equals(viewId));
		}

		/// <summary>
		/// Walks up the frame tree to the nearest editor page frame. The first frame tested is the
		/// view frame's grandparent, so its direct parent is never returned. The walk returns null
		/// at the root, and also when the view has no frame.
		/// </summary>
		private static IEditorPageFrame GetEditorPageFrame(IView view)
		{
			IFrame frame = view?.ViewFrame;
			if (frame == null)
			{
				return null;
			}
			else
			{
				IFrame pframe = frame.ParentFrame;
				do
				{
					pframe = pframe.ParentFrame;
				}
				while (pframe != null && !(pframe is IEditorPageFrame));
				return pframe as IEditorPageFrame;
			}
		}

		/// <summary>
		/// Asks the editor for the full print data when printAll is set and for a reduced set
		/// otherwise. Null print data adds nothing.
		/// </summary>
		protected void PrintEditorContent(IPrintableEditor editor, bool printAll, IClientContentDocument document, IDocumentationEventLogger eventLogger)
		{
			object printData = editor.GetPrintData(!printAll);
			if (printData != null)
			{
				PrintingBase.RenderItself(printData, document, eventLogger);
			}
		}

		protected void PrintSymbolTables(ICompileUnit compileUnit, IClientContentDocument document, IDocumentationEventLogger eventLogger)
		{
			if (compileUnit == null)
			{
				throw new ArgumentNullException("compileUnit");
			}
			bool isFailsafeBlock = ((IIecplSafetyFacade)IecplUtilitiesFacade.Instance).IsFailsafeBlock(compileUnit.Parent);
			// Basic-subset documents include symbol tables only for failsafe blocks.
			if (!isFailsafeBlock && document.ShouldPrintBasicSubset())
			{
				return;
			}
			using (((IBaseIdentManager)((IIECPLObject)compileUnit.Parent).IdentManager).Register(IdentManagerRegisterMode.ThreadRegister))
			{
				PrintRelevantSymbols(compileUnit, document);
			}
		}

		/// <summary>
		/// Adds one portrait table with symbol, address, type and comment columns, weighted
		/// 20/20/20/40. Only tags whose ident is an operand become rows, and the table is added
		/// even when it has no rows.
		/// </summary>
		private void PrintRelevantSymbols(ICompileUnit compileUnit, IClientContentDocument document)
		{
			ResourceManager resManager = PrintingIECPLObject.GetResManager();
			SingleFragmentTable singleFragmentTable = new SingleFragmentTable();
			singleFragmentTable.IntendedLayout = TableLayout.Portrait;
			singleFragmentTable.RootColumns = new List<ColumnDescription>
			{
				ClientDocumentExtensions.CreateColumn(resManager, "symbol", 20),
				ClientDocumentExtensions.CreateColumn(resManager, "address", 20),
				ClientDocumentExtensions.CreateColumn(resManager, "type", 20),
				ClientDocumentExtensions.CreateColumn(resManager, "comment", 40)
			};
			SingleFragmentTable table = singleFragmentTable;
			using (ITagCommentLogic tagCommentLogic = new TagCommentLogic(compileUnit, null))
			{
				foreach (ITagInfo item in tagCommentLogic)
				{
					if (item.Ident is IOperand operand)
					{
						LeafRow row = new LeafRow();
						// When hierarchical comments are enabled but a tag has none, the cell
						// falls back to the tag's plain comment.
						string comment = PrintHierarchicalComments ? item.HierarchicalComment : null;
						row.Cells = new List<Cell>
						{
							new TextCell(item.Name),
							new TextCell(item.Info),
							new TextCell(operand.Type.TypeClass.ToString()),
							new TextCell(comment ?? item.Comment)
						};
						table.AddRow(row);
					}
				}
			}
			document.AddClientContentItem(table);
		}

		/// <summary>
		/// Loads a module by service id and returns null when the loaded object is not an IDlc;
		/// callers cast the result directly.
		/// </summary>
		public IDlc LoadDlc(string serviceId)
		{
			return base.WorkingContext.DlcManager.Load(serviceId) as IDlc;
		}

		/// <summary>
		/// Subclasses can override this to put hierarchical comments in the symbol table's comment
		/// column.
		/// </summary>
		protected virtual bool PrintHierarchicalComments => false;
	}
}
