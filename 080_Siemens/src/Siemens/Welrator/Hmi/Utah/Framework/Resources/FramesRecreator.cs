/*
 * A project-scoped service that saves the pane layout when a project closes and restores selected
 * panes when a project opens. Attach must run before PostAttach, because PostAttach resolves the
 * event manager from the context that Attach stores. On each ProjectOpened event it refreshes the
 * default active resources and reads the cached FrameLayout XML. For every FrameControl node that
 * passes FrameShouldBeRecreated, it starts the snap-in service named in that node. PreDetach saves
 * the current layout through the FrameManager, and Detach unsubscribes and refreshes the default
 * resources again.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Localize;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.CaptionControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources {
    /// <summary>
    /// Handles the properties of the frames at opening and Closing of a Project.
    /// </summary>
    [UtahSnapInService]
    [UtahLocal]
    [Startup(ProjectTargets.Project, StartupAttribute.StartupOptions.ProjectCreation | StartupAttribute.StartupOptions.ProjectOpen)]
    public class FramesRecreator : ILoadable {
        #region attributes
        private IContext context;
        private IUtahServiceContainer serviceContainer;
        private HmiObjectEventHandler projectOpenedEventHandler;
        private IEventManager projectEventManager;
        private XmlDataSupplier xmlSupplier;

        /// <summary>
        /// Compared as text against the InnerText of a node's TypeFrame element, so it must match
        /// the serialized form of that value exactly.
        /// </summary>
        private string slidingWindowType = "3"; // Using the number directly creates circular dependency with FrameType

        //Default visible resources, which are specified to be visible from the beginning
        private ArrayList defaultActiveResources;
        private IBarManagerCreator creator;
        #endregion

        #region public methods

        /// <summary>
        /// The same context object serves as both the IContext and the service container. The
        /// instance is also registered under its own type, so other code can resolve it from the
        /// context.
        /// </summary>
        public bool Attach(IContext context) {
            this.context = context;

            serviceContainer = this.context;
            ((System.ComponentModel.Design.IServiceContainer)this.context).AddService(typeof(FramesRecreator), this);

            return true;
        }

        public void PostAttach() {
            // The handler is stored so that Detach removes this same delegate from the
            // ProjectOpened targets.
            projectOpenedEventHandler = new HmiObjectEventHandler(OnProjectOpenedEventHandler);
            projectEventManager = (context as IServiceProvider).GetService(typeof(IEventManager)) as IEventManager;
            // If no event manager is available, nothing is subscribed, and frames are never
            // recreated on project open.
            if (projectEventManager != null) {
                projectEventManager["ProjectOpened"].Targets += projectOpenedEventHandler;
            }
        }

        /// <summary>
        /// The layout is saved only when canCloseQuery is true. The method returns Ready in every
        /// case, because StoreFrames logs its errors instead of throwing them.
        /// </summary>
        public PreDetachResult PreDetach(bool canCloseQuery) {
            if (canCloseQuery) {
                StoreSettings();
            }
            return PreDetachResult.Ready;
        }

        public void Detach() {
            if (projectEventManager != null) {
                projectEventManager["ProjectOpened"].Targets -= projectOpenedEventHandler;
            }
            // Passes true here, while the project-open path passes false.
            UpdateDefaultActiveResources(true);
        }
        #endregion


        #region eventhandlers

        private void OnProjectOpenedEventHandler(object sender, HmiObjectEventArgs args) {
            // serviceContainer is null only when Attach has not run, and LoadSnapIn needs it to
            // start services.
            if (serviceContainer != null) {
                UpdateDefaultActiveResources(false);
                ReadDefaultNames();
                RecreateFrames();
            }
        }

        #endregion

        #region private methods

        private void ReadDefaultNames() {
            //Bugfix 140094 : Not used anymore
        }


        /// <summary>
        /// Reads the layout settings and frames recreated
        /// </summary>
        private void RecreateFrames() {
            // A null or empty layout string skips recreation entirely, and defaultActiveResources
            // then keeps its earlier value.
            string frameLayout = CachedSettingsHelper.GetSetting(ResourcesStringDefinitions.FrameLayout, context) as string;
            if (frameLayout != null && !frameLayout.Equals("")) {
                // The XmlDataSupplier is created on first use and reused on later project
                // openings.
                if (xmlSupplier == null) {
                    xmlSupplier = new XmlDataSupplier();
                }
                XmlNodeList framesList = ((IXmlDataSupplier)xmlSupplier).GetNodesWithTagNameFromString(frameLayout, "FrameControl");
                // The cast requires that the cached setting is an ArrayList or null. A null result
                // makes every frame whose state is "None" fail the check.
                defaultActiveResources = (ArrayList)CachedSettingsHelper.GetSetting("ActiveResources_" + ResourcesStringDefinitions.DefaultTypeForActiveResources, context);

                if (framesList != null) {
                    foreach (XmlNode frameNode in framesList) {
                        if (frameNode != null && FrameShouldBeRecreated(frameNode, xmlSupplier)) {
                            LoadSnapIn(frameNode, xmlSupplier);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tests, if frame should be loaded. This is done into this, because not all active resources
        /// should be loaded at startup, because loading time of VisualStudio and NortaVel-Indexservice would grow, because
        /// they are not needed.
        /// </summary>
        /// <param name="node"> Node containing the information about the frame</param>
        private bool FrameShouldBeRecreated(XmlNode node, XmlDataSupplier xmlSupplier) {
            // The frame name is the value of the node's first attribute. The node needs TypeFrame,
            // VisibleFrame and CustomVisibleState child elements, or the result is false. A state
            // of "StayVisible" always recreates the frame. A state of "None" recreates it only if
            // the name is in defaultActiveResources and either VisibleFrame is "true" (any case)
            // or TypeFrame equals slidingWindowType. Example: state "None", name listed,
            // VisibleFrame "False", TypeFrame "3" gives true. Any other state gives false.
            bool result = false;
            if (node.Attributes != null && node.Attributes != null && node.Attributes[0] != null) {
                string frameName = node.Attributes[0].Value;

                XmlNode frameNode = xmlSupplier.ExtractNodeFromNode(node, "TypeFrame");
                XmlNode visibleFrameNode = xmlSupplier.ExtractNodeFromNode(node, "VisibleFrame");
                XmlNode visibleStateNode = xmlSupplier.ExtractNodeFromNode(node, "CustomVisibleState");

                if (frameNode != null && visibleFrameNode != null && visibleStateNode != null) {
                    string frameNodeString = frameNode.InnerText;
                    string visibleFrameNodeString = visibleFrameNode.InnerText;
                    string visibleStateString = visibleStateNode.InnerText;

                    if (visibleStateString.Equals("StayVisible")) {
                        result = true;
                    }
                    else {
                        if (visibleStateString.Equals("None")) {
                            if (defaultActiveResources != null && defaultActiveResources.Contains(frameName)) {
                                if (visibleFrameNodeString.ToLower(XmlDataSupplier.InvariantCultureInfo) == "true" ||
                                    frameNodeString == slidingWindowType) {
                                    result = true;
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        public ICustomizationService CustomizationService {
            get {
                ICustomizationService customizationService = null;
                if (context != null) {
                    customizationService = (ICustomizationService)(context as IServiceProvider).GetService(typeof(ICustomizationService));
                }
                return customizationService;
            }
        }

        /// <summary>
        /// Recreates the frame by loading the right snapin.
        /// </summary>
        /// <param name="node"> Node which contain the information of frame</param>
        private void LoadSnapIn(XmlNode node, XmlDataSupplier xmlSupplier) {
            // A node without a SnapInTypeName element is skipped. Otherwise the named service is
            // started, and that service is expected to bring its frame back.
            XmlNode snapInType = xmlSupplier.ExtractNodeFromNode(node, "SnapInTypeName");

            if (snapInType != null) {
                serviceContainer.EnsureServiceStarted(snapInType.InnerText);
            }
        }

        /// <summary>
        /// Saves all global and local settings for the services embedded to service container
        /// </summary>
        private void StoreSettings() {
            StoreFrames();
        }

        // supply the string, which contains the layout of the panes
        private void StoreFrames() {
            if (context != null && context.Parent != null) {
                // The frame manager is found through the parent context's IDockableFrame service
                // and cast to FrameManager before the layout is saved.
                IFrameGenerator fManager = (context.Parent as IServiceProvider).GetService(typeof(IDockableFrame)) as IFrameGenerator;

                if (fManager != null) {
                    try {
                        ((FrameManager)fManager.GetFrameManager).SaveLastLayout();
                    }
                    catch (Exception e) {
                        // Any failure while saving is logged and swallowed, so closing the project
                        // continues.
                        ErrorService.AddMessageToLogFile(this, e);
                    }
                }
            }
        }
        #endregion

        private IBarManagerCreator Creator {
            get {
                // The bar manager creator is looked up once and then cached for later calls.
                if (creator == null) {
                    creator = (context as IServiceProvider).GetService(typeof(IBarManagerCreator)) as IBarManagerCreator;
                }
                return creator;
            }
        }

        private void UpdateDefaultActiveResources(bool checkGlobal) {
            Creator.UpdateDefaultActiveResources(checkGlobal);
        }
    }
}
