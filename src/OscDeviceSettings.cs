/*
 * Keeps the settings of one OSC device slot, chosen by a device index, in step with that slot's UI
 * functions and with a TranslatingOscDevice. The constructor fetches the slot's functions from a
 * singleton, subscribes to them, pushes the current values to their displays, loads the stored
 * parameter mappings and sets which functions accept input. Later changes arrive through the
 * function handlers. Each one updates a property and either applies it to the built device or,
 * while none is built, calls TryBuildDevice. TryBuildDevice needs both ports; it reuses or creates
 * the device, registers it and adds the protocol's and the user's parameter mappings. TearDown
 * undoes the subscriptions and registration, and GetOscDeviceData snapshots the state for storage.
 */
namespace PRIRORA.OscControl.Assigner
{
    using System;
    using Functions;
    using GenericFunctions;
    using NetworkTypes;
    using NetworkTypes.OSC;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using UtilsLib;

    public class OscDeviceSettings
    {
        /// <summary>
        /// Static, so one subscription hears every slot; the event args carry DeviceIndex so a
        /// handler can tell which slot's labels and colours changed.
        /// </summary>
        public static event EventHandler<OscGenericParameterSettingsEventArgs> ParameterSettingsChanged;

        /// <summary>
        /// Only a starting size; both dictionaries grow past it.
        /// </summary>
        private const int InitialParameterCapacity = 16;

        /// <summary>
        /// Set once TryBuildDevice succeeds and never cleared in this class. Until then the name,
        /// IP and port handlers call TryBuildDevice instead of pushing values to Device.
        /// </summary>
        private bool m_deviceBuilt;

        private readonly OscDeviceNameFunction m_nameFunction;
        private readonly OscDeviceIpAddressFunction m_ipAddressFunction;
        private readonly UdpPortAssignerFunction m_incomingPortFunction;
        private readonly UdpPortAssignerFunction m_hostRxPortFunction;
        private readonly OscParameterAssignerFunction m_oscRealParametersFunction;
        private readonly OscParameterAssignerFunction m_oscSwitchParametersFunction;

        private readonly ParameterEchoFunction m_parameterEchoFunction;
        private readonly OscDeviceEnabledFunction m_deviceEnabledFunction;
        private readonly IOscProtocol m_oscProtocol;

        /// <summary>
        /// Handed to the device as its channel number placeholder, both for a new device and for a
        /// reused one.
        /// </summary>
        public const string ChannelPlaceHolder = "*";

        protected int DeviceIndex { get; }

        /// <summary>
        /// Null until TryBuildDevice runs, which is why the methods that touch it use
        /// null-conditional calls and silently do nothing before a build.
        /// </summary>
        protected internal TranslatingOscDevice Device { get; set; }

        /// <summary>
        /// Holds the user's real-type mappings by parameter type and id, including entries with no
        /// address. Those are kept for display and storage but never sent to the device.
        /// </summary>
        private readonly Dictionary<DeviceParameterId, OscDeviceParameterData>
            m_realParameterSettingsById
                = new Dictionary<DeviceParameterId, OscDeviceParameterData>(InitialParameterCapacity);

        /// <summary>
        /// Holds the Switch and Delta mappings; the constructor routes both types here.
        /// </summary>
        private readonly Dictionary<DeviceParameterId, OscDeviceParameterData>
            m_switchParameterSettingsById
                = new Dictionary<DeviceParameterId, OscDeviceParameterData>(InitialParameterCapacity);

        protected virtual string AddressPrefix { get; } = String.Empty;

        public OscDeviceType DeviceType => m_oscProtocol.DeviceType;

        public string Name { get; private set; }

        public string IpAddress { get; private set; }

        public int? IncomingPort { get; private set; }
        
        public int? HostRxPort { get; private set; }

        public bool ShouldEchoParameters { get; private set; }

        public bool Enabled { get; private set; }

