namespace Siemens.Welrator.PlcLanguages.PLInterface.LibElement
{
    using System;
    using WelratorLangIdentDOLExt = Siemens.Welrator.Lang.IdentManager.DOLExternal;
    using WelratorLangIdentDOLInt = Siemens.Welrator.Lang.IdentManager.DOLInternal;
    using Siemens.Automation.Basics;

    /// <summary>
    /// class to check library elements and create "actual values"
    /// </summary>
    /// <remarks>
    /// There are the following operations:
    /// - compute actual values for instructions based on library element: functional and dynamic instructions
    /// </remarks>
    public static class LibSpecificCallUpdate
    {
        /// <summary>
        /// Static helper function tries to create a call updater for the given instruction
        /// </summary>
        /// <param name="instruction">Instruction to create updater for</param>
        /// <param name="service">
        /// returns the dlc of the call updater as output parameter. If there was a call updater,
        ///  the IDlc should be disposed with <see cref="IDlcManager.Unload"/> after the call updater
        /// was used. The IDlc may be reused for later calls. If this returns null, nothing is reserved/bound
        /// and the updater of the instruction will be null too, which means that this instruction uses
        /// the generic updater to generate the update informations 
        /// </param>
        /// <returns>Call update instance for the instruction; null if there is no corresponding instance.
        /// In this case, the specific stuff (Call element, library element etc.) will be generated generic.</returns>
        private static ILibElementSpecificCallUpdateFactory GetLibElementSpecificCallUpdateFactory(WelratorLangIdentDOLExt.Ident.IInstruction instruction, out IDlc service)
        {
            // The cast below needs the internal interface to reach LibraryElementServices, so
            // anything else is rejected up front.
            if (!(instruction is WelratorLangIdentDOLInt.Ident.IInstructionInternal))
            {
                throw new ArgumentException("arguement does not implement the IInstructionInternal interface", "instruction");
            }

            // Both outputs start null so a blank service id leaves no loaded Dlc and no factory,
            // and the caller falls back to the generic update.
            ILibElementSpecificCallUpdateFactory callUpdateFactory = null;
            service = null;

            string dlcID = ((WelratorLangIdentDOLInt.Ident.IInstructionInternal)instruction).LibraryElementServices.GetDlcServiceId();
            if (!string.IsNullOrWhiteSpace(dlcID))
            {
                // The loaded Dlc is handed out through service even when it yields no factory, so
                // the caller must release it in every case.
                service = instruction.GetDlcManager().Load(dlcID, false);
                // A loaded Dlc that is not a service provider simply gives no factory.
                IServiceProvider serviceProvider = service as IServiceProvider;
                if (serviceProvider != null)
                {
                    callUpdateFactory = (ILibElementSpecificCallUpdateFactory)serviceProvider.GetService(typeof(ILibElementSpecificCallUpdateFactory));
                }
            }
            return callUpdateFactory;
        }

        /// <summary>
        /// Static helper function to get the DlcManager
        /// </summary>
        /// <param name="instruction">The instruction to get the DlcManager for</param>
        /// <returns></returns>
        private static IDlcManager GetDlcManager(this WelratorLangIdentDOLExt.Ident.IInstruction instruction)
        {
            if (instruction == null)
            {
                throw new ArgumentNullException("instruction");
            }
            // Walks the ident's manager down to the working context to reach the Dlc manager that
            // loaded the call update service.
            return ((WelratorLangIdentDOLInt.Workflow.IBaseIdentManagerInternal)((WelratorLangIdentDOLInt.Workflow.IIdentManager)instruction.IdentManager)).WorkingContext.DlcManager;
        }

        /// <summary>
        /// Helper function to compute the new actual values from old and new instruction
        /// </summary>
        /// <remarks>The affectedParameters and newActualValues are two parallel arrays defining the update
        /// of instructions - this returns all before instruction deletion. It must be ensured, that
        /// this methode is called before the newInstruction is deleted.</remarks>
        /// <param name="libElementSpecificCallUpdate">The ILibElementSpecificCallUpdate implementation for the instruction; may be null</param>
        /// <param name="oldInstruction">The old instruction</param>
        /// <param name="newInstruction">The new instuction</param>
        /// <param name="affectedParameters">Output parameter: the names of the parameters of the instruction, that are affected by the actual value update</param>
        /// <param name="newActualValues">Output parameter: the actual values corresponding to the affected parameters</param>
        private static void GetNewActualValues(ILibElementSpecificCallUpdate libElementSpecificCallUpdate, WelratorLangIdentDOLExt.Ident.IInstruction oldInstruction, WelratorLangIdentDOLExt.Ident.IInstruction newInstruction,
            out string[] affectedParameters, out string[] newActualValues)
        {
            affectedParameters = null;
            newActualValues = null;

            // Without a specific updater both outputs stay null; the public entry point turns them
            // into empty arrays.
            if (libElementSpecificCallUpdate != null)
            {
                // Only the old instruction is passed here; the new one is already bound into the
                // updater by the factory.
                libElementSpecificCallUpdate.ProvideNewActualValues(oldInstruction, out affectedParameters, out newActualValues);
            }
        }
        #region internal helper methods to wrap up stuff for dispose of IDlc instances

