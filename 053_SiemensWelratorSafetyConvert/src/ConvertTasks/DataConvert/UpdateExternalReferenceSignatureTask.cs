/*
 * Convert task that, for an F-CPU of the Plus type, has the signature service update the KHP
 * consistency persistence. It picks the data version from the project version the conversion
 * starts from. For any other CPU, Run returns without calling the service.
 */
using Siemens.Welrator.Lang.Model.DB;
using Siemens.Welrator.Lang.Upgrade.Interface;
using Siemens.Welrator.Safety.Convert.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
using System;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class UpdateExternalReferenceSignatureTask : BaseConvertTask<MainConvertContext>
    {
        /// <summary>
        /// Injected through the constructor and used only by Run.
        /// </summary>
        private readonly IPlainFunctionalSignatureService m_SignatureService;

        public UpdateExternalReferenceSignatureTask(IPlainFunctionalSignatureService signatureService)
        {
            m_SignatureService = signatureService;
        }

        public override void Run()
        {
            // A context without an F-CPU ends the task before FCpu is read.
            if(!Context.IsFCpu)
            {
                return;
            }

            // The update is only done for CPUs of the Plus type.
            if (Context.FCpu.TypeInformation.IsPlus)
            {
                // The comparison uses the enum's underlying numbers. Undefined (0) and V14SPx (1)
                // select UNDEFINED, and every member numbered 2 or above selects VERSION_1st.
                bool isV15AndLater = FromVersion >= ConvertFromVersion.V15;
                Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM.KnowHowProtectedFunctionalSignatureDataVersion khpVersionToUpdate;
                if (isV15AndLater)
                {
                    khpVersionToUpdate = KnowHowProtectedFunctionalSignatureDataVersion.VERSION_1st;
                }
                else
                {
                    // For projects older than V15 the khpversion is set to UNDEFINED.
                    khpVersionToUpdate = KnowHowProtectedFunctionalSignatureDataVersion.UNDEFINED;
                }
                m_SignatureService.UpdateKhpConsistencyPersistenceOnConvert(Context.FCpu, khpVersionToUpdate);
            }
        }
    }
}