        public event EventHandler NameChanged;
        public event EventHandler IpAddressChanged;
        public event EventHandler IncomingPortChanged;
        public event EventHandler HostRxPortChanged;
        public event EventHandler DeviceEnabledChanged;
        public event EventHandler ParameterDataChanged;

        /// <summary>
        /// Has no effect before the device is built; TryBuildDevice reads the manager's local
        /// address itself at build time.
        /// </summary>
        public void UpdateLocalIpAddress(IPAddress ipAddress)
        {
            Device?.SetLocalIpAddress(ipAddress);
        }

        /// <summary>
        /// The protocol's echo behaviour overrides the request: Always and Never force the value
        /// and only Optional honours it. For example, on a Never protocol a request for true yields
        /// false. If that equals the current state, the method returns early and neither the device
        /// nor the displays are touched. An unknown behaviour asserts and leaves the state as it
        /// was.
        /// </summary>
        private void TrySetEchoParametersState(bool requestedValue)
        {
            bool shouldEcho;
            switch (m_oscProtocol.ParameterEchoBehaviour)
            {
                case ParameterEchoBehaviour.Always:
                    shouldEcho = true;
                    break;
                case ParameterEchoBehaviour.Never:
                    shouldEcho = false;
                    break;
                case ParameterEchoBehaviour.Optional:
                    shouldEcho = requestedValue;
                    break;
                default:
                    PriroraAssert.Fail("Could not determine the parameter echo behaviour");
                    return;
            }

            if (ShouldEchoParameters == shouldEcho) return;

            ShouldEchoParameters = shouldEcho;
            if (Device != null)
            {
                Device.EchoParameters = ShouldEchoParameters;
            }

            // Null-conditional because the constructor calls this method before the echo function
            // has been fetched.
            m_parameterEchoFunction?.UpdateDisplays(ShouldEchoParameters);
        }

