/*
 * Assigns password protection data to CPUs: a temporary password and a short identifying key, both
 * stored as CPU attributes. InitAcf subscribes to copy and exchange actions and registers six
 * named methods. Those methods, the copy cleanup step and the post-exchange step all reach
 * DoRenewPassword. DoRenewPassword writes the password and a new key to the CPU and, for a
 * redundant CPU, to its partner as well. The nested PasswordGenerator supplies random passwords
 * and keys from one shared cryptographic random source. PrepareRemove undoes every subscription
 * and registration made in InitAcf, so the two must be kept in step.
 */
using System;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System.Security.Cryptography;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    namespace CPU410_5H
    {
        /// <summary>
        /// Handles the protection attributes ProtectionEnabled, TemporaryPassword and
        /// ProtectionPasswordKey, plus ProtectionLevel on exchange. Password and key are always
        /// written as a pair through setPasswordandKey.
        /// </summary>
        [Acf("AcfCpuPasswordProtection", 18u, 0u, 0u, 0u)]
        class AcfCpuPasswordProtection : AcfBase
        {
            /// <summary>
            /// Builds random strings from a fixed character set. Every instance and static member
            /// draws bytes from the single static rngCsp.
            /// </summary>
            internal class PasswordGenerator
            {
                /// <summary>
                /// Shared by all instances and static calls, so a generator object holds nothing
                /// but its character set.
                /// </summary>
                static RNGCryptoServiceProvider rngCsp = new RNGCryptoServiceProvider();
                public char[] CharacterSet { get; private set; }
                public PasswordGenerator(string characterSet)
                {
                    // Rejects null, empty and whitespace-only sets, and sets over 256 characters;
                    // duplicate characters are accepted and would weight those characters more
                    // heavily.
                    if (string.IsNullOrWhiteSpace(characterSet))
                        throw new ArgumentException("characterSet is empty");

                    if (characterSet.Length > 256)
                        throw new ArgumentException("characterSet length exceeds 256");

                    CharacterSet = characterSet.ToCharArray();
                }
                /// <summary>
                /// The set holds 94 characters: 26 lower-case letters, 26 upper-case letters, 10
                /// digits and 32 punctuation marks. That is every character validatepassword
                /// accepts.
                /// </summary>
                public static PasswordGenerator GetPrintableAsciiGenerator()
                {
                    // Including space doesn't make sense
                    return new PasswordGenerator("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789!\"#$%&\'()*+,-./:;<=>?@[\\]^_`{|}~");
                }
                /// <summary>
                /// Base64 turns n random bytes into 4*ceil(n/3) characters, which is never fewer
                /// than n, so the substring fits. For example, length 3 gives 3 bytes, 4 Base64
                /// characters and a 3-character key drawn from the Base64 alphabet.
                /// </summary>
                public static string GenerateIdentifier(uint length)
                {
                    if (length == 0)
                    {
                        throw new ArgumentException("Length of identifier is 0");
                    }
                    byte[] random = new byte[length];
                    rngCsp.GetBytes(random);
                    var base64Password = Convert.ToBase64String(random);
                    return base64Password.Substring(0, (int) length);
                }
                /// <summary>
                /// Reduces each random 32-bit value modulo the set size. With 94 characters, a
                /// value of 1000 maps to index 1000 % 94 = 60.
                /// </summary>
                public string GeneratePasswordDeterministic(uint length)
                {
                    if (length == 0)
                    {
                        throw new ArgumentException("Length of password is 0");
                    }

                    // We use 32-bit RNG values, this means we lose 2 bits of randomness (per character)
                    // when performing the modulo with (potentially non-power-of-2) CharacterSet.Length
                    byte[] random = new byte[4 * length];
                    rngCsp.GetBytes(random);

                    var sb = new StringBuilder((int) length);
                    for (var i = 0; i < length; ++i)
                    {
                        // The value is read from bytes i*4 to i*4+3, so the buffer needs exactly
                        // 4*length bytes. The remainder is always below CharacterSet.Length.
                        long value = BitConverter.ToUInt32(random, i * 4) % CharacterSet.Length;
                        sb.Append(CharacterSet[value]);
                    }

                    return sb.ToString();
                }
                /// <summary>
                /// Uses rejection sampling, not a plain modulo, so each character of the set is
                /// equally likely. Length is limited by GetRandomInRange to at most 255.
                /// </summary>
                public string GeneratePassword(uint length)
                {
                    if (length == 0)
                    {
                        throw new ArgumentException("Length of identifier is 0");
                    }

                    // Generate more random bits then Actual Characterset length should have to generate random
                    // password of length 8 containing all printable characters.
                    // A password generator with Modulo generates a biased password,
                    // therefore we use Random numbers which are equal to length of characterList length
                    var random = GetRandomInRange(length, CharacterSet.Length);
                    var sb = new StringBuilder((int)length);
                    // Appending random values
                    foreach(var rnd in random)
                    {
                        // Each byte is already below a multiple of the set size, so this modulo
                        // spreads bytes evenly. With 94 characters, bytes 0 to 187 map twice over
                        // onto indices 0 to 93.
                        int value = rnd % CharacterSet.Length;
                        sb.Append(CharacterSet[value]);
                    }
                    return sb.ToString();
                }
                /// <summary>
                /// Returns length bytes, each uniformly below the largest multiple of modulus that
                /// is at most 256. The arguments are checked first.
                /// </summary>
                private byte[] GetRandomInRange(uint length, int modulus)
                {
                    if (modulus < 0 || modulus > 255 || length < 0 || length > 255)
                    {
                        throw new ArgumentException("Failed to generate random in range");
                    }
                    // Generate the maximum value possible given the maximum possible byte value.
                    // This minimizes the number of re-tries as much as possible.
                    int maxRnd = 256 / modulus * modulus;
                    // Worked example: modulus 94 gives 256 / 94 = 2, so maxRnd is 188 and bytes
                    // 188 to 255 are drawn again. The expected rate of retries is about 68 in 256.
                    byte[] value = new byte[length];

                    for (var i = 0; i < length; i++)
                    {
                        // Refills only position i until that byte falls below maxRnd, so bytes
                        // already accepted are kept.
                        do
                        {
                            rngCsp.GetBytes(value, i, 1);
                        } while (value[i] >= maxRnd);
                    }
                    return value;
                }
            }

            /// <summary>
            /// Length of every generated password and of every password a user supplies;
            /// validatepassword rejects any other length.
            /// </summary>
            private const int s_PasswordLength = 8;
            /// <summary>
            /// Number of Base64 characters in the key that is regenerated with every new password.
            /// </summary>
            private const int s_passwordKeyLength = 3;
            /// <summary>
            /// Stays null until InitAcf runs; PrepareRemove uses the null to tell whether there is
            /// anything to undo.
            /// </summary>
            IBaseActions m_BaseActions = null;
            public AcfCpuPasswordProtection(IAcfInfo acfInfo) : base(acfInfo)
            {
            }

            #region Initialization
            /// <summary>
            /// Subscriptions and method names here must match those removed in PrepareRemove.
            /// </summary>
            public override void InitAcf(IAcfManager mgr)
            {
                if (mgr == null)
                {
                    throw new System.ArgumentNullException(nameof(mgr));
                }
                base.InitAcf(mgr);
                m_BaseActions = mgr.BaseActions;
                m_BaseActions.CopyInit += CopyInit;
                m_BaseActions.ExchangeInit += ExchangeInit;
                m_BaseActions.RegisterMethod("SetPasswordProtectionEnabled", GenericMethod_SetPasswordProtectionEnabled);
                m_BaseActions.RegisterMethod("ReadPasswordProtectionEnabled", GenericMethod_ReadPasswordProtectionEnabled);
                m_BaseActions.RegisterMethod("ReadProtectionPassword", GenericMethod_ReadProtectionPassword);
                m_BaseActions.RegisterMethod("RenewProtectionPassword", GenericMethod_RenewProtectionPassword);
                m_BaseActions.RegisterMethod("SetProtectionPassword", GenericMethod_SetProtectionPassword);
                m_BaseActions.RegisterMethod("ReadProtectionPasswordKey", GenericMethod_ReadProtectionPasswordKey);
                IConfigBase config = mgr.ConfigObject;
                /*In case of sunrise context for project opening, the initialization of ACF is only
                   for CheckOnly, hence the code is not actually executed. But in case of diff and manage versions, the ACF
                   initialization is executed for real, where the IsTemporaryContext is false. Therefore to avoid execution
                   in case of sunrise context we introduce this check.*/
                if (((config.OperationalMode & OperationalModes.ProjectUpgrade) != OperationalModes.ProjectUpgrade)
                    && !config.HwcnBasicsFacade.IsTemporaryContext)
                {
                    // May replace the current CPU's password and key at load time when another
                    // device's protected CPU shares its key.
                    CheckIfPasswordDuplicated(mgr.ConfigObject);
                }
            }


            /// <summary>
            /// Does nothing for check-only runs or temporary contexts. Otherwise it schedules
            /// CopyFinalize for the cleanup step, but only when the current object is a paste
            /// target.
            /// </summary>
            private void CopyInit(object sender, ActionInitEventArgs e)
            {
                if (e.ActionManager.IsCheckOnly || e.ActionData.CurrentObject.HwcnBasicsFacade.IsTemporaryContext)
                {
                    return;
                }
                var pasteData = e.ActionData as IPasteActionData;
                if (pasteData != null && (pasteData.GetRoles(e.ActionData.CurrentObject) & ActionObjectRoles.Target) == ActionObjectRoles.Target)
                {
                    // executed following object creation
                    e.ActionManager.RegisterForStep(StepNumber.Cleanup, CopyFinalize);
                }
            }

            /// <summary>
            /// Mirrors InitAcf in reverse. It returns early when InitAcf never stored the actions
            /// object, so there is nothing to unregister.
            /// </summary>
            public override void PrepareRemove()
            {
                if (m_BaseActions == null)
                {
                    // required for CXGL.NET-1985
                    return;
                }
                m_BaseActions.UnregisterMethod("SetPasswordProtectionEnabled");
                m_BaseActions.UnregisterMethod("ReadPasswordProtectionEnabled");
                m_BaseActions.UnregisterMethod("ReadProtectionPassword");
                m_BaseActions.UnregisterMethod("RenewProtectionPassword");
                m_BaseActions.UnregisterMethod("SetProtectionPassword");
                m_BaseActions.UnregisterMethod("ReadProtectionPasswordKey");
                m_BaseActions.ExchangeInit -= ExchangeInit;
                m_BaseActions.CopyInit -= CopyInit;
                base.PrepareRemove();
            }

            /// <summary>
            /// Schedules OnPostExchangeAction only for real exchanges that are not ISO exchanges,
            /// and only when the current object is the new device.
            /// </summary>
            private void ExchangeInit(object sender, ActionInitEventArgs e)
            {
                var exchangeData = e.ActionData as IExchangeActionData;

                if (exchangeData == null || e.ActionManager.IsCheckOnly)
                {
                    return;
                }
                if ((exchangeData.CurrentObject.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemStates.IsoExchange) != 0)
                {
                    return;
                }
                if ((exchangeData.GetRoles(exchangeData.CurrentObject) & ActionObjectRoles.NewDevice) == ActionObjectRoles.NewDevice)
                {
                    e.ActionManager.RegisterForStep(StepNumber.ExchangeHardwareSetting, OnPostExchangeAction);
                }
            }
            /// <summary>
            /// Runs during the ExchangeHardwareSetting step. It reads the old device's firmware
            /// version and virtual-controller flag and adjusts the new CPU to match.
            /// </summary>
            private void OnPostExchangeAction(int stepNo, IActionData data)
            {
                IItemizedActionData itemData = (IItemizedActionData)data;
                if (itemData != null)
                {
                    // Gets the item whose role is OldDevice; its Target supplies the firmware
                    // version checked below.
                    IActionDataItem item = itemData.GetFirstItem(data.CurrentObject, ActionObjectRoles.OldDevice);
                    if (item != null)
                    {
                        /*
                         * Since the APL for ProtectionLevel was implemented only from CPU 410-5H v10.1.00.00 with FW version >= 10.1,
                         * the mode type cannot be a part of the P2P derivation list of DT CPU 410. Due to the lack of mode type support
                         * in earlier versions, all attributes for the password protection will be set to default values when the CPU is
                         * exchanged to the FW version < 10.1.
                        */
                        string fwVersion = item.Target.AttributeAccess.GetAnyAttribute<string>("FwVersion", new AttributeAccessCode(), null);
                        // With no firmware version, neither ProtectionLevel nor the
                        // virtual-controller check is touched.
                        if (!string.IsNullOrEmpty(fwVersion))
                        {
                            int major = 0, minor = 0;
                            AttributeUtilities.ParseFwVersion(fwVersion, out major, out minor);
                            // For example, "10.0" parses to major 10, minor 0, so ProtectionLevel
                            // is set to 1; "10.1" or "11.0" leaves it unchanged.
                            if ((major < 10) || ((major == 10) && (minor < 1)))
                            {
                                data.CurrentObject.AttributeAccess.SetAnyAttribute<UInt32>("ProtectionLevel", 1);
                            }

                            // Set temporary password if the virtual controller state of the previous and the new CPU differs.
                            IExchangeActionData exchangeData = data as IExchangeActionData;
                            if (exchangeData != null)
                            {
                                IConfigBase nextCpu = exchangeData.CurrentObject;
                                AttributeAccessCode code = new AttributeAccessCode();
                                // Compares the exchange source with the current object. Each read
                                // falls back to false, so a missing flag counts as not a virtual
                                // controller.
                                bool isCurrentVc = ((IActionDataExchangeItem)exchangeData.FirstItem).Source.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("IsVirtualController", code, false);
                                code.Reset();
                                bool isNextVc = nextCpu.AttributeAccess.GetAnyAttribute<bool>("IsVirtualController", code, false);
                                if (isCurrentVc != isNextVc)
                                {
                                    // DoRenewPassword returns false without changing anything when
                                    // protection is off on this CPU.
                                    DoRenewPassword(data.CurrentObject);
                                }
                            }
                        }
                    }
                }
            }
            /// <summary>
            /// A redundant pasted CPU is skipped here. A non-redundant one gets a new password and
            /// key, so the copy does not share them with its original.
            /// </summary>
            private void CopyFinalize(int sequenceNumber, IActionData data)
            {
                if (data == null)
                {
                    return;
                }
                if ((data as IPasteActionData) != null)
                {
                    IConfigBase targetItem = data.CurrentObject;

                    if (!targetItem.CoreObject.IsRedundant())
                    {
                        InitializePasswordProtectionVariables(targetItem);
                    }
                }
            }
            /// <summary>
            /// Scans every CPU in every System400 device of the project. The first protected CPU on
            /// another device with the same key causes one renewal, then the method returns.
            /// Otherwise a CPU whose device sits under library master copy data is also renewed.
            /// </summary>
            private void CheckIfPasswordDuplicated(IConfigBase currentCpu)
            {
                if (currentCpu == null)
                    return;
                IConfigObject project = currentCpu.GetProject();
                if (project != null)
                {
                    foreach (IConfigObject device in project.GetDevices())
                    {
                        if (Subtype.IsSystem400(device))
                        {
                            foreach (IConfigObject cpu in device.GetCpus())
                            {
                                AttributeAccessCode acode = new AttributeAccessCode();
                                bool enabled = cpu.AttributeAccess.GetAnyAttribute<bool>("ProtectionEnabled", acode, false);

                                // Only a CPU whose ProtectionEnabled attribute was read
                                // successfully and is true takes part in the comparison.
                                if (acode.IsOkay && enabled && IsProtectionPasswordKeySame(currentCpu, cpu))
                                {
                                    DoRenewPassword(currentCpu);
                                    return;
                                }
                            }
                        }
                    }
                }
                // required for CXGL.NET-1977
                IConfigObject equalCpu = currentCpu.GetDevice();
                // With no device, the library master copy check below cannot run.
                if (equalCpu == null)
                {
                    return;
                }
                // Matches on the text of the parent's config object, so this depends on that
                // object's string form.
                if (equalCpu.GetParent().ConfigObject.ToString().Contains("LibraryMasterCopyData"))
                {
                    DoRenewPassword(currentCpu);
                }
            }
            /// <summary>
            /// True only when both keys are non-empty, equal by invariant culture, and belong to
            /// CPUs on two existing, different devices. A CPU compared with itself or with a CPU on
            /// the same device therefore never counts as a duplicate.
            /// </summary>
            private bool IsProtectionPasswordKeySame(IConfigBase currentCpu, IConfigObject nextCpu)
            {
                string currentCpuKey = currentCpu.AttributeAccess.GetAnyAttribute<string>("ProtectionPasswordKey", new AttributeAccessCode(), null);
                string nextCpuKey = nextCpu.AttributeAccess.GetAnyAttribute<string>("ProtectionPasswordKey", new AttributeAccessCode(), null);
                if (!string.IsNullOrEmpty(currentCpuKey) && !string.IsNullOrEmpty(nextCpuKey) &&
                    string.Compare(nextCpuKey, currentCpuKey, StringComparison.InvariantCulture) == 0)
                {
                    IConfigObject currentDevice = currentCpu.GetDevice();
                    IConfigObject nextDevice = nextCpu.GetDevice();
                    if (currentDevice != null && nextDevice != null && !currentDevice.ConfigObject.Equals(nextDevice))
                    {
                        return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// Gives a pasted CPU a fresh password and key; it has no effect when protection is
            /// off.
            /// </summary>
            private void InitializePasswordProtectionVariables(IConfigBase cpu)
            {
                DoRenewPassword(cpu);
            }
            #endregion

            #region Generic Methods
            //Sets Password Protection
            private void GenericMethod_SetPasswordProtectionEnabled(IMethodData methodData)
            {
                // ReturnValue is false when the requested state already holds or the attribute
                // write fails, and true when the state changed. Only enabling creates a new
                // password; disabling leaves the stored password and key as they are.
                if (methodData == null)
                {
                    return;
                }
                IConfigBase currentCpu = methodData.ConfigObject;
                // The cast requires a bool argument named "value".
                bool value = (bool)methodData.Arguments["value"];
                bool protectionEnabled = currentCpu.AttributeAccess.GetAnyAttribute<bool>("ProtectionEnabled", new AttributeAccessCode(), false);
                if (value == protectionEnabled)
                {
                    methodData.ReturnValue = false;
                    return;
                }
                if (currentCpu.AttributeAccess.SetAnyAttribute<bool>("ProtectionEnabled", value).IsOkay)
                {
                    methodData.ReturnValue = true;
                    //Geneartes Temporary Password
                    if (value)
                    {
                        DoRenewPassword(currentCpu);
                    }
                }
                else
                {
                    methodData.ReturnValue = false;
                }
            }

            //Reads Password Protection
            private void GenericMethod_ReadPasswordProtectionEnabled(IMethodData methodData)
            {
                if (methodData == null)
                {
                    return;
                }
                AttributeAccessCode code = new AttributeAccessCode();
                bool isProtectionEnabled = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("ProtectionEnabled", code, false);
                // An unreadable attribute reads as false, the same as protection being off.
                if (code.IsOkay)
                {
                    methodData.ReturnValue = isProtectionEnabled;
                    return;
                }
                methodData.ReturnValue = false;
            }

            //Reads the password
            private void GenericMethod_ReadProtectionPassword(IMethodData methodData)
            {
                if (methodData == null)
                {
                    return;
                }
                AttributeAccessCode code = new AttributeAccessCode();
                // Null is returned both when the attribute cannot be read and when it is empty, so
                // callers cannot tell the two apart.
                string password = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<string>("TemporaryPassword", code, null);
                if (code.IsOkay && !string.IsNullOrEmpty(password))
                {
                    methodData.ReturnValue = password;
                    return;
                }
                methodData.ReturnValue = null;
            }

            /*
             * Renews the password
             * Renews both protection key and password if they are user specific
            */
            private void GenericMethod_RenewProtectionPassword(IMethodData methodData)
            {
                if (methodData == null)
                {
                    return;
                }
                IConfigBase currentCpu = methodData.ConfigObject; ;
                // ReturnValue is false when protection is off or any write fails.
                methodData.ReturnValue = DoRenewPassword(currentCpu);
            }

            /*
             * Sets new password
             */
            private void GenericMethod_SetProtectionPassword(IMethodData methodData)
            {
                if (methodData == null)
                {
                    return;
                }
                IConfigBase currentCpu = methodData.ConfigObject; ;
                // The password is checked by validatepassword inside DoRenewPassword; a null
                // argument makes DoRenewPassword return false.
                string newPassword = (string)methodData.Arguments["NewPassword"];
                methodData.ReturnValue = DoRenewPassword(currentCpu, newPassword, true);
            }


            //Reads Password protection Key
            private void GenericMethod_ReadProtectionPasswordKey(IMethodData methodData)
            {
                if (methodData == null)
                {
                    return;
                }
                AttributeAccessCode code = new AttributeAccessCode();
                // Null stands for an unreadable or empty key.
                string key = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<string>("ProtectionPasswordKey", code, null);
                if (code.IsOkay && !string.IsNullOrEmpty(key))
                {
                    methodData.ReturnValue = key;
                    return;
                }
                methodData.ReturnValue = null;
            }
            #endregion

            /// <summary>
            /// Returns false when protection is off, or when a user password is required and none
            /// was given. Otherwise it takes the given password after validation, or generates one,
            /// and always creates a new key. It is true only when both attributes were written,
            /// plus the partner's for a redundant CPU.
            /// </summary>
            private bool DoRenewPassword(IConfigBase cpu, string newPassword = null, bool isPasswordUserSpecific = false)
            {
                if (!cpu.AttributeAccess.GetAnyAttribute<bool>("ProtectionEnabled", new AttributeAccessCode(), false) || ((newPassword == null) && isPasswordUserSpecific))
                {
                    return false;
                }
                string password = null;
                if (newPassword == null)
                {
                    // A new generator is built each time; its randomness comes from the shared
                    // static source.
                    var generator = PasswordGenerator.GetPrintableAsciiGenerator();
                    password = generator.GeneratePassword(s_PasswordLength);
                }
                else
                {
                    // A user password that fails validation leaves the stored password and key
                    // untouched.
                    if (!validatepassword(newPassword))
                    {
                        return false;
                    }
                    password = newPassword;
                }
                string passwordKey = PasswordGenerator.GenerateIdentifier(s_passwordKeyLength);
                // The partner is updated only after this CPU's own writes succeed, because &&
                // stops at the first false.
                return setPasswordandKey(cpu, password, passwordKey)
                       && (!cpu.CoreObject.IsRedundant()
                           || UpdateRedundantPartnerPassword(cpu, password, passwordKey));
            }
            /// <summary>
            /// Copies the same password and key to the redundant partner. It fails when either
            /// value is empty, when the partner has no config object, or when the partner's
            /// protection is off.
            /// </summary>
            private bool UpdateRedundantPartnerPassword(IConfigBase cpu, string password, string key)
            {
                if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(key))
                {
                    return false;
                }
                var redundantPartner = cpu.CoreObject.GetRedundantPartner();
                var redunactCpu = redundantPartner.GetConfigObject();
                return redunactCpu != null && isProtectionEnabled(redunactCpu)
                    && setPasswordandKey(redunactCpu, password, key);
            }
            /// <summary>
            /// Both attributes are written before either result is checked, so a failed password
            /// write can still leave a new key stored.
            /// </summary>
            private bool setPasswordandKey(IConfigBase cpu, string password, string key)
            {
                if (!string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(key))
                {
                    AttributeAccessCode passwordCode = cpu.AttributeAccess.SetAnyAttribute<string>("TemporaryPassword", password);
                    AttributeAccessCode keyCode = cpu.AttributeAccess.SetAnyAttribute<string>("ProtectionPasswordKey", key);
                    return passwordCode.IsOkay && keyCode.IsOkay;
                }
                return false;
            }
            /// <summary>
            /// Returns if the passed CPU has password protection
            /// </summary>
            /// <param name="cpu"></param>
            /// <returns></returns>
            private bool isProtectionEnabled(IConfigObject cpu)
            {
                return cpu.AttributeAccess.GetAnyAttribute<bool>("ProtectionEnabled", new AttributeAccessCode(), false);
            }
            /// <summary>
            /// valid password - printable ASCII characters (32 to 126) except for blank
            /// </summary>
            /// <param name="password"></param>
            /// <returns></returns>
            private bool validatepassword(string password)
            {
                // Accepts exactly 8 characters, each from 0x21 ('!') to 0x7E ('~'). Space, control
                // characters and non-ASCII characters are all rejected.
                if (password.Length != s_PasswordLength || string.IsNullOrEmpty(password))
                {
                    return false;
                }
                for (int i = 0; i < password.Length; i++)
                {
                    // For example, "abc def1" fails at the space (0x20), and "abcdefgh" passes.
                    if (password[i] <= 0x20 || password[i] >= 0x7f)
                    {
                        return false;
                    }
                }
                return true;
            }

        }
    }
}
