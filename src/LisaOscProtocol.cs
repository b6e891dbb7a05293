/*
 * Holds, as fixed static tables, every OSC parameter of the device type reported as VCC, and hands
 * them to device settings on request. Ids of five kinds (string, real, int or toggle, bitfield and
 * argument-less) are each declared as static fields and then keyed into a dictionary that pairs
 * each id with a display name, an address, a data type, an LED colour and a range. The static
 * constructor gathers the five dictionaries into one list and counts the entries per parameter
 * type into the Total* properties. PreconfigureOscAddressSettings walks that list to register each
 * id with an OscDeviceSettings, then links the ids that share an address on that settings' device.
 * Getter addresses are built by appending a fixed suffix to a regular address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PRIRORA.NetworkTypes;
using PRIRORA.NetworkTypes.OSC;
using PRIRORA.OscControl.Assigner;

namespace PRIRORA.OscControl.Assigner
{
	/// <summary>
	/// Implementation of IOscProtocol for VCC parameter control
	/// </summary>
	public class LisaOscProtocol : IOscProtocol
	{
		/// <summary>
		/// Appended by GetterAddressModifier to whatever address it is given, so
		/// "/prirora/sgrp/pmm" becomes "/prirora/sgrp/pmm/get".
		/// </summary>
		private const string GetterSuffix = "/get";
		/// <summary>
		/// Every address written out in the tables below begins with this same text.
		/// </summary>
		private const string AddressPrefix = "/prirora";
		/// <summary>
		/// Has no initializer and is assigned only in the static constructor, after every field
		/// initializer has run. It therefore holds the five tables in the order strings, reals,
		/// ints, bitfields, no-argument. Both PreconfigureOscAddressSettings and
		/// GetTotalParameterCounts iterate the tables in that order.
		/// </summary>
		private static readonly List<Dictionary<DeviceParameterId, OscDeviceParameterData>> s_allDictionaries;

		/// <summary>
		/// Defaults exposed through IOscProtocol. HostRxPortIsReadonly and DeviceNameIsReadonly are
		/// fixed at true. IncomingPortIsReadonly, further down, has no initializer and so is false.
		/// </summary>
		public int? DefaultIncomingPort { get; } = 8811;
		public int? DefaultHostRxPort { get; }  = 8880;
		public bool HostRxPortIsReadonly { get; } = true;
		public bool DeviceNameIsReadonly { get; } = true;
		public string DefaultName { get; } = "L-ISA";

		/// <summary>
		/// A const, so its value is compiled into any caller that reads it; changing it takes
		/// effect there only after that caller is rebuilt.
		/// </summary>
		public const int ProtocolVersion = 2;

		/// <summary>
		/// Static and shared by all instances. The lambda concatenates without looking at its
		/// argument, so the suffix is added even to an address that already ends in "/get".
		/// </summary>
		public static Func<string, string> GetterAddressModifier { get; } = address => address + GetterSuffix;

		/// <summary>
		/// Internal, so only code in the same assembly can create an instance. All tables are
		/// static, so every instance reads the same data.
		/// </summary>
		internal LisaOscProtocol()
		{
		}

		/// <summary>
		/// Fixed for every instance; nothing in this class varies it.
		/// </summary>
		public OscDeviceType DeviceType => OscDeviceType.VCC;

		public ParameterEchoBehaviour ParameterEchoBehaviour => ParameterEchoBehaviour.Never;

		#region strings

		/// <summary>
		/// String ids are numbered 0 to 3. Every section below restarts its numbering at 0 under
		/// its own ParameterType.
		/// </summary>
		public static readonly DeviceParameterId SetLisaGroupNameString = new DeviceParameterId(ParameterType.String, 0);
		/// <summary>
		/// Shares its address with HeartbeatInt; AddParameterLinks joins the two.
		/// </summary>
		public static readonly DeviceParameterId HeartbeatString = new DeviceParameterId(ParameterType.String, 1);
		public static readonly DeviceParameterId SetChanNameString = new DeviceParameterId(ParameterType.String, 2);
		public static readonly DeviceParameterId SetMixNameString = new DeviceParameterId(ParameterType.String, 3);

		/// <summary>
		/// Field initializers run in text order, so each id used as a key must be declared above
		/// its dictionary. An id declared later would still be null here, Dictionary.Add would
		/// throw, and the whole type would fail to initialize. The collection initializer calls
		/// Add, so a key equal to one already present throws the same way. All string entries pass
		/// 0 and 0 as their two range arguments.
		/// </summary>
		private static readonly Dictionary<DeviceParameterId, OscDeviceParameterData> s_stringParameterArgs = new Dictionary<DeviceParameterId, OscDeviceParameterData>
		{
			{ SetLisaGroupNameString, new OscDeviceParameterData("Set L-ISA Group Name", @"/prirora/name/grp/*", SetLisaGroupNameString.ParameterType, OscDataType.String, LedColourType.None, 0, 0) },
			{ HeartbeatString, new OscDeviceParameterData("Heartbeat", @"/prirora/Console/Session/Filename", HeartbeatString.ParameterType, OscDataType.String, LedColourType.None, 0, 0) },
			{ SetChanNameString, new OscDeviceParameterData("Set Chan Name", @"/prirora/name/src/*", SetChanNameString.ParameterType, OscDataType.String, LedColourType.None, 0, 0) },
			{ SetMixNameString, new OscDeviceParameterData("Set Mix Name", @"/prirora/name/mix/*", SetMixNameString.ParameterType, OscDataType.String, LedColourType.None, 0, 0) },
		};

		/// <summary>
		/// Set once in the static constructor from GetTotalParameterCounts. It counts every entry
		/// in all five tables whose data reports ParameterType.String, which for the table above
		/// gives 4.
		/// </summary>
		public static int TotalStringParameters { get; }

		#endregion strings

		#region reals
		/// <summary>
		/// Real ids run 0 to 38 in one sequence. The groups are master (0), channel (1–6), mix
		/// (7–12), right channel (13–17), right mix (18–22), selected-group relative (23–28) and
		/// selection min/max (29–38).
		/// </summary>
		public static readonly DeviceParameterId MasterVolumeRealParameter = new DeviceParameterId(ParameterType.Real, 0);

		public static readonly DeviceParameterId SetChanPanReal = new DeviceParameterId(ParameterType.Real, 1);
		public static readonly DeviceParameterId SetChanWidthReal = new DeviceParameterId(ParameterType.Real, 2);
		public static readonly DeviceParameterId SetChanDistanceReal = new DeviceParameterId(ParameterType.Real, 3);
		public static readonly DeviceParameterId SetChanElevationReal = new DeviceParameterId(ParameterType.Real, 4);
		public static readonly DeviceParameterId SetChanAuxSendReal = new DeviceParameterId(ParameterType.Real, 5);
		/// <summary>
		/// Built as a DeltaParameterId although the field is typed as DeviceParameterId.
		/// PreconfigureOscAddressSettings detects this with an is-test and registers it through
		/// AddDeltaParameterSettings instead of AddParameterSettings.
		/// </summary>
		public static readonly DeviceParameterId SetChanPanSpreadReal = new DeltaParameterId(ParameterType.Real, 6);

		public static readonly DeviceParameterId SetMixPanReal = new DeviceParameterId(ParameterType.Real, 7);
		public static readonly DeviceParameterId SetMixWidthReal = new DeviceParameterId(ParameterType.Real, 8);
		public static readonly DeviceParameterId SetMixDistanceReal = new DeviceParameterId(ParameterType.Real, 9);
		public static readonly DeviceParameterId SetMixElevationReal = new DeviceParameterId(ParameterType.Real, 10);
		public static readonly DeviceParameterId SetMixAuxSendReal = new DeviceParameterId(ParameterType.Real, 11);
		/// <summary>
		/// The second of the two delta ids in this class, matching SetChanPanSpreadReal for mixes.
		/// </summary>
		public static readonly DeviceParameterId SetMixPanSpreadReal = new DeltaParameterId(ParameterType.Real, 12);

		/// <summary>
		/// The right-side groups have no spread id, so the right channel and right mix hold five
		/// ids each, where the left-side groups hold six.
		/// </summary>
		public static readonly DeviceParameterId SetChanRightPanReal = new DeviceParameterId(ParameterType.Real, 13);
		public static readonly DeviceParameterId SetChanRightWidthReal = new DeviceParameterId(ParameterType.Real, 14);
		public static readonly DeviceParameterId SetChanRightDistanceReal = new DeviceParameterId(ParameterType.Real, 15);
		public static readonly DeviceParameterId SetChanRightElevationReal = new DeviceParameterId(ParameterType.Real, 16);
		public static readonly DeviceParameterId SetChanRightAuxSendReal = new DeviceParameterId(ParameterType.Real, 17);

		public static readonly DeviceParameterId SetMixRightPanReal = new DeviceParameterId(ParameterType.Real, 18);
		public static readonly DeviceParameterId SetMixRightWidthReal = new DeviceParameterId(ParameterType.Real, 19);
		public static readonly DeviceParameterId SetMixRightDistanceReal = new DeviceParameterId(ParameterType.Real, 20);
		public static readonly DeviceParameterId SetMixRightElevationReal = new DeviceParameterId(ParameterType.Real, 21);
		public static readonly DeviceParameterId SetMixRightAuxSendReal = new DeviceParameterId(ParameterType.Real, 22);

		/// <summary>
		/// These six ids use addresses under "/prirora/sgrp/" with no * segment. Each is given a
		/// range of -1 to 1 in its table entry.
		/// </summary>
		public static readonly DeviceParameterId SetSelectedGroupRelativePanReal = new DeviceParameterId(ParameterType.Real, 23);
		public static readonly DeviceParameterId SetSelectedGroupRelativeWidthReal = new DeviceParameterId(ParameterType.Real, 24);
		public static readonly DeviceParameterId SetSelectedGroupRelativeDistanceReal = new DeviceParameterId(ParameterType.Real, 25);
		public static readonly DeviceParameterId SetSelectedGroupRelativeElevationReal = new DeviceParameterId(ParameterType.Real, 26);
		public static readonly DeviceParameterId SetSelectedGroupRelativeSendReal = new DeviceParameterId(ParameterType.Real, 27);
		public static readonly DeviceParameterId SetSelectedGroupRelativeSpreadReal = new DeviceParameterId(ParameterType.Real, 28);

		/// <summary>
		/// Min and max ids are declared in pairs, and each pair gets one address in the table
		/// below, for example "/prirora/sgrp/wmm" for both width ids. AddParameterLinks links every
		/// pair.
		/// </summary>
		public static readonly DeviceParameterId SetSelectionPanMin = new DeviceParameterId(ParameterType.Real, 29);
		public static readonly DeviceParameterId SetSelectionPanMax = new DeviceParameterId(ParameterType.Real, 30);
		public static readonly DeviceParameterId SetSelectionWidthMin = new DeviceParameterId(ParameterType.Real, 31);
		public static readonly DeviceParameterId SetSelectionWidthMax = new DeviceParameterId(ParameterType.Real, 32);
		public static readonly DeviceParameterId SetSelectionElevationMin = new DeviceParameterId(ParameterType.Real, 33);
		public static readonly DeviceParameterId SetSelectionElevationMax = new DeviceParameterId(ParameterType.Real, 34);
		public static readonly DeviceParameterId SetSelectionDistanceMin = new DeviceParameterId(ParameterType.Real, 35);
		public static readonly DeviceParameterId SetSelectionDistanceMax = new DeviceParameterId(ParameterType.Real, 36);
		public static readonly DeviceParameterId SetSelectionAuxSendMin = new DeviceParameterId(ParameterType.Real, 37);
		public static readonly DeviceParameterId SetSelectionAuxSendMax = new DeviceParameterId(ParameterType.Real, 38);

		/// <summary>
		/// Elevation entries use LedColourType.White, aux sends use Green, and pan, width, distance
		/// and spread use Blue. The selected-group and selection entries use None. All 39 entries
		/// here are built from ParameterType.Real ids, so they contribute 39 to
		/// TotalRealParameters.
		/// </summary>
		private static readonly Dictionary<DeviceParameterId, OscDeviceParameterData> s_realParameterArgs = new Dictionary<DeviceParameterId, OscDeviceParameterData>
		{
			{ MasterVolumeRealParameter, new OscDeviceParameterData("Master Volume", @"/prirora/master/level", MasterVolumeRealParameter.ParameterType, OscDataType.Real, LedColourType.White)},

			{ SetChanPanReal, new OscDeviceParameterData("Set Chan Pan", @"/prirora/src/*/p", SetChanPanReal.ParameterType, OscDataType.Real, LedColourType.Blue)},
			{ SetChanWidthReal, new OscDeviceParameterData("Set Chan Width", @"/prirora/src/*/w", SetChanWidthReal.ParameterType, OscDataType.Real, LedColourType.Blue)},
			{ SetChanDistanceReal, new OscDeviceParameterData("Set Chan Distance", @"/prirora/src/*/d", SetChanDistanceReal.ParameterType, OscDataType.Real, LedColourType.Blue)},
			{ SetChanElevationReal, new OscDeviceParameterData("Set Chan Elevation", @"/prirora/src/*/e", SetChanElevationReal.ParameterType, OscDataType.Real, LedColourType.White)},
			{ SetChanAuxSendReal, new OscDeviceParameterData("Set Chan Aux Send", @"/prirora/src/*/s", SetChanAuxSendReal.ParameterType, OscDataType.Real, LedColourType.Green)},
			{ SetChanPanSpreadReal, new OscDeviceParameterData("Set Chan Pan Spread", @"/prirora/src/*/rv", SetChanPanSpreadReal.ParameterType, OscDataType.Real, LedColourType.Blue, -1, 1)},

			{ SetMixPanReal, new OscDeviceParameterData("Set Mix Pan", @"/prirora/mix/*/p", SetMixPanReal.ParameterType, OscDataType.Real, LedColourType.Blue)},
			{ SetMixWidthReal, new OscDeviceParameterData("Set Mix Width", @"/prirora/mix/*/w", SetMixWidthReal.ParameterType, OscDataType.Real, LedColourType.Blue)},
			{ SetMixDistanceReal, new OscDeviceParameterData("Set Mix Distance", @"/prirora/mix/*/d", SetMixDistanceReal.ParameterType, OscDataType.Real, LedColourType.Blue)},
			{ SetMixElevationReal, new OscDeviceParameterData("Set Mix Elevation", @"/prirora/mix/*/e", SetMixElevationReal.ParameterType, OscDataType.Real, LedColourType.White)},
			{ SetMixAuxSendReal, new OscDeviceParameterData("Set Mix Aux Send", @"/prirora/mix/*/s", SetMixAuxSendReal.ParameterType, OscDataType.Real, LedColourType.Green)},
			{ SetMixPanSpreadReal, new OscDeviceParameterData("Set Mix Pan Spread", @"/prirora/mix/*/rv", SetMixPanSpreadReal.ParameterType, OscDataType.Real, LedColourType.Blue, -1, 1)},

			{ SetChanRightPanReal, new OscDeviceParameterData("Set Chan Right Pan", @"/prirora/src/*/pr", SetChanRightPanReal.ParameterType, OscDataType.Real, LedColourType.Blue)},
			{ SetChanRightWidthReal, new OscDeviceParameterData("Set Chan Right Width", @"/prirora/src/*/wr", SetChanRightWidthReal.ParameterType, OscDataType.Real, LedColourType.Blue)},
			{ SetChanRightDistanceReal, new OscDeviceParameterData("Set Chan Right Distance", @"/prirora/src/*/dr", SetChanRightDistanceReal.ParameterType, OscDataType.Real, LedColourType.Blue)},
			{ SetChanRightElevationReal, new OscDeviceParameterData("Set Chan Right Elevation", @"/prirora/src/*/er", SetChanRightElevationReal.ParameterType, OscDataType.Real, LedColourType.White)},
			{ SetChanRightAuxSendReal, new OscDeviceParameterData("Set Chan Right Aux Send", @"/prirora/src/*/sr", SetChanRightAuxSendReal.ParameterType, OscDataType.Real, LedColourType.Green)},

			{ SetMixRightPanReal, new OscDeviceParameterData("Set Mix Right Pan", @"/prirora/mix/*/pr", SetMixRightPanReal.ParameterType, OscDataType.Real, LedColourType.Blue)},
			{ SetMixRightWidthReal, new OscDeviceParameterData("Set Mix Right Width", @"/prirora/mix/*/wr", SetMixRightWidthReal.ParameterType, OscDataType.Real, LedColourType.Blue)},
			{ SetMixRightDistanceReal, new OscDeviceParameterData("Set Mix Right Distance", @"/prirora/mix/*/dr", SetMixRightDistanceReal.ParameterType, OscDataType.Real, LedColourType.Blue)},
			{ SetMixRightElevationReal, new OscDeviceParameterData("Set Mix Right Elevation", @"/prirora/mix/*/er", SetMixRightElevationReal.ParameterType, OscDataType.Real, LedColourType.White)},
			{ SetMixRightAuxSendReal, new OscDeviceParameterData("Set Mix Right Aux Send", @"/prirora/mix/*/sr", SetMixRightAuxSendReal.ParameterType, OscDataType.Real, LedColourType.Green)},



			{ SetSelectedGroupRelativePanReal, new OscDeviceParameterData("Set Selected Group Relative Pan", @"/prirora/sgrp/rp", SetSelectedGroupRelativePanReal.ParameterType, OscDataType.Real, LedColourType.None, -1, 1)},
			{ SetSelectedGroupRelativeWidthReal, new OscDeviceParameterData("Set Selected Group Relative Width", @"/prirora/sgrp/rw", SetSelectedGroupRelativeWidthReal.ParameterType, OscDataType.Real, LedColourType.None, -1, 1)},
			{ SetSelectedGroupRelativeDistanceReal, new OscDeviceParameterData("Set Selected Group Relative Distance", @"/prirora/sgrp/rd", SetSelectedGroupRelativeDistanceReal.ParameterType, OscDataType.Real, LedColourType.None, -1, 1)},
			{ SetSelectedGroupRelativeElevationReal, new OscDeviceParameterData("Set Selected Group Relative Elevation", @"/prirora/sgrp/re", SetSelectedGroupRelativeElevationReal.ParameterType, OscDataType.Real, LedColourType.None, -1, 1)},
			{ SetSelectedGroupRelativeSendReal, new OscDeviceParameterData("Set Selected Group Relative Send", @"/prirora/sgrp/rs", SetSelectedGroupRelativeSendReal.ParameterType, OscDataType.Real, LedColourType.None, -1, 1)},
			{ SetSelectedGroupRelativeSpreadReal, new OscDeviceParameterData("Set Selected Group Relative Spread", @"/prirora/sgrp/rv", SetSelectedGroupRelativeSpreadReal.ParameterType, OscDataType.Real, LedColourType.None, -1, 1)},
			{ SetSelectionPanMin, new OscDeviceParameterData("Set Selection Pan Min", @"/prirora/sgrp/pmm", SetSelectionPanMin.ParameterType, OscDataType.Real, LedColourType.None)},
			{ SetSelectionPanMax, new OscDeviceParameterData("Set Selection Pan Max", @"/prirora/sgrp/pmm", SetSelectionPanMax.ParameterType, OscDataType.Real, LedColourType.None)},
			{ SetSelectionWidthMin, new OscDeviceParameterData("Set Selection Width Min", @"/prirora/sgrp/wmm", SetSelectionWidthMin.ParameterType, OscDataType.Real, LedColourType.None)},
			{ SetSelectionWidthMax, new OscDeviceParameterData("Set Selection Width Max", @"/prirora/sgrp/wmm", SetSelectionWidthMax.ParameterType, OscDataType.Real, LedColourType.None)},
			{ SetSelectionElevationMin, new OscDeviceParameterData("Set Selection Elevation Min", @"/prirora/sgrp/emm", SetSelectionElevationMin.ParameterType, OscDataType.Real, LedColourType.None)},
			{ SetSelectionElevationMax, new OscDeviceParameterData("Set Selection Elevation Max", @"/prirora/sgrp/emm", SetSelectionElevationMax.ParameterType, OscDataType.Real, LedColourType.None)},
			{ SetSelectionDistanceMin, new OscDeviceParameterData("Set Selection Distance Min", @"/prirora/sgrp/dmm", SetSelectionDistanceMin.ParameterType, OscDataType.Real, LedColourType.None)},
			{ SetSelectionDistanceMax, new OscDeviceParameterData("Set Selection Distance Max", @"/prirora/sgrp/dmm", SetSelectionDistanceMax.ParameterType, OscDataType.Real, LedColourType.None)},
			{ SetSelectionAuxSendMin, new OscDeviceParameterData("Set Selection Aux Send Min", @"/prirora/sgrp/smm", SetSelectionAuxSendMin.ParameterType, OscDataType.Real, LedColourType.None)},
			{ SetSelectionAuxSendMax, new OscDeviceParameterData("Set Selection Aux Send Max", @"/prirora/sgrp/smm", SetSelectionAuxSendMax.ParameterType, OscDataType.Real, LedColourType.None)},

		};

		/// <summary>
		/// Counted the same way as TotalStringParameters. The real table alone contributes 39;
		/// another entry would add to it only if its data also reported ParameterType.Real.
		/// </summary>
		public static int TotalRealParameters { get; }
		#endregion

		#region ints
		/// <summary>
		/// The only ParameterType.Int id in this section. The other three are declared ToggleSwitch
		/// even though their names end in Int, so they are counted under
		/// TotalToggleSwitchParameters.
		/// </summary>
		public static readonly DeviceParameterId HeartbeatInt = new DeviceParameterId(ParameterType.Int, 0);

		/// <summary>
		/// Toggle ids continue the section's numbering at 1 to 3 after HeartbeatInt's 0, although
		/// their ParameterType differs.
		/// </summary>
		public static readonly DeviceParameterId SetLisaGroupModeInt = new DeviceParameterId(ParameterType.ToggleSwitch, 1);
		public static readonly DeviceParameterId SetChanLisaModeInt = new DeviceParameterId(ParameterType.ToggleSwitch, 2);
		public static readonly DeviceParameterId SetMixLisaModeInt = new DeviceParameterId(ParameterType.ToggleSwitch, 3);

		/// <summary>
		/// HeartbeatInt's range runs from 1 (passed as 1f) to int.MaxValue. The three toggle
		/// entries omit the LED colour and range arguments. All four carry OscDataType.Int, so the
		/// ToggleSwitch ids are still sent and received as OSC integers.
		/// </summary>
		private static readonly Dictionary<DeviceParameterId, OscDeviceParameterData> s_intParameterArgs = new Dictionary<DeviceParameterId, OscDeviceParameterData>
		{
			{ HeartbeatInt, new OscDeviceParameterData("Heartbeat", @"/prirora/Console/Session/Filename", HeartbeatInt.ParameterType, OscDataType.Int, LedColourType.None, 1f, int.MaxValue)},
			{ SetLisaGroupModeInt, new OscDeviceParameterData("Set L-ISA Group Mode", @"/prirora/flag/grp/*", SetLisaGroupModeInt.ParameterType, OscDataType.Int)},
			{ SetChanLisaModeInt, new OscDeviceParameterData("Set Chan L-ISA Mode", @"/prirora/flag/src/*", SetChanLisaModeInt.ParameterType, OscDataType.Int)},
			{ SetMixLisaModeInt, new OscDeviceParameterData("Set Mix L-ISA Mode", @"/prirora/flag/mix/*", SetMixLisaModeInt.ParameterType, OscDataType.Int)},

		};

		/// <summary>
		/// Counts entries reporting ParameterType.Int; the table above adds 1. Bitfield entries add
		/// to it only if their ids report Int.
		/// </summary>
		public static int TotalIntParameters { get; }
		#endregion ints

		#region bitfields

		/// <summary>
		/// Within each group that shares one address, the first constructor argument takes distinct
		/// single-bit values (1, 2, 4, 8, 16), so no two ids on one address overlap. The second
		/// argument counts 0 to 23 across the whole section.
		/// </summary>
		public static readonly BitfieldDeviceParameterId IsChanStereoBitfield = new BitfieldDeviceParameterId(1, 0);
		public static readonly BitfieldDeviceParameterId IsChanStereoLinkActiveBitfield = new BitfieldDeviceParameterId(2, 1);

		public static readonly BitfieldDeviceParameterId IsMixStereoBitfield = new BitfieldDeviceParameterId(1, 2);
		public static readonly BitfieldDeviceParameterId IsMixStereoLinkActiveBitfield = new BitfieldDeviceParameterId(2, 3);

		public static readonly BitfieldDeviceParameterId SetChanPanLockBitfield = new BitfieldDeviceParameterId(1, 4);
		public static readonly BitfieldDeviceParameterId SetChanWidthLockBitfield = new BitfieldDeviceParameterId(2, 5);
		public static readonly BitfieldDeviceParameterId SetChanDistanceLockBitfield = new BitfieldDeviceParameterId(4, 6);
		public static readonly BitfieldDeviceParameterId SetChanElevationLockBitfield = new BitfieldDeviceParameterId(8, 7);
		public static readonly BitfieldDeviceParameterId SetChanAuxSendLockBitfield = new BitfieldDeviceParameterId(16, 8);

		public static readonly BitfieldDeviceParameterId SetMixPanLockBitfield = new BitfieldDeviceParameterId(1, 9);
		public static readonly BitfieldDeviceParameterId SetMixWidthLockBitfield = new BitfieldDeviceParameterId(2, 10);
		public static readonly BitfieldDeviceParameterId SetMixDistanceLockBitfield = new BitfieldDeviceParameterId(4, 11);
		public static readonly BitfieldDeviceParameterId SetMixElevationLockBitfield = new BitfieldDeviceParameterId(8, 12);
		public static readonly BitfieldDeviceParameterId SetMixAuxSendLockBitfield = new BitfieldDeviceParameterId(16, 13);

		/// <summary>
		/// Right-side locks use the separate "/prirora/lockr/" addresses, so their bits 1 to 16 do
		/// not collide with the left-side lock bits at "/prirora/lock/".
		/// </summary>
		public static readonly BitfieldDeviceParameterId SetChanRightPanLockBitfield = new BitfieldDeviceParameterId(1, 14);
		public static readonly BitfieldDeviceParameterId SetChanRightWidthLockBitfield = new BitfieldDeviceParameterId(2, 15);
		public static readonly BitfieldDeviceParameterId SetChanRightDistanceLockBitfield = new BitfieldDeviceParameterId(4, 16);
		public static readonly BitfieldDeviceParameterId SetChanRightElevationLockBitfield = new BitfieldDeviceParameterId(8, 17);
		public static readonly BitfieldDeviceParameterId SetChanRightAuxSendLockBitfield = new BitfieldDeviceParameterId(16, 18);

		public static readonly BitfieldDeviceParameterId SetMixRightPanLockBitfield = new BitfieldDeviceParameterId(1, 19);
		public static readonly BitfieldDeviceParameterId SetMixRightWidthLockBitfield = new BitfieldDeviceParameterId(2, 20);
		public static readonly BitfieldDeviceParameterId SetMixRightDistanceLockBitfield = new BitfieldDeviceParameterId(4, 21);
		public static readonly BitfieldDeviceParameterId SetMixRightElevationLockBitfield = new BitfieldDeviceParameterId(8, 22);
		public static readonly BitfieldDeviceParameterId SetMixRightAuxSendLockBitfield = new BitfieldDeviceParameterId(16, 23);

		/// <summary>
		/// Every entry passes 0 as the minimum and the id's BitFieldMask as the maximum, with
		/// OscDataType.Int. Each bitfield is therefore registered through AddParameterSettings as
		/// an integer range on its shared address. Several keys carry the same address, which is
		/// why AddParameterLinks groups them.
		/// </summary>
		private static readonly Dictionary<DeviceParameterId, OscDeviceParameterData> s_bitFieldParameterArgs = new Dictionary<DeviceParameterId, OscDeviceParameterData>
		{
			{ IsChanStereoBitfield, new OscDeviceParameterData("Is Chan Stereo", @"/prirora/stconfig/src/*", IsChanStereoBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, IsChanStereoBitfield.BitFieldMask)},
			{ IsChanStereoLinkActiveBitfield, new OscDeviceParameterData("Is Chan Stereo Link Active", @"/prirora/stconfig/src/*", IsChanStereoLinkActiveBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, IsChanStereoLinkActiveBitfield.BitFieldMask)},
			{ IsMixStereoBitfield, new OscDeviceParameterData("Is Mix Stereo", @"/prirora/stconfig/mix/*", IsMixStereoBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, IsMixStereoBitfield.BitFieldMask)},
			{ IsMixStereoLinkActiveBitfield, new OscDeviceParameterData("Is Mix Stereo Link Active", @"/prirora/stconfig/mix/*", IsMixStereoLinkActiveBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, IsMixStereoLinkActiveBitfield.BitFieldMask)},

			{ SetChanPanLockBitfield, new OscDeviceParameterData("Set Chan Pan Lock", @"/prirora/lock/src/*", SetChanPanLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetChanPanLockBitfield.BitFieldMask)},
			{ SetChanWidthLockBitfield, new OscDeviceParameterData("Set Chan Width Lock", @"/prirora/lock/src/*", SetChanWidthLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetChanWidthLockBitfield.BitFieldMask)},
			{ SetChanDistanceLockBitfield, new OscDeviceParameterData("Set Chan Distance Lock", @"/prirora/lock/src/*", SetChanDistanceLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetChanDistanceLockBitfield.BitFieldMask)},
			{ SetChanElevationLockBitfield, new OscDeviceParameterData("Set Chan Elevation Lock", @"/prirora/lock/src/*", SetChanElevationLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetChanElevationLockBitfield.BitFieldMask)},
			{ SetChanAuxSendLockBitfield, new OscDeviceParameterData("Set Chan Aux Send Lock", @"/prirora/lock/src/*", SetChanAuxSendLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetChanAuxSendLockBitfield.BitFieldMask)},

			{ SetMixPanLockBitfield, new OscDeviceParameterData("Set Mix Pan Lock", @"/prirora/lock/mix/*", SetMixPanLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetMixPanLockBitfield.BitFieldMask)},
			{ SetMixWidthLockBitfield, new OscDeviceParameterData("Set Mix Width Lock", @"/prirora/lock/mix/*", SetMixWidthLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetMixWidthLockBitfield.BitFieldMask)},
			{ SetMixDistanceLockBitfield, new OscDeviceParameterData("Set Mix Distance Lock", @"/prirora/lock/mix/*", SetMixDistanceLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetMixDistanceLockBitfield.BitFieldMask)},
			{ SetMixElevationLockBitfield, new OscDeviceParameterData("Set Mix Elevation Lock", @"/prirora/lock/mix/*", SetMixElevationLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetMixElevationLockBitfield.BitFieldMask)},
			{ SetMixAuxSendLockBitfield, new OscDeviceParameterData("Set Mix Aux Send Lock", @"/prirora/lock/mix/*", SetMixAuxSendLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetMixAuxSendLockBitfield.BitFieldMask)},

			{ SetChanRightPanLockBitfield, new OscDeviceParameterData("Set Chan Right Pan Lock", @"/prirora/lockr/src/*", SetChanRightPanLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetChanRightPanLockBitfield.BitFieldMask)},
			{ SetChanRightWidthLockBitfield, new OscDeviceParameterData("Set Chan Right Width Lock", @"/prirora/lockr/src/*", SetChanRightWidthLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetChanRightWidthLockBitfield.BitFieldMask)},
			{ SetChanRightDistanceLockBitfield, new OscDeviceParameterData("Set Chan Right Distance Lock", @"/prirora/lockr/src/*", SetChanRightDistanceLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetChanRightDistanceLockBitfield.BitFieldMask)},
			{ SetChanRightElevationLockBitfield, new OscDeviceParameterData("Set Chan Right Elevation Lock", @"/prirora/lockr/src/*", SetChanRightElevationLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetChanRightElevationLockBitfield.BitFieldMask)},
			{ SetChanRightAuxSendLockBitfield, new OscDeviceParameterData("Set Chan Right Aux Send Lock", @"/prirora/lockr/src/*", SetChanRightAuxSendLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetChanRightAuxSendLockBitfield.BitFieldMask)},

			{ SetMixRightPanLockBitfield, new OscDeviceParameterData("Set Mix Right Pan Lock", @"/prirora/lockr/mix/*", SetMixRightPanLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetMixRightPanLockBitfield.BitFieldMask)},
			{ SetMixRightWidthLockBitfield, new OscDeviceParameterData("Set Mix Right Width Lock", @"/prirora/lockr/mix/*", SetMixRightWidthLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetMixRightWidthLockBitfield.BitFieldMask)},
			{ SetMixRightDistanceLockBitfield, new OscDeviceParameterData("Set Mix Right Distance Lock", @"/prirora/lockr/mix/*", SetMixRightDistanceLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetMixRightDistanceLockBitfield.BitFieldMask)},
			{ SetMixRightElevationLockBitfield, new OscDeviceParameterData("Set Mix Right Elevation Lock", @"/prirora/lockr/mix/*", SetMixRightElevationLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetMixRightElevationLockBitfield.BitFieldMask)},
			{ SetMixRightAuxSendLockBitfield, new OscDeviceParameterData("Set Mix Right Aux Send Lock", @"/prirora/lockr/mix/*", SetMixRightAuxSendLockBitfield.ParameterType, OscDataType.Int, LedColourType.None, 0, SetMixRightAuxSendLockBitfield.BitFieldMask)},
		};

		#endregion

		#region no arguments

		/// <summary>
		/// These ids carry no value, and their entries use OscDataType.None.
		/// GetTotalParameterCounts has no case for ParameterType.None, so none of the six affect
		/// any Total* property.
		/// </summary>
		public static readonly DeviceParameterId SessionChangedNoArgument = new DeviceParameterId(ParameterType.None, 0);
		public static readonly DeviceParameterId SetSelectionToChanNoArgument = new DeviceParameterId(ParameterType.None, 1);
		public static readonly DeviceParameterId SetSelectionToMixNoArgument = new DeviceParameterId(ParameterType.None, 2);
		public static readonly DeviceParameterId SetSelectionToSelectionGroupNoArgument = new DeviceParameterId(ParameterType.None, 3);
		public static readonly DeviceParameterId SetSelectionToMultipleNoArgument = new DeviceParameterId(ParameterType.None, 4);
		public static readonly DeviceParameterId SetSelectionToNoneNoArgument = new DeviceParameterId(ParameterType.None, 5);

		/// <summary>
		/// Four of these addresses end in a * segment. "/prirora/sel/multiple" and
		/// "/prirora/sel/none" are fixed.
		/// </summary>
		private static readonly Dictionary<DeviceParameterId, OscDeviceParameterData> s_noArgumentParameterArgs = new Dictionary<DeviceParameterId, OscDeviceParameterData>
		{
			{ SessionChangedNoArgument, new OscDeviceParameterData("Session Changed", @"/prirora/Console/Session/!", SessionChangedNoArgument.ParameterType, OscDataType.None, LedColourType.None, 0, 0) },
			{ SetSelectionToChanNoArgument, new OscDeviceParameterData("Set Selection to Source", @"/prirora/sel/src/*", SetSelectionToChanNoArgument.ParameterType, OscDataType.None, LedColourType.None, 0, 0) },
			{ SetSelectionToMixNoArgument, new OscDeviceParameterData("Set Selection to Mix", @"/prirora/sel/mix/*", SetSelectionToMixNoArgument.ParameterType, OscDataType.None, LedColourType.None, 0, 0) },
			{ SetSelectionToSelectionGroupNoArgument, new OscDeviceParameterData("Set Selection to Selection Group", @"/prirora/sel/grp/*", SetSelectionToSelectionGroupNoArgument.ParameterType, OscDataType.None, LedColourType.None, 0, 0) },
			{ SetSelectionToMultipleNoArgument, new OscDeviceParameterData("Set Selection to Multiple", @"/prirora/sel/multiple", SetSelectionToMultipleNoArgument.ParameterType, OscDataType.None, LedColourType.None, 0, 0) },
			{ SetSelectionToNoneNoArgument, new OscDeviceParameterData("Set Selection to None", @"/prirora/sel/none", SetSelectionToNoneNoArgument.ParameterType, OscDataType.None, LedColourType.None, 0, 0) },
		};

		#endregion


		/// <summary>
		/// C# runs all static field initializers in text order before the static constructor body,
		/// so every table already exists when s_allDictionaries is built here. The Total*
		/// properties are get-only auto-properties, so this constructor is the only place that can
		/// assign them.
		/// </summary>
		static LisaOscProtocol()
		{
			// The list holds references to the five dictionaries themselves, so any later
			// iteration sees their current contents.
			s_allDictionaries = new List<Dictionary<DeviceParameterId, OscDeviceParameterData>>
				{ s_stringParameterArgs, s_realParameterArgs, s_intParameterArgs, s_bitFieldParameterArgs, s_noArgumentParameterArgs };

			// Must come after s_allDictionaries is assigned, because GetTotalParameterCounts
			// iterates it. Called earlier, it would meet a null list and throw during type
			// initialization.
			GetTotalParameterCounts(out int realParams, out int toggleSwitchParams, out int integerParams, out int stringParams);
			TotalStringParameters = stringParams;
			TotalRealParameters = realParams;
			// TotalToggleSwitchParameters is declared below the constructor, but as an
			// auto-property without an initializer it keeps the value set here. The int table
			// gives it at least 3.
			TotalToggleSwitchParameters = toggleSwitchParams;
			TotalIntParameters = integerParams;
		}

		/// <summary>
		/// No initializer, so false for every instance.
		/// </summary>
		public bool IncomingPortIsReadonly { get; }
		public static int TotalToggleSwitchParameters { get; }
		/// <summary>
		/// Fixed at false, since every address here comes from the static tables.
		/// </summary>
		public bool CustomAddressesAllowed { get; } = false;

		/// <summary>
		/// Registers every table entry with the given settings, then links the ids that share an
		/// address on the settings' device.
		/// </summary>
		public void PreconfigureOscAddressSettings(OscDeviceSettings oscDeviceSettings)
		{
			// The tables are visited in the order set in the static constructor: strings, reals,
			// ints, bitfields, no-argument.
			foreach (var addressDictionary in s_allDictionaries)
			{
				foreach (var kvp in addressDictionary)
				{
					var parameter = kvp.Value;
					var deviceParameterId = kvp.Key;

					// DeltaParameterId is tested first because it is also a DeviceParameterId.
					// Only SetChanPanSpreadReal and SetMixPanSpreadReal take this branch.
					if (deviceParameterId is DeltaParameterId deltaId)
					{
						// Only the address is passed for delta ids. The data type and the -1 to 1
						// range in their table entries are not passed.
						oscDeviceSettings.AddDeltaParameterSettings(deltaId, parameter.Address);
					}
					else
					{
						// Every other id, including bitfield and no-argument ones, passes its data
						// type, address, Min and Max. A bitfield therefore registers its
						// BitFieldMask as the maximum.
						oscDeviceSettings.AddParameterSettings(deviceParameterId, parameter.DataType, parameter.Address, parameter.Min, parameter.Max);
					}
				}
			}

			// Runs after both loops, so each id named in a link has already been registered. It
			// uses oscDeviceSettings.Device, the device behind the same settings.
			AddParameterLinks(oscDeviceSettings.Device);
		}

		/// <summary>
		/// Each link gathers ids whose table entries carry the same address. Ids with an address of
		/// their own, such as the channel and mix reals, get no link.
		/// </summary>
		private void AddParameterLinks(TranslatingOscDevice device)
		{
			// HeartbeatString and HeartbeatInt both use "/prirora/Console/Session/Filename", one
			// as a string and one as an int in the range 1 to 2147483647 (int.MaxValue).
			device.AddParameterLink(new ParameterLink(HeartbeatString, HeartbeatInt));

			// Each Min/Max pair shares one address, for example both pan ids use
			// "/prirora/sgrp/pmm".
			device.AddParameterLink(new ParameterLink(SetSelectionPanMin, SetSelectionPanMax));
			// The same Min/Max pairing for width, distance, elevation and aux send, on
			// "/prirora/sgrp/wmm", "/prirora/sgrp/dmm", "/prirora/sgrp/emm" and
			// "/prirora/sgrp/smm".
			device.AddParameterLink(new ParameterLink(SetSelectionWidthMin, SetSelectionWidthMax));
			device.AddParameterLink(new ParameterLink(SetSelectionDistanceMin, SetSelectionDistanceMax));
			device.AddParameterLink(new ParameterLink(SetSelectionElevationMin, SetSelectionElevationMax));
			device.AddParameterLink(new ParameterLink(SetSelectionAuxSendMin, SetSelectionAuxSendMax));

			device.AddParameterLink(new ParameterLink(IsChanStereoBitfield, IsChanStereoLinkActiveBitfield));
			device.AddParameterLink(new ParameterLink(IsMixStereoBitfield, IsMixStereoLinkActiveBitfield));

			device.AddParameterLink(new ParameterLink(SetChanPanLockBitfield, SetChanWidthLockBitfield, SetChanDistanceLockBitfield, SetChanElevationLockBitfield, SetChanAuxSendLockBitfield));
			device.AddParameterLink(new ParameterLink(SetMixPanLockBitfield, SetMixWidthLockBitfield, SetMixDistanceLockBitfield, SetMixElevationLockBitfield, SetMixAuxSendLockBitfield));
			device.AddParameterLink(new ParameterLink(SetChanRightPanLockBitfield, SetChanRightWidthLockBitfield, SetChanRightDistanceLockBitfield, SetChanRightElevationLockBitfield, SetChanRightAuxSendLockBitfield));
			device.AddParameterLink(new ParameterLink(SetMixRightPanLockBitfield, SetMixRightWidthLockBitfield, SetMixRightDistanceLockBitfield, SetMixRightElevationLockBitfield, SetMixRightAuxSendLockBitfield));
		}

		/// <summary>
		/// Counts by the ParameterType stored in each table entry, not by which table holds it, so
		/// the ToggleSwitch entries in the int table go to toggleSwitchParams. For example, the int
		/// table adds 1 to integerParams and 3 to toggleSwitchParams. Entries whose type matches no
		/// case, such as the ParameterType.None entries, are passed over by the switch without
		/// error.
		/// </summary>
		private static void GetTotalParameterCounts(out int realParams, out int toggleSwitchParams, out int integerParams, out int stringParams)
		{
			// C# requires every out parameter to be assigned before the method returns. Zeroing
			// all four up front lets the loop only increment them.
			realParams = toggleSwitchParams = integerParams = stringParams = 0;
			foreach (var addressDictionary in s_allDictionaries)
			{
				foreach (var kvp in addressDictionary)
				{
					// Reads the ParameterType that each entry was given from its own key's
					// ParameterType when the table was built.
					switch (kvp.Value.ParameterType)
					{
						// An entry of a type not listed here, for example a future ParameterType,
						// would change no count. Its table would still be iterated without error.
						case ParameterType.Real:
							realParams++;
							break;

						case ParameterType.ToggleSwitch:
							toggleSwitchParams++;
							break;

						case ParameterType.Int:
							integerParams++;
							break;

						case ParameterType.String:
							stringParams++;
							break;
					}
				}
			}
		}

		/// <summary>
		/// Appends the getter suffix to the address unchanged. For example,
		/// "/prirora/master/level" becomes "/prirora/master/level/get". A null address gives just
		/// "/get", because string concatenation treats null as empty.
		/// </summary>
		public string GetGetterAddress(string regularAddress)
		{
			return GetterAddressModifier(regularAddress);
		}
	}
}
