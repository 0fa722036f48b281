/*
 * Provides the comms add-in and the serial comms type it registers. CKT_ExampleCommsAddIn is given
 * the application and the comms manager through its properties. On Connect it hands the comms
 * manager to its one type instance and then registers that instance, and Disconnect removes the
 * same instance. theCommsManager must be set before Connect or Disconnect, since both use it
 * without a check.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using RenreVio;
using RenreVioCommsLib;

namespace ExampleAddIn
{
	/// <summary>
	/// Comms add in: registers the example serial comms type with the comms manager.
	/// </summary>
	[ProgId("ExampleAddIn.CKT_ExampleCommsAddIn")]
	public class CKT_ExampleCommsAddIn : IKT_CommsAddIn
	{
		private IKT_Application m_appTheApp;
		private IKT_CommsManagerSetUp m_CommsManager;
		private CKT_ExampleSerialType m_CommsType = new CKT_ExampleSerialType();

		public IKT_Application theApplication
		{
			get { return m_appTheApp; }
			set { m_appTheApp = value; }
		}

		public IKT_CommsManagerSetUp theCommsManager
		{
			get { return m_CommsManager; }
			set { m_CommsManager = value; }
		}

		public void Connect()
		{
			// The "as" cast yields null when the manager does not implement
			// IKT_CommsManagerSerialValidation, so the type then gets null rather than an
			// exception.
			m_CommsType.CommsManager = m_CommsManager as IKT_CommsManagerSerialValidation;
			m_CommsManager.AddCommsDeviceType(m_CommsType);
		}

		public void Disconnect()
		{
			m_CommsManager.RemoveCommsDeviceType(m_CommsType);
		}

		public FileVersionInfo fviFileInfo
		{
			get { return FileVersionInfo.GetVersionInfo(GetType().Assembly.Location); }
		}
	}

	/// <summary>
	/// A serial port type whose ports get the stand-in serial comms device, initialised with the
	/// chosen COM port.
	/// </summary>
	[ProgId("ExampleAddIn.CKT_ExampleSerialType")]
	public class CKT_ExampleSerialType : CKT_SerialCommsDeviceTypeBase
	{
		public const string TYPE_NAME = "Example Serial";

		public CKT_ExampleSerialType()
		{
			Initialise(TYPE_NAME, "RenreVioCommsLib.CKT_SerialCommsDevice", 4);
			MyProgID = "ExampleAddIn.CKT_ExampleSerialType";
			// ComPortChanged casts PortConfiguration back to CKT_SerialPortConfiguration, so it
			// has to stay of that type.
			PortConfiguration = new CKT_SerialPortConfiguration();
		}

		protected override IKT_CommsDeviceType CreateClone()
		{
			CKT_ExampleSerialType clone = new CKT_ExampleSerialType();
			// Only the comms manager is copied here; the clone gets a fresh port configuration
			// from its constructor.
			clone.CommsManager = CommsManager;
			return clone;
		}

		protected override bool DerivedReadXML()
		{
			return true;
		}

		/// <summary>
		/// Copies the chosen COM port into the configuration's PortName.
		/// </summary>
		public override void ComPortChanged()
		{
			((CKT_SerialPortConfiguration)PortConfiguration).PortName = ComPortID;
		}
	}
}
