/*
 * Keeps each slot's eight assigner functions in one dictionary keyed by function name and slot
 * index. EnsureFunctionsAreBuilt must run for an index before any getter, because the getters
 * index the dictionary directly and throw KeyNotFoundException for a missing key. Building and
 * lookups both lock the dictionary, so a getter on one thread never sees a slot that another
 * thread is still filling in.
 */
using System.Collections.Generic;
using PRIRORA.AssignerLib;
using PRIRORA.UtilsLib;

namespace PRIRORA.OscControl.Assigner.Functions
{
    /// <summary>
    /// Each slot's functions, by name and slot index. They are built once and outlive the slot's
    /// settings, so the next settings at that index attach to the same functions.
    /// </summary>
    public class OscDeviceFunctions : Singleton<OscDeviceFunctions>
    {
        /// <summary>
        /// Each constant is both a function's Name and half of its key; callers of GetPortFunction
        /// and GetParametersFunction pass these same strings.
        /// </summary>
        private const string NameFunctionName = "OscDeviceName";
        private const string IpAddressFunctionName = "OscDeviceIpAddress";
        private const string IncomingPortFunctionName = "OscDeviceIncomingPort";
        private const string HostRxPortFunctionName = "OscDeviceHostRxPort";
        private const string RealParametersFunctionName = "OscDeviceRealParameters";
        private const string SwitchParametersFunctionName = "OscDeviceSwitchParameters";
        private const string ParameterEchoFunctionName = "OscDeviceParameterEcho";
        private const string DeviceEnabledFunctionName = "OscDeviceEnabled";

        private readonly Dictionary<(string Name, int Index), AssignerFunction> m_functions =
            new Dictionary<(string Name, int Index), AssignerFunction>();

        public void EnsureFunctionsAreBuilt(int index)
        {
            lock (m_functions)
            {
                // The name function stands for the whole set: all eight are added under the same
                // lock, so if it is present the rest are too, and a second call keeps the existing
                // instances and their subscribers.
                if (m_functions.ContainsKey((NameFunctionName, index))) return;

                // The two port functions and the two parameter functions share a class and differ
                // only by name.
                var functions = new AssignerFunction[]
                {
                    new OscDeviceNameFunction(NameFunctionName, index),
                    new OscDeviceIpAddressFunction(IpAddressFunctionName, index),
                    new UdpPortAssignerFunction(IncomingPortFunctionName, index),
                    new UdpPortAssignerFunction(HostRxPortFunctionName, index),
                    new OscParameterAssignerFunction(RealParametersFunctionName, index),
                    new OscParameterAssignerFunction(SwitchParametersFunctionName, index),
                    new ParameterEchoFunction(ParameterEchoFunctionName, index),
                    new OscDeviceEnabledFunction(DeviceEnabledFunctionName, index)
                };

                foreach (var function in functions)
                {
                    // Keyed by the function's own Name, so the getters find it only while that
                    // Name matches the constant it was built with.
                    m_functions[(function.Name, index)] = function;
                }
            }
        }

        public OscDeviceNameFunction GetNameFunction(int index)
        {
            return GetFunction<OscDeviceNameFunction>(NameFunctionName, index);
        }

        public OscDeviceIpAddressFunction GetIpAddressFunction(int index)
        {
            return GetFunction<OscDeviceIpAddressFunction>(IpAddressFunctionName, index);
        }

        /// <summary>
        /// For "OscDeviceIncomingPort" and "OscDeviceHostRxPort".
        /// </summary>
        public UdpPortAssignerFunction GetPortFunction(string name, int index)
        {
            // A name that belongs to another class, such as "OscDeviceName", passes the lookup and
            // then fails the cast with InvalidCastException.
            return GetFunction<UdpPortAssignerFunction>(name, index);
        }

        /// <summary>
        /// For "OscDeviceRealParameters" and "OscDeviceSwitchParameters".
        /// </summary>
        public OscParameterAssignerFunction GetParametersFunction(string name, int index)
        {
            return GetFunction<OscParameterAssignerFunction>(name, index);
        }

        public ParameterEchoFunction GetParameterEchoFunction(int index)
        {
            return GetFunction<ParameterEchoFunction>(ParameterEchoFunctionName, index);
        }

        public OscDeviceEnabledFunction GetDeviceEnabledFunction(int index)
        {
            return GetFunction<OscDeviceEnabledFunction>(DeviceEnabledFunctionName, index);
        }

        /// <summary>
        /// Throws KeyNotFoundException when the slot was never built or the name is unknown, and
        /// InvalidCastException when the stored function is not a T.
        /// </summary>
        private T GetFunction<T>(string name, int index) where T : AssignerFunction
        {
            lock (m_functions)
            {
                // The lock covers reads as well, since a Dictionary may not be read while another
                // thread adds to it.
                return (T) m_functions[(name, index)];
            }
        }
    }
}
