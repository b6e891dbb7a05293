/*
 * Runs a console walk-through of slot editing. It subscribes printers to the display and
 * device-announcement events, initialises the module and loads the default slots. It then feeds
 * address, port, mapping and enable inputs through the slot functions from OscDeviceFunctions,
 * just as a display would. After the local address is set, it lists every slot's registered
 * device. Finally it passes the manager's own saved settings back into AddDevicesSettings and
 * lists the slots again, so the two listings can be compared.
 */
using System;
using System.Linq;
using PRIRORA.AssignerLib;
using PRIRORA.GenericFunctions;
using PRIRORA.NetworkTypes;
using PRIRORA.NetworkTypes.OSC;
using PRIRORA.OscControl.Assigner;
using PRIRORA.OscControl.Assigner.Functions;

namespace PRIRORA.OscControl.Example
{
    /// <summary>
    /// Does the console program's part: starts the module, then enters values through the slots'
    /// functions as a display would, and prints what the displays and the devices show.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // Subscribed before Initialise and the first load, so display updates raised from then
            // on are printed too.
            AssignerFunction.DisplaysUpdated += PrintDisplay;
            OscDeviceRegistrationHandler.Instance.DeviceAdded +=
                (sender, args) => Console.WriteLine($"  announced: {args.DeviceType} device \"{args.Device.Name}\"");

            OscInitialiser.Instance.Initialise();
            var manager = OscDeviceSettingsManager.Instance;
            var functions = OscDeviceFunctions.Instance;

            Console.WriteLine("== Default slots");
            // Null asks for the default slots rather than stored ones, and the display updates
            // this raises are printed through PrintDisplay.
            manager.AddDevicesSettings(null);

            Console.WriteLine("== L-ISA address, Generic address, ports, mapping and enable");
            // The Lisa slot needs only its address to get a device, because its ports come preset;
            // the edit tests expect host receive port 8880 with no port entered.
            functions.GetIpAddressFunction((int) OscDeviceIndex.Lisa).ReceiveInput(new TextValueEventArgs("127.0.0.1"));
            int generic = (int) OscDeviceIndex.Generic;
            // The Generic slot gets its device only once both ports are known, as the edit tests
            // expect, so it exists only after the host receive port below.
            functions.GetIpAddressFunction(generic).ReceiveInput(new TextValueEventArgs("127.0.0.1"));
            functions.GetPortFunction("OscDeviceIncomingPort", generic).ReceiveInput(new IntValueEventArgs(9000));
            functions.GetPortFunction("OscDeviceHostRxPort", generic).ReceiveInput(new IntValueEventArgs(9001));
            // One Real row sent as Float; its * is the device's channel number placeholder, and
            // with the default bounds 0 to 1 it becomes a bounded float setting.
            functions.GetParametersFunction("OscDeviceRealParameters", generic).ReceiveInput(
                new OscParameterValueEventArgs(new[]
                {
                    new OscDeviceParameterData("Fader", "/fader/*", ParameterType.Real, OscDataType.Float, LedColourType.Blue)
                }));
            functions.GetDeviceEnabledFunction(generic).ReceiveInput(new SwitchValueEventArgs(SwitchEventType.On));
            // Reaches devices built before this call as well as any built later.
            manager.UpdateLocalIp("127.0.0.1");
            PrintDevices(manager);

            Console.WriteLine("== Save and load");
            // Feeds the saved settings straight back in, which makes a save and load round trip in
            // one line.
            manager.AddDevicesSettings(manager.GetDevicesSettings());
            PrintDevices(manager);
        }

        /// <summary>
        /// Handler for AssignerFunction.DisplaysUpdated; it formats the value by the concrete event
        /// args type, and any type not listed falls back to ToString.
        /// </summary>
        private static void PrintDisplay(object sender, EventArgs args)
        {
            // The cast throws InvalidCastException if anything but an AssignerFunction raises the
            // event.
            var function = (AssignerFunction) sender;
            string shown;
            switch (args)
            {
                case TextValueEventArgs text:
                    shown = $"\"{text.TxtValue}\"";
                    break;
                case IntValueEventArgs number:
                    shown = number.IntValue.ToString();
                    break;
                case SwitchValueEventArgs state:
                    shown = state.SwitchValue.ToString();
                    break;
                case OscParameterValueEventArgs rows:
                    shown = string.Join(", ", rows.ParameterData.Select(n => $"{n.ParameterType} {n.Id} \"{n.Label}\" {n.Address}"));
                    break;
                case OscDevicesIpSettingsValueEventArgs list:
                    shown = string.Join("; ", list.Settings.Select(n =>
                        $"{n.Index} {n.DeviceType} \"{n.Name}\" {n.IpAddress} {n.IncomingPort}/{n.HostRxPort} {(n.Enabled ? "on" : "off")}"));
                    break;
                default:
                    shown = args.ToString();
                    break;
            }

            Console.WriteLine($"  display {function.Name}[{function.Index}]: {shown}");
        }

        private static void PrintDevices(OscDeviceSettingsManager manager)
        {
            // Walks every OscDeviceIndex value, so slots without a device are listed too.
            foreach (int index in Enum.GetValues(typeof(OscDeviceIndex)))
            {
                if (!OscDevices.Instance.TryGetOscDevice(index, out OscDevice found))
                {
                    Console.WriteLine($"  slot {index} {manager.GetTypeOfDeviceAtIndex(index)}: no device");
                    continue;
                }

                // Every registered device is taken to be a TranslatingOscDevice; any other
                // OscDevice here would make the cast throw.
                var device = (TranslatingOscDevice) found;
                // Shows at most three parameter addresses and adds ... when there are more, so the
                // Lisa device's 77 settings print three addresses and then ...
                Console.WriteLine(
                    $"  slot {index} {manager.GetTypeOfDeviceAtIndex(index)}: \"{device.Name}\" {device.IpAddress} " +
                    $"{device.IncomingPort}/{device.HostRxPort} local {device.LocalIpAddress} " +
                    $"{(device.Enabled ? "enabled" : "disabled")}, {device.ParameterSettings.Count} parameter settings: " +
                    string.Join(", ", device.ParameterSettings.Values.Take(3).Select(n => n.Address)) +
                    (device.ParameterSettings.Count > 3 ? ", ..." : string.Empty));
            }
        }
    }
}