        public OscDeviceSettings(
            int deviceIndex,
            string deviceName,
            IOscProtocol oscProtocol,
            int? incomingPort = null,
            int? hostRxPort = null,
            bool echoParameters = true,
            bool enabled = false,
            string ipAddress = null,
            OscDeviceParameterData[] parameterData = null)
        {
            DeviceIndex = deviceIndex;
            // Null arguments fall back to the protocol's defaults. The default ports are nullable
            // too, and a null port keeps TryBuildDevice from building.
            Name = deviceName ?? oscProtocol.DefaultName;
            IncomingPort = incomingPort ?? oscProtocol.DefaultIncomingPort;
            HostRxPort = hostRxPort ?? oscProtocol.DefaultHostRxPort;
            IpAddress = ipAddress ?? String.Empty;
            m_oscProtocol = oscProtocol;
            Enabled = enabled;
            // Must run after m_oscProtocol is assigned, since it reads the protocol's echo
            // behaviour. Device is still null here, so only the property changes.
            TrySetEchoParametersState(echoParameters);

            var deviceFunctions = Singleton<OscDeviceFunctions>.Instance;
            // Must precede the Get calls below, which read the slot's functions by index. The
            // functions belong to the slot and outlive this object.
            deviceFunctions.EnsureFunctionsAreBuilt(DeviceIndex);

            m_nameFunction = deviceFunctions.GetNameFunction(DeviceIndex);
            m_ipAddressFunction = deviceFunctions.GetIpAddressFunction(DeviceIndex);
            m_incomingPortFunction = deviceFunctions.GetPortFunction("OscDeviceIncomingPort", DeviceIndex);
            m_hostRxPortFunction = deviceFunctions.GetPortFunction("OscDeviceHostRxPort", DeviceIndex);
            m_oscRealParametersFunction = deviceFunctions.GetParametersFunction("OscDeviceRealParameters", DeviceIndex);
            m_oscSwitchParametersFunction = deviceFunctions.GetParametersFunction("OscDeviceSwitchParameters", DeviceIndex);
            m_parameterEchoFunction = deviceFunctions.GetParameterEchoFunction(DeviceIndex);
            m_deviceEnabledFunction = deviceFunctions.GetDeviceEnabledFunction(DeviceIndex);
            
            // Subscribing before the displays are updated means a value changed through a function
            // reaches these handlers from then on; TearDown removes the same eight handlers.
            m_nameFunction.ValueChanged += NameFunctionHandler;
            m_ipAddressFunction.ValueChanged += IpAddressFunctionHandler;
            m_incomingPortFunction.ValueChanged += IncomingPortFunctionHandler;
            m_hostRxPortFunction.ValueChanged += HostRxPortFunctionHandler;
            m_oscRealParametersFunction.InputReceived += RealParameterSettingInputHandler;
            m_oscSwitchParametersFunction.InputReceived += SwitchParameterSettingInputHandler;
            m_parameterEchoFunction.ValueChanged += ParameterEchoFunctionInputHandler;
            m_deviceEnabledFunction.ValueChanged += DeviceEnabledFunctionHandler;
            
            m_nameFunction.SendToDisplays(new TextValueEventArgs(Name ?? String.Empty));
            m_ipAddressFunction.SendToDisplays(new TextValueEventArgs(IpAddress ?? String.Empty));
            // A null port is shown as 0.
            m_incomingPortFunction.SendToDisplays(new IntValueEventArgs(IncomingPort.GetValueOrDefault()));
            m_hostRxPortFunction.SendToDisplays(new IntValueEventArgs(HostRxPort.GetValueOrDefault()));
            m_parameterEchoFunction.UpdateDisplays(ShouldEchoParameters);
            m_deviceEnabledFunction.UpdateDisplays(Enabled);

            // With null parameterData both arrays are null. The Handle methods then leave the
            // dictionaries empty but still send that empty set to the displays.
            var realParameterData = parameterData?.Where(n => n.ParameterType == ParameterType.Real).ToArray();
            HandleRealParameterSettings(realParameterData);

            // Delta entries are grouped with the switch mappings; entries of any other type end up
            // in neither dictionary.
            var switchParameterData = parameterData?.Where(n => n.ParameterType == ParameterType.Switch || n.ParameterType == ParameterType.Delta).ToArray();
            HandleSwitchParameterSettings(switchParameterData);
            
            // Runs last so the validity flags are set after the displays have received their
            // initial values.
            ConfigureInputOutputValidity();
        }

        private void ConfigureInputOutputValidity()
        {
            // A port or name the protocol marks read-only has its input disabled.
            m_incomingPortFunction.SetInputValidity(BoolToInputValidity(!m_oscProtocol.IncomingPortIsReadonly));
            m_hostRxPortFunction.SetInputValidity(BoolToInputValidity(!m_oscProtocol.HostRxPortIsReadonly));
            m_nameFunction.SetInputValidity(BoolToInputValidity(!m_oscProtocol.DeviceNameIsReadonly));

            // Parameter mappings can only be edited on generic devices. Other types get both input
            // and output disabled; a generic device enables both again, since the slot's functions
            // outlive the settings that held them before.
            if (m_oscProtocol.DeviceType != OscDeviceType.Generic)
            {
                m_oscSwitchParametersFunction.SetInputValidity(InputValidity.Disabled);
                m_oscSwitchParametersFunction.SetOutputValidity(OutputValidity.Disabled);
                m_oscRealParametersFunction.SetInputValidity(InputValidity.Disabled);
                m_oscRealParametersFunction.SetOutputValidity(OutputValidity.Disabled);
            }
            else
            {
                m_oscSwitchParametersFunction.SetInputValidity(InputValidity.Valid);
                m_oscSwitchParametersFunction.SetOutputValidity(OutputValidity.Valid);
                m_oscRealParametersFunction.SetInputValidity(InputValidity.Valid);
                m_oscRealParametersFunction.SetOutputValidity(OutputValidity.Valid);
            }
        }

