using System;
using System.Collections.Generic;
using PRIRORA.NetworkTypes;
using PRIRORA.NetworkTypes.OSC;
using PRIRORA.UtilsLib;

namespace PRIRORA.OscControl.Assigner
{
    /// <summary>
    /// The one-based slots that the default devices are built in.
    /// </summary>
    public enum OscDeviceIndex
    {
        Sigma = 1,
        Lisa = 2,
        SpaceMap = 3,
        Generic = 4
    }

    /// <summary>
    /// The built OSC devices, by slot index.
    /// </summary>
    public class OscDevices : Singleton<OscDevices>
    {
        private readonly Dictionary<int, OscDevice> m_devicesByIndex = new Dictionary<int, OscDevice>();

        /// <summary>
        /// The port that the device layer was set up with.
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// Sets the device layer up anew, with no devices.
        /// </summary>
        public void Initialise(int port)
        {
            lock (m_devicesByIndex)
            {
                m_devicesByIndex.Clear();
                Port = port;
            }
        }

        /// <summary>
        /// A device registered at an index that already holds one replaces it.
        /// </summary>
        public void RegisterDevice(OscDevice device, int index)
        {
            lock (m_devicesByIndex)
            {
                m_devicesByIndex[index] = device;
            }
        }

        public bool TryGetOscDevice(int index, out OscDevice device)
        {
            lock (m_devicesByIndex)
            {
                return m_devicesByIndex.TryGetValue(index, out device);
            }
        }

        public void DeregisterDeviceAtIndex(int index)
        {
            lock (m_devicesByIndex)
            {
                m_devicesByIndex.Remove(index);
            }
        }
    }

    /// <summary>
    /// Announces each built device, with its type, to the rest of the console.
    /// </summary>
    public class OscDeviceRegistrationHandler : Singleton<OscDeviceRegistrationHandler>
    {
        public event EventHandler<OscDeviceAddedEventArgs> DeviceAdded;

        public void HandleDeviceAdded(TranslatingOscDevice device, OscDeviceType deviceType)
        {
            DeviceAdded?.Invoke(this, new OscDeviceAddedEventArgs(device, deviceType));
        }
    }

    public class OscDeviceAddedEventArgs : EventArgs
    {
        public OscDeviceAddedEventArgs(TranslatingOscDevice device, OscDeviceType deviceType)
        {
            Device = device;
            DeviceType = deviceType;
        }

        public TranslatingOscDevice Device { get; }
        public OscDeviceType DeviceType { get; }
    }
}
