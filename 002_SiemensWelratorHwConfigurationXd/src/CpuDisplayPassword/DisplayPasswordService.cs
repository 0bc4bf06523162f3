using System;
using System.Security.Cryptography;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.HwConfiguration.Basics.Meta;

    /// <summary>
    /// Class wraps the core implementation of Display password.
    /// Why this class is created: DisplayPassword default length should be set based on whether protection is using new/old encryption algotithm.
    /// This class will compute password and salt once and updates display password attribute.
    /// </summary>
    internal class DisplayPasswordService : ConfigServiceBase<DisplayPasswordService>
    {
        /// <summary>
        /// When this feature is on, hashing applies to all display protection modules, not just the
        /// NFC subtype.
        /// </summary>
        const string TestFeatureName = "Hwcn-DisplayPassword-SHA256-Enforcement";

        private IHashAlgorithmCryptoServiceProviderFactory m_HashAlgorithmCryptoServiceProviderFactory;

        private ICpuDisplayPasswordDataAccessFactory m_CpuDisplayPasswordDataAccessFactory;

        /// <summary>
        /// Attaches the service.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <returns> true if the service was attached successfully; otherwise false.</returns>
        public override bool Attach(IWorkingContext workingContext)
        {
            this.m_HashAlgorithmCryptoServiceProviderFactory = new HashAlgorithmCryptoServiceProviderFactory();
            this.m_CpuDisplayPasswordDataAccessFactory = new CpuDisplayPasswordDataAccessFactory();
            return base.Attach(workingContext);
        }

        /// <summary>
        /// To execute SetDisplayPassword
        /// Cpu will have the Password and Salt attributes populated.
        /// </summary>
        /// <param name="displaySubModule">display submodule object</param>
        /// <param name="tag">tag</param>
        /// <param name="methodData">mehtod data</param>
        /// <param name="stepNumber">The step number.</param>        
        public override void DoMethod(IConfigObject displaySubModule, string tag, IMethodData methodData, int stepNumber)
        {
            const string nfcSubtype = "S71200G2.CPU.NearFieldCommunication";
            string subtype = "";
            if (displaySubModule != null && displaySubModule.AttributeAccess != null)
            {
                // An empty default keeps the Contains check below from failing when there is no
                // module or attribute access.
                subtype = displaySubModule.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), "");
            }
            // If the SHA256 enforcement feature is enabled, the hash operation is done for all DisplayProtection modules
            // Otherwise, it is only done for 1200G2 CPU
            if (!FeatureSet.Current.IsEnabled(TestFeatureName) && !subtype.Contains(nfcSubtype))
            {
                // An empty return value means no hash was computed.
                methodData.ReturnValue = string.Empty;
                return;
            }

            object password = methodData.Arguments["Password"];
            // Any non-null "NewSalt" value asks for a new salt; its content is ignored.
            var computeSalt = methodData.Arguments["NewSalt"] != null;
            var salt = methodData.Arguments["Salt"];
            var passwordEncryptionAlgorithmVersion = (CryptographicHashAlgorithms)Convert.ToInt32(methodData.Arguments["PasswordEncryptionAlgorithmVersion"]);

            string strSalt = string.Empty;
            if (computeSalt)
            {
                strSalt = Guid.NewGuid().ToString();
            }

            // A given "Salt" overrides a freshly generated one, so existing hashes stay
            // reproducible.
            if (salt != null)
            {
                strSalt = salt as string;
            }

            //used for enhancing security for handling password
            ushort[] passwordArray = password as ushort[];
            if (passwordArray != null)
            {
                StringBuilder sb = new StringBuilder();
                foreach (ushort passwordChar in passwordArray)
                {
                    // The array is read as a zero-terminated buffer; characters after the first
                    // zero are dropped.
                    if (passwordChar == 0)
                    {
                        break;
                    }

                    sb.Append(Convert.ToChar(passwordChar));
                }

                password = sb.ToString();
            }

            // The salt goes in front of the password before hashing, and the same salt is put in
            // front of the result, so verification can take it back out.
            byte[] passwordBytesWithSalt = Encoding.UTF8.GetBytes(strSalt + (string)password);
            using (HashAlgorithm hashAlgorithm = this.m_HashAlgorithmCryptoServiceProviderFactory.Create(passwordEncryptionAlgorithmVersion))
            {
                // An unsupported algorithm version gives an empty result instead of throwing.
                if (hashAlgorithm == null)
                {
                    methodData.ReturnValue = string.Empty;
                    return;
                }

                byte[] passwordHashValue = hashAlgorithm.ComputeHash(passwordBytesWithSalt);
                methodData.ReturnValue = this.GetEncryptedPassword(passwordHashValue, strSalt);
            }
        }

        /// <summary>
        /// null check for parameters.
        /// </summary>
        /// <param name="configObject">object for which init is called</param>
        /// <param name="tag">tag</param>
        /// <param name="exchangeManager">exchangemanager instance</param>
        /// <param name="exchangeData">exchange data present in exchangemanager</param>
        public override void OnExchangeInit(IConfigObject configObject, string tag, IActionManager exchangeManager, IExchangeActionData exchangeData)
        {
            const string nfcSubtype = "S71200G2.CPU.NearFieldCommunication";
            string subtype = "";
            if (configObject != null && configObject.AttributeAccess != null)
            {
                subtype = configObject.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), "");
            }
            // If the SHA256 enforcement feature is enabled, the hash operation is done for all DisplayProtection modules
            // Otherwise, it is only done for 1200G2 CPU
            if (!FeatureSet.Current.IsEnabled(TestFeatureName) && !subtype.Contains(nfcSubtype))
            {
                return;
            }
            // Argument checks come after the subtype gate, so a null configObject without the
            // feature and the NFC subtype returns quietly.
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }

            if (exchangeManager == null)
            {
                throw new ArgumentNullException("exchangeManager");
            }

            if (exchangeData == null)
            {
                throw new ArgumentNullException("exchangeData");
            }

            var rolesOfSubmodule = exchangeData.GetRoles(configObject.ConfigObject);
            IDisplayPasswordExchangeManager displayPasswordExchangeManager = new DisplayPasswordExchangeManager(exchangeData, this.m_CpuDisplayPasswordDataAccessFactory);
            // The source side decides whether a reset is needed and records it; when nothing is
            // recorded, the target step is skipped.
            if (rolesOfSubmodule.HasFlag(ActionObjectRoles.CpuSourceDisplaySubmodule))
            {
                if (!displayPasswordExchangeManager.IsLogMessageAddedOnPreExchange())
                {
                    return;
                }
            }

            // The target step resets the password only when the source step recorded an algorithm
            // change.
            if (rolesOfSubmodule.HasFlag(ActionObjectRoles.CpuTargetDisplaySubmodule))
            {
                displayPasswordExchangeManager.ResetPasswordOnPostExchange();
            }
        }

        /// <summary>
        /// Gets encrypted string for a given hash and salt.
        /// </summary>
        /// <param name="passwordHashValue">hash value</param>
        /// <param name="strSalt">salt value</param>
        /// <returns>combined encrypted string</returns>
        private string GetEncryptedPassword(byte[] passwordHashValue, string strSalt)
        {
            // Each hash byte becomes one char between 0 and 255. For example, a 36-char GUID salt
            // and a 32-byte hash give a 68-char string.
            char[] combinedArray = new char[strSalt.Length + passwordHashValue.Length];

            int index = 0;
            for (; index < strSalt.Length; index++)
            {
                combinedArray[index] = strSalt[index];
            }

            for (int i = 0; i < passwordHashValue.Length; i++)
            {
                combinedArray[index] = (char)passwordHashValue[i];
                index++;
            }

            return new string(combinedArray);
        }
    }
}
