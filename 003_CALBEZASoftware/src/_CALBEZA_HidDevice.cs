/*
 * Converts between button states, file attributes and raw HID report bytes for several named
 * devices, using the shared State enum. GetDeviceId supplies the vid/pid pair for a device.
 * GetFileAttributes and the attribute overload of GetState translate in both directions, but the
 * round trip does not always return the same state. For example, REW_DOWN becomes System and comes
 * back as RIGHT_DOWN, TOP_DOWN becomes Hidden and comes back as CENTRE_DOWN, and NEW_DOWN becomes
 * Normal and comes back as ALL_UP. The byte-array overload decodes a report into a State, with a
 * separate byte layout for each device.
 */
using System;

namespace _CALBEZA_Software {
	public class _CALBEZA_HidDevice {

		public enum DeviceName {
			UNKNOWN,
			VEC,			//USB VEC IR Receiver/Remote Transceiver
			PHILIPS_LFH,	//Philips LFH9167 Spot Microphone
			OlyRs31,		//Olympus RS30w recorder
			OlyRs27,		//Olympus RS27 recorder
			OlyDr1000,
		}

		public enum State {
			UNDEFINED,
			ALL_UP,
			CENTRE_DOWN,		// PLAY
			TOP_DOWN,			// STOP
			RIGHT_DOWN,			// IR FORWARD
			LEFT_DOWN,			// IR BACK
			REW_DOWN,
			FFWD_DOWN,
			REC_DOWN,
			NEW_DOWN,			// TOP RIGHT, pc2ndk
		}

		/// <summary>
		/// Fills vid and pid through ref for each listed device and returns OK. For UNKNOWN it
		/// returns Undefined and leaves both arguments unchanged.
		/// </summary>
		public static _CALBEZA.Result GetDeviceId(DeviceName deviceName, ref int vid, ref int pid) {
			switch (deviceName) {
				case DeviceName.OlyDr1000:
					vid = 0x7b4;
					pid = 0x216;
					return _CALBEZA.Result.OK;
				case DeviceName.OlyRs27:
					vid = 0x7b4;
					pid = 0x218;
					return _CALBEZA.Result.OK;
				case DeviceName.OlyRs31:
					vid = 0x7b4;
					pid = 0x25F;
					return _CALBEZA.Result.OK;
				case DeviceName.PHILIPS_LFH:
					vid = 0x911;
					pid = 0x1844;
					return _CALBEZA.Result.OK;
				case DeviceName.VEC:
					vid = 0x5F3;
					pid = 0xFF;
					return _CALBEZA.Result.OK;
			}
			return _CALBEZA.Result.Undefined;
		}

		/// <summary>
		/// Method to get the file attributes, given a device state
		/// </summary>
		/// <param name="state"></param>
		/// <returns>attributes</returns>
		public static System.IO.FileAttributes GetFileAttributes(State state) {
			// The Normal default also covers UNDEFINED, so an undefined state maps to the same
			// attributes as ALL_UP.
			System.IO.FileAttributes attributes = System.IO.FileAttributes.Normal;

			switch (state) {
				case State.ALL_UP:
					attributes = System.IO.FileAttributes.Normal;
					break;
				case State.NEW_DOWN:
					attributes = System.IO.FileAttributes.Normal;
					break;
				case State.RIGHT_DOWN:
				case State.REW_DOWN:
					attributes = System.IO.FileAttributes.System;
					break;
				case State.LEFT_DOWN:
				case State.FFWD_DOWN:
					attributes = System.IO.FileAttributes.ReadOnly;
					break;
				case State.CENTRE_DOWN:
				case State.TOP_DOWN:
				case State.REC_DOWN:
					attributes = System.IO.FileAttributes.Hidden;
					break;
			}

			return attributes;
		}

		/// <summary>
		/// method to translate file attributes into device state.
		/// </summary>
		/// <param name="fa"> File Attributes</param>
		/// <returns>state</returns>
		public static State GetState(System.IO.FileAttributes fa) {
			// default to UNDEFINED.
			State state = State.UNDEFINED;

			// Matches the exact attribute value, so combined flags such as ReadOnly|Archive fall
			// through to UNDEFINED. Hidden|ReadOnly is listed only to stay UNDEFINED.
			switch (fa) {
				case System.IO.FileAttributes.ReadOnly:
					state = State.LEFT_DOWN;
					break;
				case System.IO.FileAttributes.Normal:
					state = State.ALL_UP;
					break;
				case System.IO.FileAttributes.System:
					state = State.RIGHT_DOWN;
					break;
				case System.IO.FileAttributes.Hidden:
					state = State.CENTRE_DOWN;
					break;
				case System.IO.FileAttributes.Hidden | System.IO.FileAttributes.ReadOnly:
					break;
			}

			return state;
		}