        private InputValidity BoolToInputValidity(bool value)
        {
            return value ? InputValidity.Valid : InputValidity.Disabled;
        }

        /// <summary>
        /// NameChanged is raised before the build attempt or device update. The first name, IP or
        /// port change before a build tries to build; that attempt returns false while either port
        /// is null, and the next change retries.
        /// </summary>
        private void NameFunctionHandler(object sender, TextValueEventArgs eventArgs)
        {
            Name = eventArgs.TxtValue;
            NameChanged?.Invoke(this, EventArgs.Empty);

            if (!m_deviceBuilt)
            {
                TryBuildDevice();
            }
            else if (Device != null)
            {
                Device.Name = Name;
            }
            
        }

        /// <summary>
        /// Unlike the name and port handlers, this raises its event only after the value has been
        /// applied or the build attempted.
        /// </summary>
        private void IpAddressFunctionHandler(object sender, TextValueEventArgs eventArgs)
        {
            IpAddress = eventArgs.TxtValue;
            if (!m_deviceBuilt)
            {
                TryBuildDevice();
            }
            else if (IpAddress != null)
            {
                Device?.TrySetIpAddress(IpAddress);
            }
            
            IpAddressChanged?.Invoke(this, EventArgs.Empty);
        }

        private void IncomingPortFunctionHandler(object sender, UdpPortEventArgs eventArgs)
        {
            IncomingPort = eventArgs.Port;
            IncomingPortChanged?.Invoke(this, EventArgs.Empty);

            if (!m_deviceBuilt)
            {
                TryBuildDevice();
            }
            else
            {
                // Before a successful build this branch is not reached; after it, the port goes
                // straight to the device.
                Device?.SetIncomingPort(eventArgs.Port);
            }
        }

        private void HostRxPortFunctionHandler(object sender, UdpPortEventArgs eventArgs)
        {
            HostRxPort = eventArgs.Port;
            HostRxPortChanged?.Invoke(this, EventArgs.Empty);

            if (!m_deviceBuilt)
            {
                TryBuildDevice();
            }
            else
            {
                Device?.SetHostRxPort(eventArgs.Port);
            }
        }

        /// <summary>
        /// Each input replaces the whole real mapping set rather than merging into it.
        /// </summary>
        private void RealParameterSettingInputHandler(object sender, OscParameterValueEventArgs args)
        {
            HandleRealParameterSettings(args.ParameterData);
        }

        private void HandleRealParameterSettings(OscDeviceParameterData[] parameterData)
        {
            ReAddParameterSettingsToDevice(m_realParameterSettingsById, parameterData);

            m_oscRealParametersFunction.SendToDisplays(
                new OscParameterValueEventArgs(
                    m_realParameterSettingsById.Values.ToArray()));

            // Runs after the displays update, so a failure here leaves the new mappings already
            // applied.
            HandleColoursAndLabelsChanged(parameterData);
        }

        private void SwitchParameterSettingInputHandler(object sender, OscParameterValueEventArgs args)
        {
            HandleSwitchParameterSettings(args.ParameterData);
        }

        /// <summary>
        /// Toggle flips the effective current state, so on an Always or Never protocol it resolves
        /// back to the forced value. Switch values other than On, Off and Toggle are ignored.
        /// </summary>
        private void ParameterEchoFunctionInputHandler(object sender, SwitchValueEventArgs args)
        {
            bool shouldEcho;
            switch (args.SwitchValue)
            {
                case SwitchEventType.On:
                    shouldEcho = true;
                    break;
                case SwitchEventType.Off:
                    shouldEcho = false;
                    break;
                case SwitchEventType.Toggle:
                    shouldEcho = !ShouldEchoParameters;
                    break;
                default:
                    return;
            }
            
            TrySetEchoParametersState(shouldEcho);
        }

