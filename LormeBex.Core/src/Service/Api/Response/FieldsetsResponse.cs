/*
 * Models the device configuration exchanged with Newtonsoft.Json. ConfigurationsResponse holds a
 * communication device (Ethernet, GSM, Modbus serial lines, channel choice) and a guard. The
 * guard's instances and subsystems (a heating loop and a heater) hold Modbus links and data
 * points. Field sets of actions and an instance's number and files are read in, but
 * ShouldSerialize methods keep them out of what is written back. CommunicationChannel translates
 * the cloud channel text to and from an enum.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LormeBex.Core.Service.Api.Response
{
	/// <summary>
	/// Read only: both owners, HeatingLoop and SmartGuard, suppress their Actions property when
	/// writing.
	/// </summary>
	public class Actions
	{
		[JsonProperty(PropertyName = "fieldsets")]
		public List<Fieldset> Fieldsets { get; set; }
	}

	public class CommunicationChannel
	{
		[JsonProperty(PropertyName = "cloud")]
		public string Cloud { get; set; }

		[JsonProperty(PropertyName = "solarManager")]
		public string SolarManager { get; set; }

		[JsonProperty(PropertyName = "modbusTcp")]
		public string ModbusTcp { get; set; }

		/// <summary>
		/// Not serialized itself; Cloud stays the value on the wire, and this property only
		/// translates it.
		/// </summary>
		[JsonIgnore]
		public CommunicationMethod CloudCommunicationMethod
		{
			get
			{
				// The comparison is exact and case-sensitive, so "WiFi", null or any other text
				// reads as GSM.
				if (Cloud == "wifi")
				{
					return CommunicationMethod.WiFi;
				}

				if (Cloud == "ethernet")
				{
					return CommunicationMethod.Ethernet;
				}

				return CommunicationMethod.GSM;
			}
			set
			{
				// Every value other than WiFi and Ethernet writes "gsm". A Cloud of null that is
				// read and then set back therefore becomes "gsm".
				if (value == CommunicationMethod.WiFi)
				{
					Cloud = "wifi";
					return;
				}

				if (value == CommunicationMethod.Ethernet)
				{
					Cloud = "ethernet";
					return;
				}

				Cloud = "gsm";
			}
		}
	}

	/// <summary>
	/// Pairs an action id with a list of string values; FieldSetAction carries a list of these.
	/// </summary>
	public class Dependency
	{
		[JsonProperty(PropertyName = "actionId")]
		public int ActionId { get; set; }

		[JsonProperty(PropertyName = "values")]
		public List<string> Values { get; set; }
	}

	public class Ethernet
	{
		[JsonProperty(PropertyName = "dhcp")]
		public bool Dhcp { get; set; }

		/// <summary>
		/// Null address fields are left out on write. An Ethernet object with only Dhcp set
		/// therefore serializes to just the dhcp flag.
		/// </summary>
		[JsonProperty(PropertyName = "ipAddress", NullValueHandling = NullValueHandling.Ignore)]
		public string IpAddress { get; set; }

		[JsonProperty(PropertyName = "subNetMask", NullValueHandling = NullValueHandling.Ignore)]
		public string SubNetMask { get; set; }

		[JsonProperty(PropertyName = "gateway", NullValueHandling = NullValueHandling.Ignore)]
		public string Gateway { get; set; }

		[JsonProperty(PropertyName = "primaryDNS", NullValueHandling = NullValueHandling.Ignore)]
		public string PrimaryDns { get; set; }

		[JsonProperty(PropertyName = "secondaryDNS", NullValueHandling = NullValueHandling.Ignore)]
		public string SecondaryDns { get; set; }
	}

	public class Fieldset
	{
		[JsonProperty(PropertyName = "name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName = "actions")]
		public List<FieldSetAction> Actions { get; set; }
	}

	public class Wifi
	{
		[JsonProperty(PropertyName = "ssid")]
		public string Ssid { get; set; }

		[JsonProperty(PropertyName = "password")]
		public string Password { get; set; }
	}

	public class Gsm
	{
		[JsonProperty(PropertyName = "accessPointName")]
		public string AccessPointName { get; set; }
	}

	public class HeatingLoop
	{
		[JsonProperty(PropertyName = "subsystemId")]
		public int SubsystemId { get; set; }

		[JsonProperty(PropertyName = "version")]
		public string Version { get; set; }

		[JsonProperty(PropertyName = "instances")]
		public List<Instance> Instances { get; set; }

		[JsonProperty(PropertyName = "actions")]
		public Actions Actions { get; set; }

		/// <summary>
		/// Newtonsoft calls ShouldSerialize plus the property name before writing it. Returning
		/// false keeps Actions out of every written heating loop, while it is still filled on read.
		/// </summary>
		public bool ShouldSerializeActions()
		{
			return false;
		}
	}

	public class Instance
	{
		[JsonProperty(PropertyName = "label")]
		public string Label { get; set; }

		[JsonProperty(PropertyName = "number")]
		public int Number { get; set; }

		/// <summary>
		/// With DefaultValueHandling.Ignore, a serial number of 0 is left out of the output.
		/// </summary>
		[JsonProperty(PropertyName = "serialNumber", DefaultValueHandling = DefaultValueHandling.Ignore)]
		public int SerialNumber { get; set; }

		/// <summary>
		/// Number is filled on read but never written back.
		/// </summary>
		public bool ShouldSerializeNumber()
		{
			return false;
		}

		[JsonProperty(PropertyName = "enabled")]
		public bool Enabled { get; set; }

		[JsonProperty(PropertyName = "modbusSerial", NullValueHandling = NullValueHandling.Ignore)]
		public ModbusSerial ModbusSerial { get; set; }

		[JsonProperty(PropertyName = "modbusTcp", NullValueHandling = NullValueHandling.Ignore)]
		public ModbusTcp ModbusTcp { get; set; }

		/// <summary>
		/// In memory only; never read from or written to JSON.
		/// </summary>
		[JsonIgnore]
		public bool IsNew { get; set; }

		[JsonProperty(PropertyName = "files")]
		public List<string> Files { get; set; }

		/// <summary>
		/// Files is likewise read but never written.
		/// </summary>
		public bool ShouldSerializeFiles()
		{
			return false;
		}

		/// <summary>
		/// A null list is left out on write rather than sent as null.
		/// </summary>
		[JsonProperty(PropertyName = "dataPoints", NullValueHandling = NullValueHandling.Ignore)]
		public List<InstanceDataPoint> DataPoints { get; set; }

		/// <summary>
		/// In memory only; not part of the JSON.
		/// </summary>
		[JsonIgnore]
		public List<int[]> TimeProgramValues { get; set; }
	}

	public class InstanceDataPoint
	{
		[JsonProperty(PropertyName = "label")]
		public string Label { get; set; }

		[JsonProperty(PropertyName = "id")]
		public int Id { get; set; }

		/// <summary>
		/// Typed object, so Newtonsoft yields a primitive for a scalar value and a JToken for a
		/// JSON object or array.
		/// </summary>
		[JsonProperty(PropertyName = "init")]
		public object Init { get; set; }
	}

	public class ModbusSerial
	{
		[JsonProperty(PropertyName = "interface")]
		public int Interface { get; set; }

		[JsonProperty(PropertyName = "busAddress")]
		public int BusAddress { get; set; }

		[JsonProperty(PropertyName = "endian")]
		public string Endian { get; set; }
	}

	public class ModbusTcp
	{
		[JsonProperty(PropertyName = "ipAddress")]
		public string IpAddress { get; set; }

		[JsonProperty(PropertyName = "port")]
		public int Port { get; set; }

		[JsonProperty(PropertyName = "busAddress")]
		public int BusAddress { get; set; }

		[JsonProperty(PropertyName = "endian")]
		public string Endian { get; set; }
	}

	public class ModbusSerialLine
	{
		/// <summary>
		/// The line settings arrive as strings, except Delay, which is an int.
		/// </summary>
		[JsonProperty(PropertyName = "baudRate")]
		public string BaudRate { get; set; }

		[JsonProperty(PropertyName = "parity")]
		public string Parity { get; set; }

		[JsonProperty(PropertyName = "stopBits")]
		public string StopBits { get; set; }

		[JsonProperty(PropertyName = "mode")]
		public string Mode { get; set; }

		[JsonProperty(PropertyName = "delay")]
		public int Delay { get; set; }
	}

	public class ConfigurationOption
	{
		[JsonProperty(PropertyName = "label")]
		public string Label { get; set; }

		[JsonProperty(PropertyName = "value")]
		public int Value { get; set; }
	}

	/// <summary>
	/// Top-level container holding both the communication device and the guard configuration.
	/// </summary>
	public class ConfigurationsResponse
	{
		[JsonProperty(PropertyName = "smartComDevice")]
		public SmartComDevice SmartComDevice { get; set; }

		[JsonProperty(PropertyName = "smartGuard")]
		public SmartGuard SmartGuard { get; set; }
	}

	public class SmartComDevice
	{
		[JsonProperty(PropertyName = "version")]
		public string Version { get; set; }

		[JsonProperty(PropertyName = "hardware")]
		public string Hardware { get; set; }

		[JsonProperty(PropertyName = "ethernet")]
		public Ethernet Ethernet { get; set; }

		/// <summary>
		/// JsonIgnore here excludes it in both directions, so it is set and used only in code,
		/// never from the "wifi" key.
		/// </summary>
		[JsonIgnore]
		public Wifi Wifi { get; set; }

		[JsonProperty(PropertyName = "gsm")]
		public Gsm Gsm { get; set; }

		[JsonProperty(PropertyName = "modbusSerialLines")]
		public List<ModbusSerialLine> ModbusSerialLines { get; set; }

		[JsonProperty(PropertyName = "communicationChannel")]
		public CommunicationChannel CommunicationChannel { get; set; }
	}

	public class SmartGuard
	{
		[JsonProperty(PropertyName = "version")]
		public string Version { get; set; }

		[JsonProperty(PropertyName = "subsystemId")]
		public int SubsystemId { get; set; }

		[JsonProperty(PropertyName = "instances")]
		public List<Instance> Instances { get; set; }

		[JsonProperty(PropertyName = "actions")]
		public Actions Actions { get; set; }

		/// <summary>
		/// Same rule as HeatingLoop: Actions is read in but never written.
		/// </summary>
		public bool ShouldSerializeActions()
		{
			return false;
		}

		[JsonProperty(PropertyName = "subsystem")]
		public Subsystem Subsystem { get; set; }
	}

	public class Subsystem
	{
		[JsonProperty(PropertyName = "heatingLoop")]
		public HeatingLoop HeatingLoop { get; set; }

		[JsonProperty(PropertyName = "heater")]
		public Heater Heater { get; set; }
	}

	/// <summary>
	/// Unlike HeatingLoop, it has no Actions, so every instance and field set of it is written
	/// back.
	/// </summary>
	public class Heater
	{
		[JsonProperty(PropertyName = "subsystemId")]
		public int SubsystemId { get; set; }

		[JsonProperty(PropertyName = "version")]
		public string Version { get; set; }

		[JsonProperty(PropertyName = "instances")]
		public List<Instance> Instances { get; set; }
	}
}