		/// <summary>
		/// method to translate HID datagram into device state.
		/// </summary>
		/// <param name="device">Type of device</param>
		/// <param name="data">Data buffer</param>
		/// <returns>state</returns>
		public static State GetState(DeviceName device, byte[] data) {
			// Each device case first checks that data is long enough for the highest index it
			// reads, and returns UNDEFINED if it is too short. UNKNOWN reads nothing and returns
			// UNDEFINED.
			State state = State.UNDEFINED;
			switch (device) {
				case DeviceName.OlyRs31:
					if (data.Length < 5)
						return state;
					// RS31 uses bytes 3 and 4. A value of 0x02 in byte 4 takes priority over byte
					// 3: data[3]=0x01 with data[4]=0x02 gives TOP_DOWN, not RIGHT_DOWN.
					if (data[3] == 0x00 && data[4] == 0x00) {
						state = State.ALL_UP;
						break;
					}
					if (data[4] == 0x02) {			//	TOP
						state = State.TOP_DOWN;
						break;
					}
					// Only single values are matched here. A combined byte such as 0x03 leaves the
					// state UNDEFINED.
					if (data[3] != 0x00) {
						switch (data[3]) {
							case 0x01:				//  REW
								state = State.RIGHT_DOWN;
								break;
							case 0x02:				//	REC
								state = State.CENTRE_DOWN;
								break;
							case 0x04:				//  FF
								state = State.LEFT_DOWN;
								break;
						}
						break;
					}
					break;
				case DeviceName.OlyRs27:
					if (data.Length < 4)
						return state;
					// RS27 decodes byte 3 alone with the same value map as RS31, with no top
					// button.
					switch (data[3]) {
						case 0x00:
							state = State.ALL_UP;
							break;
						case 0x01:
							state = State.RIGHT_DOWN;
							break;
						case 0x02:
							state = State.CENTRE_DOWN;
							break;
						case 0x04:
							state = State.LEFT_DOWN;
							break;
					}
					break;
				case DeviceName.OlyDr1000:
					if (data.Length < 3)
						return state;
					// DR1000 uses bytes 1 and 2. Byte 2 is checked only while byte 1 is zero; once
					// byte 1 is non-zero, byte 2 is ignored.
					if (data[1] == 0x00 && data[2] == 0x00) {
						state = State.ALL_UP;
						break;
					}
					if (data[1] == 0x00 && data[2] == 0x04) {	// top right
						state = State.NEW_DOWN;
						break;
					}
					if (data[1] != 0x00) {
						// Both 0x02 and 0x10 map to CENTRE_DOWN, so the caller cannot tell those
						// two buttons apart.
						switch (data[1]) {
							case 0x04:				//  REW
								state = State.RIGHT_DOWN;
								break;
							case 0x02:				//	REC+give up on TRANSCRIBE
								state = State.CENTRE_DOWN;
								break;
							case 0x08:				//  FF
								state = State.LEFT_DOWN;
								break;
							case 0x10:				//  TRANSCRIBE
								state = State.CENTRE_DOWN;
								break;
						}
						break;
					}
					break;
				case DeviceName.VEC:
					if (data.Length < 2)
						return state;
					// VEC and PHILIPS_LFH both read byte 1 but map it differently. For VEC, 0x01
					// is LEFT_DOWN, 0x02 is CENTRE_DOWN and 0x04 is RIGHT_DOWN.
					switch (data[1]) {
						case 0x00:
							state = State.ALL_UP;
							break;
						case 0x01:
							state = State.LEFT_DOWN;
							break;
						case 0x02:
							state = State.CENTRE_DOWN;
							break;
						case 0x04:
							state = State.RIGHT_DOWN;
							break;
					}
					break;
				case DeviceName.PHILIPS_LFH:
					if (data.Length < 2)
						return state;
					// For PHILIPS_LFH, 0x02 is RIGHT_DOWN and 0x04 is CENTRE_DOWN, so the VEC
					// value map cannot be reused here.
					switch (data[1]) {
						case 0x00:
							state = State.ALL_UP;
							break;
						case 0x01:
							state = State.LEFT_DOWN;
							break;
						case 0x02:
							state = State.RIGHT_DOWN;
							break;
						case 0x04:
							state = State.CENTRE_DOWN;
							break;
					}
					break;
			}
			return state;
		}
	}
}
