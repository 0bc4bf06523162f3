using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.CpuDisplayPassword
{
    /// <summary>
    /// The class provides the functions to access configuration data of the CPU display submodule.
    /// </summary>
    internal class CpuDisplayPasswordConfigObjectDataAccess : ICpuDisplayPasswordConfigObjectDataAccess
    {
        /// <summary>
        /// Set once by the constructor. Every property below reads or writes attributes on this one
        /// submodule.
        /// </summary>
        readonly IConfigBase m_DisplaySubModule = null;

        /// <summary>
        /// Constructor for the <see cref="CpuDisplayPasswordConfigObjectDataAccess" /> class.
        /// </summary>
        /// <param name="displaySubModule">The display sub module of the CPU.</param>
        internal CpuDisplayPasswordConfigObjectDataAccess(IConfigBase displaySubModule)
        {
            this.m_DisplaySubModule = displaySubModule;
        }

        /// <summary>
        /// Read straight from the submodule. If the attribute cannot be read, 1 is returned.
        /// </summary>
        int ICpuDisplayPasswordConfigObjectDataAccess.DisplayPasswordEncryptionAlgorithmVersion
        {
            get
            {
                return this.m_DisplaySubModule.AttributeAccess.GetAnyAttribute<int>
                    ("DisplayPasswordEncryptionAlgorithmVersion", new AttributeAccessCode(), 1);
            }
        }

        /// <summary>
        /// The property defines the display password.
        /// </summary>
        string ICpuDisplayPasswordConfigObjectDataAccess.DisplayPassword
        {
            get
            {
                // If the attribute cannot be read, an empty string is returned, so callers cannot
                // tell a missing password from an empty one.
                return this.GetCpuDisplayPasswordAttribute<string>("DisplayPassword", new AttributeAccessCode(), string.Empty);
            }
            set
            {
                this.SetCpuDisplayPasswordAttribute<string>("DisplayPassword", value);
            }
        }

        /// <summary>
        /// The property defines whether the display protection is enabled or not.
        /// </summary>
        bool ICpuDisplayPasswordConfigObjectDataAccess.EnableDisplayProtection
        {
            get
            {
                // If the attribute cannot be read, false is returned, so protection reads as
                // disabled.
                return this.GetCpuDisplayPasswordAttribute("EnableDisplayProtection", new AttributeAccessCode(), false);
            }
            set
            {
                this.SetCpuDisplayPasswordAttribute<bool>("EnableDisplayProtection", value);
            }
        }

        /// <summary>
        /// Password entered by the user to ensure proper display password is configured
        /// </summary>
        string ICpuDisplayPasswordConfigObjectDataAccess.ConfirmDisplayPassword
        {
            get
            {
                // This is written together with DisplayPassword, so both hold the same value after
                // a password is set.
                return this.GetCpuDisplayPasswordAttribute<string>("ConfirmDisplayPassword", new AttributeAccessCode(), string.Empty);
            }
            set
            {
                this.SetCpuDisplayPasswordAttribute<string>("ConfirmDisplayPassword", value);
            }
        }

        /// <summary>
        /// The property to get the length of display password.
        /// </summary>
        uint ICpuDisplayPasswordConfigObjectDataAccess.LengthDisplayPassword
        {
            get
            {
                // If the attribute cannot be read, 0 is returned.
                return this.GetCpuDisplayPasswordAttribute<uint>("LengthDisplayPassword", new AttributeAccessCode(), 0);
            }
        }

        /// <summary>
        /// Get the attribute value of the CPU display submodule.
        /// </summary>
        /// <param name="attributeName">Attribute name.</param>
        /// <param name="accessCode">Used to check whether the value is a valid value.</param>
        /// <param name="defaultValue">Default value if the attribute could not be found.</param>
        /// <typeparam name="T">Attribute value type.</typeparam>
        /// <returns>Attribute value.</returns>
        private T GetCpuDisplayPasswordAttribute<T>(string attributeName, AttributeAccessCode accessCode, T defaultValue)
        {
            // The access code carries the read status; callers that pass a fresh code and discard
            // it only get the value or the default.
            return this.m_DisplaySubModule.AttributeAccess.GetAnyAttribute<T>(attributeName, accessCode, defaultValue);
        }

        /// <summary>
        /// Stores the attribute values in the <see cref="CpuDisplayPasswordConfigObjectDataAccess" /> class.
        /// </summary>
        /// <param name="attributeName">Attribute Name.</param>
        /// <param name="value">Attribute Value.</param>
        /// <typeparam name="T">Attribute value type.</typeparam>
        private void SetCpuDisplayPasswordAttribute<T>(string attributeName, T value)
        {
            this.m_DisplaySubModule.AttributeAccess.SetAnyAttribute<T>(attributeName, value);
        }
    }
}