        /// <summary>
        /// Not gated by the protocol. Before a build the value is only stored, and TryBuildDevice
        /// applies it with SetEnabled. The displays are refreshed and DeviceEnabledChanged is
        /// raised even when the value does not change.
        /// </summary>
        private void DeviceEnabledFunctionHandler(object sender, SwitchValueEventArgs args)
        {
            bool enable = Enabled;
            switch (args.SwitchValue)
            {
                case SwitchEventType.On:
                    enable = true;
                    break;
                case SwitchEventType.Off:
                    enable = false;
                    break;
                case SwitchEventType.Toggle:
                    enable = !enable;
                    break;
                default:
                    return;
            }

            Enabled = enable;
            m_deviceEnabledFunction.UpdateDisplays(enable);
            Device?.SetEnabled(enable);
            DeviceEnabledChanged?.Invoke(this, EventArgs.Empty);
        }

        private void HandleSwitchParameterSettings(OscDeviceParameterData[] parameterData)
        {
            ReAddParameterSettingsToDevice(m_switchParameterSettingsById, parameterData);

            m_oscSwitchParametersFunction.SendToDisplays(
                new OscParameterValueEventArgs(
                    m_switchParameterSettingsById.Values.ToArray()));

            HandleColoursAndLabelsChanged(parameterData);
        }

        /// <summary>
        /// Null input means nothing changed and raises no event. ToDictionary throws on a repeated
        /// parameter type and id pair, and by then ReAddParameterSettingsToDevice has already
        /// stored the set with the last duplicate winning.
        /// </summary>
        private void HandleColoursAndLabelsChanged(OscDeviceParameterData[] parameterData)
        {
            if (parameterData == null) return;
            
            var settings = parameterData.ToDictionary(
                n => new DeviceParameterId(n.ParameterType, n.Id),
                n => new GenericParameterSettings(n.Label, n.Colour)
            );

            ParameterSettingsChanged?.Invoke(this,
                new OscGenericParameterSettingsEventArgs(DeviceIndex, settings));
        }

