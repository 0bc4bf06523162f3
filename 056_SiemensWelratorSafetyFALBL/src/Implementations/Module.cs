/*
 * Represents one safety module on the backplane bus and drives its F-address assignment steps
 * through data records. Each operation creates a fresh receiver or sender through the factory,
 * reads the live module information first, and passes slot, addresses, session id and command
 * version to it. A successful LED flash locks the session id, so later reads ask for that same
 * session, and increments the sign-of-life counter. Cancel and address assignment release the
 * lock. Blink registers the module with CyclicLedFlashManager, and StartTimer proceeds only for a
 * module that the manager still holds.
 */
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class Module : IModule
    {
        public byte Slot { get; private set; }

        public ushort FSourceAddress { get; private set; }

        public ushort FDestinationAddress { get; private set; }

        public long FBaseId { get; private set; }

        /// <summary>
        /// Slot minus slot offset, computed once in Init with overflow checking.
        /// </summary>
        private byte _backplaneBusAddress;

        /// <summary>
        /// Counter sent with each LED flash. It starts at 1, increments after each successful
        /// flash, and returns to 1 after a successful cancel or start timer.
        /// </summary>
        private ushort _signOfLife;

        private byte _fModuleIndex;

        private IBackplaneBusMaster _backplaneBusMaster;

        /// <summary>
        /// When true, LoadModuleInformation sends the stored _sessionId with its request instead of
        /// reading without one.
        /// </summary>
        private bool _lockSessionId;

        private IFactory _factory;

        private byte _numberOfAllFModules;

        /// <summary>
        /// Last session id returned by the device, refreshed on every LoadModuleInformation call,
        /// whether locked or not.
        /// </summary>
        private uint _sessionId;

        /// <summary>
        /// The setter reads the module's live status from the device and stores the value only when
        /// that status is OnlineOfflineDifferenceOfPluggedModules; otherwise the assignment is
        /// silently ignored. Only this class can read the property.
        /// </summary>
        public byte NumberOfAllFModules
        {
            private get => this._numberOfAllFModules;
            set
            {
                if (this.LoadModuleInformation().ModuleStatus == ModuleStatus.OnlineOfflineDifferenceOfPluggedModules)
                    this._numberOfAllFModules = value;
            }
        }

        internal Module(IFactory factory, IBackplaneBusMaster backplaneBusMaster, byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress)
        {
            this.Init(factory, backplaneBusMaster, slot, slotOffset, fSourceAddress, fDestinationAddress);
        }

        internal Module(IFactory factory, IBackplaneBusMaster backplaneBusMaster, byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress, byte fModuleIndex, byte numberOfAllFModules)
        {
            this.Init(factory, backplaneBusMaster, slot, slotOffset, fSourceAddress, fDestinationAddress, fModuleIndex, numberOfAllFModules);
        }

        internal Module(IFactory factory, IBackplaneBusMaster backplaneBusMaster, byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress, byte fModuleIndex, byte numberOfAllFModules, long baseId)
        {
            this.Init(factory, backplaneBusMaster, slot, slotOffset, fSourceAddress, fDestinationAddress, fModuleIndex, numberOfAllFModules, baseId);
        }

        /// <summary>
        /// The sign of life starts at 1 and the session starts unlocked, so the first
        /// LoadModuleInformation is made without a session id.
        /// </summary>
        private void Init(IFactory factory, IBackplaneBusMaster backplaneBusMaster, byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress)
        {
            this.ResetSignOfLife();
            this._lockSessionId = false;
            this._backplaneBusMaster = backplaneBusMaster;
            this._factory = factory;

            if (slot >= 0 && slot <= 0xFF)
            {
                this.Slot = slot;
            }
            else
            {
                throw new FAL_Exception("invalid slot");
            }


            // Example: slot 5 with offset 2 gives bus address 3, while slot 1 with offset 2 does
            // not fit a byte and throws OverflowException out of the constructor.
            this._backplaneBusAddress = checked((byte)(this.Slot - slotOffset));

            if (fSourceAddress >= 0 && fSourceAddress <= 0xFFFF)
            {
                this.FSourceAddress = fSourceAddress;
            }
            else
            {
                throw new FAL_Exception("invalid fSourceAddress");
            }

            if (fDestinationAddress >= 0 && fDestinationAddress <= 0xFFFF)
            {
                this.FDestinationAddress = fDestinationAddress;
            }
            else
            {
                throw new FAL_Exception("invalid fDestinationAddress");
            }
        }

        /// <summary>
        /// Runs the base Init first, then stores the module index and total count.
        /// </summary>
        private void Init(IFactory factory, IBackplaneBusMaster backplaneBusMaster, byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress, byte fModuleIndex, byte numberOfAllFModules)
        {
            this.Init(factory, backplaneBusMaster, slot, slotOffset, fSourceAddress, fDestinationAddress);

            if (fModuleIndex >= 0)
            {
                this._fModuleIndex = fModuleIndex;
            }
            else
            {
                throw new FAL_Exception("invalid number of module");
            }

            // The total may not be below the index: index 3 with total 2 throws, and index 3 with
            // total 3 is accepted.
            if (numberOfAllFModules >= 0 && numberOfAllFModules >= fModuleIndex)
            {
                this._numberOfAllFModules = numberOfAllFModules;
            }
            else
            {
                throw new FAL_Exception("invalid number of overall modules");
            }
        }

        /// <summary>
        /// FBaseId stays 0 for modules built with the shorter constructors.
        /// </summary>
        private void Init(IFactory factory, IBackplaneBusMaster backplaneBusMaster, byte slot, byte slotOffset, ushort fSourceAddress, ushort fDestinationAddress, byte fModuleIndex, byte numberOfAllFModules, long baseId)
        {
            this.Init(factory, backplaneBusMaster, slot, slotOffset, fSourceAddress, fDestinationAddress, fModuleIndex, numberOfAllFModules);
            this.FBaseId = baseId;
        }

        /// <summary>
        /// Both comparisons let exceptions from the receiver reach the caller, unlike the command
        /// methods below, which return false.
        /// </summary>
        public IOnlineOfflineComparisonResult CompareOnlineOfflineParameters(uint fParameterDataRecordIndex, uint fParCrc)
        {
            IOnlineOfflineComparisonResult onlineOfflineComparisonResult = this._factory.CreateDataRecordReceiver().CompareOnlineOfflineParameters(this.Slot, fParameterDataRecordIndex, this.FSourceAddress, this.FDestinationAddress, fParCrc);
            return onlineOfflineComparisonResult;
        }

        public IOnlineOfflineFBaseIdComparisonResult CompareOnlineOfflineFBaseIdParameters(uint fBaseIdParameterDataRecordIndex, uint fBaseIdCrc)
        {
            IOnlineOfflineFBaseIdComparisonResult onlineOfflineFBaseIdComparisonResult = this._factory.CreateDataRecordReceiver().CompareOnlineOfflineFBaseIdParameters(this.Slot, fBaseIdParameterDataRecordIndex, this.FBaseId, fBaseIdCrc);
            return onlineOfflineFBaseIdComparisonResult;
        }

        /// <summary>
        /// Each call goes to the device and overwrites _sessionId with the returned session. With
        /// the lock set, the stored id is sent and then replaced by the device's answer.
        /// </summary>
        public IModuleInformation LoadModuleInformation()
        {
            IModuleInformation moduleInformation;
            IDataRecordReceiver dataRecordReceiver = this._factory.CreateDataRecordReceiver();

            if (!this._lockSessionId)
            {
                moduleInformation = dataRecordReceiver.LoadModuleInformation(this.Slot);
            }
            else
            {
                moduleInformation = dataRecordReceiver.LoadModuleInformation(this.Slot, this._sessionId);
            }

            this._sessionId = moduleInformation.SessionId;
            return moduleInformation;
        }

        /// <summary>
        /// Takes the module out of the cyclic flash set before telling the device to cancel. The
        /// lock is released on every path, but the sign of life is reset only on success.
        /// </summary>
        public bool Cancel()
        {
            try
            {
                CyclicLedFlashManager.Instance.RemoveModule(this);
                IModuleInformation moduleInformation = this.LoadModuleInformation();
                bool isSuccessful = this._factory.CreateDataRecordSender().CancelAddressAssignment(this.Slot, moduleInformation.CommandVersion);
                this._lockSessionId = false;

                if (isSuccessful)
                {
                    ResetSignOfLife();
                }

                return isSuccessful;
            }
            catch
            {
                this._lockSessionId = false;
                return false;
            }
        }

        public bool LedFlash()
        {
            try
            {
                IBackplaneBusMasterInformation backplaneMasterInformation = this._backplaneBusMaster.LoadBackplaneBusMasterInformation();
                IDataRecordSender dataRecordSender = this._factory.CreateDataRecordSender();
                IModuleInformation moduleInformation = this.LoadModuleInformation();

                // The current sign of life is sent, and only a successful flash increments it and
                // locks the session, so the next call presents the same session id.
                bool isSuccessful = dataRecordSender.LedFlash(this.Slot, backplaneMasterInformation.SerialNumber, this.FSourceAddress, this.FDestinationAddress, this._backplaneBusAddress, this._signOfLife, moduleInformation.SessionId, moduleInformation.CommandVersion, this._fModuleIndex, this.NumberOfAllFModules, this.FBaseId);

                if (isSuccessful)
                {
                    this._lockSessionId = true;
                    this._signOfLife++;
                }
                else
                {
                    this._lockSessionId = false;
                }

                return isSuccessful;
            }
            catch
            {
                this._lockSessionId = false;
                return false;
            }
        }

        /// <summary>
        /// LedFlash catches its own exceptions, so the module is registered with the cyclic flash
        /// manager only after a flash that the device accepted.
        /// </summary>
        public bool Blink()
        {
            try
            {
                bool isSuccessful = this.LedFlash();
                if (isSuccessful)
                {
                    CyclicLedFlashManager.Instance.AddModule(this);
                }

                return isSuccessful;
            }
            catch
            {
                return false;
            }
        }

        public bool StartTimer()
        {
            try
            {
                IBackplaneBusMasterInformation backplaneBusMasterInformation = this._backplaneBusMaster.LoadBackplaneBusMasterInformation();

                // Returns false without contacting the device unless the module is registered for
                // cyclic flashing, as Blink does.
                if (CyclicLedFlashManager.Instance.RemoveModule(this))
                {
                    IDataRecordSender dataRecordSender = this._factory.CreateDataRecordSender();
                    IModuleInformation moduleInformation = this.LoadModuleInformation();
                    bool isSuccessful = dataRecordSender.StartTimerAddressAssignment(this.Slot, this.FSourceAddress, this.FDestinationAddress, moduleInformation.SessionId, backplaneBusMasterInformation.SerialNumber, moduleInformation.CommandVersion, this.FBaseId);

                    if (isSuccessful)
                    {
                        ResetSignOfLife();
                    }

                    return isSuccessful;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        public bool AssignFAddress()
        {
            try
            {
                IBackplaneBusMasterInformation backplaneBusMasterInformation = this._backplaneBusMaster.LoadBackplaneBusMasterInformation();
                IDataRecordSender dataRecordSender = this._factory.CreateDataRecordSender();
                IModuleInformation moduleInformation = this.LoadModuleInformation();
                // Sends the validation with the current session; the lock is released afterwards
                // whatever the outcome.
                bool isSuccessful = dataRecordSender.ValidateFAddress(this.Slot, backplaneBusMasterInformation.SerialNumber, this.FSourceAddress, this.FDestinationAddress, this._backplaneBusAddress, moduleInformation.SessionId, moduleInformation.CommandVersion, this._fModuleIndex, this.NumberOfAllFModules, this.FBaseId);
                this._lockSessionId = false;

                return isSuccessful;
            }
            catch
            {
                this._lockSessionId = false;
                return false;
            }
        }

        private void ResetSignOfLife()
        {
            this._signOfLife = 1;
        }
    }
}
