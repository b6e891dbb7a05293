/*
 * Gives each slot test a shared starting point. Every test re-runs the initialiser and loads null
 * settings into the shared manager, which restores the four default slots. It then clears the
 * parameter-changed flag and subscribes to the static displays event. From then on, every display
 * update is appended to m_shown as a name, index and arguments. The Enter helpers send input
 * through the function objects, as the console does. Dispose must unsubscribe, because the event
 * is static and would otherwise keep recording into earlier test instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PRIRORA.AssignerLib;
using PRIRORA.GenericFunctions;
using PRIRORA.NetworkTypes;
using PRIRORA.NetworkTypes.OSC;
using PRIRORA.OscControl.Assigner;
using PRIRORA.OscControl.Assigner.Functions;
using Xunit;

// The module is made of singletons, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PRIRORA.OscControl.Tests
{
    /// <summary>
    /// Starts each test as the console does, with the four default slots, and records what reaches
    /// the displays from then on.
    /// </summary>
    public abstract class SlotTestBase : IDisposable
    {
        protected const int Lisa = (int) OscDeviceIndex.Lisa;
        protected const int Generic = (int) OscDeviceIndex.Generic;

        /// <summary>
        /// Both are process-wide singletons, so state from one test carries into the next unless
        /// the constructor resets it.
        /// </summary>
        protected readonly OscDeviceSettingsManager m_manager = OscDeviceSettingsManager.Instance;
        protected readonly OscDeviceFunctions m_functions = OscDeviceFunctions.Instance;
        protected readonly List<(string Name, int Index, EventArgs Args)> m_shown = new List<(string, int, EventArgs)>();

        protected SlotTestBase()
        {
            OscInitialiser.Instance.Initialise();
            // Loading null makes the manager fall back to its default slots.
            m_manager.AddDevicesSettings(null);
            m_manager.ClearParameterDataChangedFlag();
            // Recording starts only after setup, so updates caused by the constructor's own load
            // are never in m_shown.
            AssignerFunction.DisplaysUpdated += Record;
        }

        public void Dispose()
        {
            AssignerFunction.DisplaysUpdated -= Record;
        }

        private void Record(object sender, EventArgs args)
        {
            // Assumes every sender is an AssignerFunction; any other sender would throw
            // InvalidCastException here.
            var function = (AssignerFunction) sender;
            m_shown.Add((function.Name, function.Index, args));
        }

        protected T LastShown<T>(string name, int index) where T : EventArgs
        {
            // Fails the test with InvalidOperationException when no matching update was recorded,
            // or with InvalidCastException when the recorded arguments are of another type.
            return (T) m_shown.Last(n => n.Name == name && n.Index == index).Args;
        }

        protected void EnterName(int index, string name)
        {
            m_functions.GetNameFunction(index).ReceiveInput(new TextValueEventArgs(name));
        }

        protected void EnterIpAddress(int index, string ipAddress)
        {
            m_functions.GetIpAddressFunction(index).ReceiveInput(new TextValueEventArgs(ipAddress));
        }

        protected void EnterPort(int index, string name, int port)
        {
            m_functions.GetPortFunction(name, index).ReceiveInput(new IntValueEventArgs(port));
        }

        protected void EnterRows(int index, string name, params OscDeviceParameterData[] rows)
        {
            m_functions.GetParametersFunction(name, index).ReceiveInput(new OscParameterValueEventArgs(rows));
        }

        /// <summary>
        /// Gives the Generic slot an address and both ports, which builds its device.
        /// </summary>
        protected TranslatingOscDevice BuildGenericDevice()
        {
            // The address and both ports all have to be entered before a device exists; DeviceAt
            // returns null until then.
            EnterIpAddress(Generic, "127.0.0.1");
            EnterPort(Generic, "OscDeviceIncomingPort", 9000);
            EnterPort(Generic, "OscDeviceHostRxPort", 9001);
            return DeviceAt(Generic);
        }

        protected static TranslatingOscDevice DeviceAt(int index)
        {
            // Returns null when the index holds no device.
            return OscDevices.Instance.TryGetOscDevice(index, out OscDevice device) ? (TranslatingOscDevice) device : null;
        }

        protected OscDeviceData SavedSlot(OscDeviceType deviceType)
        {
            // Fails unless exactly one saved slot has the given type.
            return Assert.Single(m_manager.GetSettingsOfDeviceType(deviceType).OscDevices);
        }

        protected static OscDeviceData Stored(OscDeviceType deviceType, int index, int? incomingPort = null,
            int? hostRxPort = null, OscDeviceParameterData[] rows = null)
        {
            // The row has no name, a loopback address and both switches set, which leaves only the
            // type, index, ports and rows to vary.
            return new OscDeviceData(null, "127.0.0.1", incomingPort, hostRxPort, true, true, rows, deviceType, index);
        }

        protected static string StandardErrorOf(Action action)
        {
            // Console.Error is restored in the finally block, so a throwing action cannot leave
            // standard error redirected for later tests. The exception still propagates, and the
            // captured text is returned only when the action completes.
            var previous = Console.Error;
            var writer = new StringWriter();
            Console.SetError(writer);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(previous);
            }

            return writer.ToString();
        }
    }
}