        /// <summary>
        /// Null means no change. An empty array clears every mapping in this dictionary. Old ids
        /// are removed from the device first, then the new entries are stored and any with an
        /// address are sent. Before a build the device calls are no-ops and only the dictionary
        /// changes. The real and switch sets are replaced independently, and ParameterDataChanged
        /// fires for every non-null input.
        /// </summary>
        private void ReAddParameterSettingsToDevice(
            Dictionary<DeviceParameterId, OscDeviceParameterData> parameters,
            OscDeviceParameterData[] newParameters)
        {
            if (newParameters == null) return;

            foreach (var parameterEntry in parameters)
            {
                RemoveParameterSettings(parameterEntry.Key);
            }

            parameters.Clear();
            
            foreach (var parameter in newParameters)
            {
                var deviceParamId = new DeviceParameterId(parameter.ParameterType, parameter.Id); 
                parameters[deviceParamId] = parameter;

                if (!String.IsNullOrEmpty(parameter.Address))
                {
                    AddParameterSettings(
                        deviceParamId,
                        parameter.DataType,
                        parameter.Address,
                        parameter.Min,
                        parameter.Max);
                }
            }
            
            ParameterDataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds the id from a type and index and adds the mapping with no alias address.
        /// </summary>
        internal void AddParameterSettings(
            ParameterType parameterType,
            OscDataType dataType,
            string oscAddress,
            float min,
            float max,
            int index)
        {
            AddParameterSettings(new DeviceParameterId(parameterType, index), dataType, oscAddress, min, max);
        }

        /// <summary>
        /// Delta mappings use the plain settings type, with no bounds or value translator.
        /// </summary>
        internal void AddDeltaParameterSettings(DeltaParameterId deviceParameterId, string oscAddress)
        {
            Device?.AddParameterSettings(
                new OscParameterSettings(deviceParameterId, oscAddress));
        }

        /// <summary>
        /// Picks the settings class from the data type. Float gets an inclusive [min, max] check
        /// and a translator chosen by parameter type. Integer is bounded only for Switch and Delta.
        /// A Real parameter with Integer data falls to the default case and gets plain settings
        /// without bounds, as do all other data types.
        /// </summary>
        internal void AddParameterSettings(
            DeviceParameterId deviceParameterId,
            OscDataType dataType,
            string oscAddress,
            float min,
            float max,
            string aliasAddress = null)
        {
            OscParameterSettings parameterSettings;
            switch (dataType)
            {
                case OscDataType.Float:
                    parameterSettings = new BoundedParameterSettings<double, float>(
                        deviceParameterId,
                        oscAddress,
                        min,
                        max,
                        ValueTranslation.GetFloatTranslator(deviceParameterId.ParameterType),
                        valueArg => valueArg >= min && valueArg <= max,
                        aliasAddress);
                    break;
                case OscDataType.Integer when deviceParameterId.ParameterType.Equals(ParameterType.Switch) || deviceParameterId.ParameterType.Equals(ParameterType.Delta):
                    // Convert.ToInt32 rounds to the nearest integer, with ties to even. For
                    // example, min 0.4 and max 2.5 give the integer range 0 to 2. A value outside
                    // the Int32 range throws OverflowException.
                    var intMin = Convert.ToInt32(min);
                    var intMax = Convert.ToInt32(max);
                    parameterSettings = new BoundedParameterSettings<double, int>(
                        deviceParameterId,
                        oscAddress,
                        intMin,
                        intMax,
                        ValueTranslation.GetIntegerTranslator(deviceParameterId.ParameterType),
                        valueArg => valueArg >= intMin && valueArg <= intMax,
                        aliasAddress);
                    break;
                case OscDataType.String:
                    parameterSettings = new StringParameterSettings(deviceParameterId, oscAddress, aliasAddress);
                    break;
                default:
                    parameterSettings = new OscParameterSettings(deviceParameterId, oscAddress, aliasAddress);
                    break;
            }

            // A no-op before the device is built. Mappings stored in the dictionaries are sent
            // later by AddUserParameterSettingsToDevice.
            Device?.AddParameterSettings(parameterSettings);
        }

        private void RemoveParameterSettings(DeviceParameterId deviceParameterId)
        {
            Device?.RemoveParameterSettings(deviceParameterId);
        }

        /// <summary>
        /// A second call asserts and returns false, as does a call while either port is null. The
        /// int ports are narrowed to ushort without a range check in this method.
        /// </summary>
        public bool TryBuildDevice()
        {
            if (m_deviceBuilt) {
                PriroraAssert.Fail("Device has already been built.");
                return false;
            }

            var deviceName = Name;
            var incomingPort = IncomingPort;
            var hostRxPort = HostRxPort;

            if (incomingPort == null || hostRxPort == null) return false;

            // Reuses a device already registered at this index only if it is a
            // TranslatingOscDevice, reapplying every stored setting to it. Otherwise a new device
            // is constructed.
            if (
                OscDevices.Instance.TryGetOscDevice(
                    DeviceIndex,
                    out OscDevice existingDevice)
                && existingDevice is TranslatingOscDevice translatingOscDevice)
            {
                Device = translatingOscDevice;
                Device.Name = deviceName;
                Device.TrySetIpAddress(IpAddress);
                Device.SetIncomingPort((ushort?) incomingPort);
                Device.SetHostRxPort((ushort?) hostRxPort);
                Device.ChannelNumberPlaceholder = ChannelPlaceHolder;
                Device.EchoParameters = ShouldEchoParameters;
            }
            else
            {
                Device = new TranslatingOscDevice(
                    deviceName,
                    IpAddress,
                    (ushort) incomingPort,
                    (ushort) hostRxPort,
                    ChannelPlaceHolder)
                {
                    EchoParameters = ShouldEchoParameters
                };
            }
            
            // Set before registration and the mapping calls, so later handler changes go to Device
            // instead of retrying a build.
            m_deviceBuilt = true;
            
            var localIpAddress = Singleton<OscDeviceSettingsManager>.Instance.LocalIpAddress;
            if (localIpAddress != null)
            {
                Device.SetLocalIpAddress(localIpAddress);
            }

            // Registration and the enabled state come before the mappings. The protocol adds its
            // preconfigured addresses first by calling back into this object, then the user's
            // mappings are added. The registration handler is told last, when the mapping set is
            // complete.
            OscDevices.Instance.RegisterDevice(Device, DeviceIndex);
            Device.SetEnabled(Enabled);

            m_oscProtocol.PreconfigureOscAddressSettings(this);
            
            AddUserParameterSettingsToDevice();

            Singleton<OscDeviceRegistrationHandler>.Instance.HandleDeviceAdded(Device, m_oscProtocol.DeviceType);

            return true;
        }

        /// <summary>
        /// Only protocols that allow custom addresses get the stored mappings; otherwise they stay
        /// stored but unsent. Real mappings are added before switch ones.
        /// </summary>
        private void AddUserParameterSettingsToDevice()
        {
            if (m_oscProtocol.CustomAddressesAllowed)
            {
                foreach (var parameterEntry in m_realParameterSettingsById.Concat(m_switchParameterSettingsById))
                {
                    var parameter = parameterEntry.Value;
                    
                    if (String.IsNullOrEmpty(parameter.Address))
                    {
                        // if no address is set for this parameter setting, we don't need to send
                        // the OSC values to any device at all
                        continue;
                    }
                    
                    AddParameterSettings(
                        parameterEntry.Key,
                        parameter.DataType,
                        parameter.Address,
                        parameter.Min,
                        parameter.Max);
                }
            }
        }

        /// <summary>
        /// Unsubscribes first, so later changes to the slot's functions no longer reach this
        /// object. If no device was built, nothing is removed or deregistered. Otherwise the stored
        /// mappings are removed, and whatever device is registered at the index is disconnected and
        /// deregistered.
        /// </summary>
        internal void TearDown()
        {
            m_nameFunction.ValueChanged -= NameFunctionHandler;
            m_ipAddressFunction.ValueChanged -= IpAddressFunctionHandler;
            m_incomingPortFunction.ValueChanged -= IncomingPortFunctionHandler;
            m_hostRxPortFunction.ValueChanged -= HostRxPortFunctionHandler;
            m_oscRealParametersFunction.InputReceived -= RealParameterSettingInputHandler;
            m_oscSwitchParametersFunction.InputReceived -= SwitchParameterSettingInputHandler;
            m_parameterEchoFunction.ValueChanged -= ParameterEchoFunctionInputHandler;
            m_deviceEnabledFunction.ValueChanged -= DeviceEnabledFunctionHandler;
            
            if (Device != null)
            {
                foreach (var deviceParameterId in m_realParameterSettingsById.Keys)
                {
                    RemoveParameterSettings(deviceParameterId);
                }

                foreach (var deviceParameterId in m_switchParameterSettingsById.Keys)
                {
                    RemoveParameterSettings(deviceParameterId);
                }

                if (OscDevices.Instance.TryGetOscDevice(DeviceIndex, out OscDevice device))
                {
                    device.Disconnect();
                    OscDevices.Instance.DeregisterDeviceAtIndex(DeviceIndex);
                }
            }
        }

        /// <summary>
        /// The mapping array lists real entries before switch ones and includes entries with no
        /// address. Either port may be null.
        /// </summary>
        public OscDeviceData GetOscDeviceData()
        {
            return new OscDeviceData(
                Name,
                IpAddress,
                IncomingPort,
                HostRxPort,
                ShouldEchoParameters,
                Enabled,
                m_realParameterSettingsById.Values.Concat(m_switchParameterSettingsById.Values).ToArray(),
                m_oscProtocol.DeviceType,
                DeviceIndex
            );
        }
    }
}