        /// <summary>
        /// helper function to use libElementSpecificCallUpdateFactory-Interface to create instances
        /// </summary>
        /// <param name="libElementSpecificCallUpdateFactory">factory to use (in some scenarions this might be null</param>
        /// <param name="newInstruction">new instruction for update</param>
        /// <returns></returns>
        private static ILibElementSpecificCallUpdate GetLibElementSpecificCallUpdate(ILibElementSpecificCallUpdateFactory libElementSpecificCallUpdateFactory, WelratorLangIdentDOLExt.Ident.IInstruction newInstruction)
        {
            ILibElementSpecificCallUpdate libElementSpecificCallUpdate = null;
            if (libElementSpecificCallUpdateFactory != null)
            {
                // The updater is tied to the new instruction, whose values it computes from the
                // old one.
                libElementSpecificCallUpdate = libElementSpecificCallUpdateFactory.CreateCallUpdate(newInstruction);
            }
            return libElementSpecificCallUpdate;
        }

        /// <summary>
        /// helper function to check for IDlc and unload it if possible
        /// </summary>
        /// <param name="newInstruction">instruction to access Dlc manager</param>
        /// <param name="service">service for unload</param>
        private static void ReleaseDlc(WelratorLangIdentDOLExt.Ident.IInstruction newInstruction, IDlc service)
        {
            if (newInstruction == null)
            {
                throw new ArgumentNullException("newInstruction");
            }
            // Unloading is skipped when the Dlc refuses detaching, so a Dlc still in use elsewhere
            // stays loaded.
            if ((service != null) && (service.CanUnload == PreDetachResults.OK))
            {
                newInstruction.GetDlcManager().Unload(service);
            }
        }
        #endregion

        #region public interface

        /// <summary>
        /// gets the ActualValue/Parameter pairs of the specified instruction
        /// </summary>
        /// <param name="instruction">Instruction to get the actual values for.</param>
        /// <param name="affectedParameters">Output parameter: the names of the parameters of the instruction, that are affected by the actual value update</param>
        /// <param name="newActualValues">Output parameter: the actual values corresponding to the affected parameters</param>
        /// <seealso cref="GetNewActualValues"/>
        /// <remarks>The affectedParameters and newActualValues are two parallel arrays defining the update
        /// of instructions - this returns all before instruction deletion. It must be ensured, that
        /// this methode is called before the newInstruction is deleted.</remarks>
        public static void ProvideNewActualValues(WelratorLangIdentDOLExt.Ident.IInstruction oldInstruction, WelratorLangIdentDOLExt.Ident.IInstruction newInstruction,
            out string[] affectedParameters, out string[] newActualValues)
        {
            if (oldInstruction == null)
            {
                throw new ArgumentNullException("oldInstruction");
            }
            if (newInstruction == null)
            {
                throw new ArgumentNullException("newInstruction");
            }

            // Order matters: the Dlc must stay loaded while the factory and updater run, and is
            // released only afterwards.
            IDlc service;
            ILibElementSpecificCallUpdateFactory libElementSpecificCallUpdateFactory = GetLibElementSpecificCallUpdateFactory(newInstruction, out service);
            ILibElementSpecificCallUpdate libElementSpecificCallUpdate = GetLibElementSpecificCallUpdate(libElementSpecificCallUpdateFactory, newInstruction);
            // This must run before newInstruction is deleted, because the Dlc manager is reached
            // through it.
            GetNewActualValues(libElementSpecificCallUpdate, oldInstruction, newInstruction, out affectedParameters, out newActualValues);
            
            ReleaseDlc(newInstruction, service);
            service = null;

            // Callers always get non-null parallel arrays; no specific updater means two empty
            // arrays.
            if (affectedParameters == null)
            {
                affectedParameters = new string[0];
            }
            if (newActualValues == null)
            {
                newActualValues = new string[0];
            }
        }

        #endregion
    }
}
