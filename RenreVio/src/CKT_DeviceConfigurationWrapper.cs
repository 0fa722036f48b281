/*
 * Wraps an object of either device port configuration interface and forwards each property and
 * Dispose to whichever one the object implements. Every member tests IKT_DevicePortConfiguration
 * first, so an object that implements both is handled as the first. When the object implements
 * neither, or Dispose has cleared it, getters return fixed defaults and setters do nothing.
 */
using System;
using System.Collections;
using RenreVioCommsLib;

namespace RenreVio
{
	public class CKT_DeviceConfigurationWrapper
	{
		/// <summary>
		/// The wrapped configuration; set by the constructor and cleared only by a successful
		/// Dispose.
		/// </summary>
		private object m_Object = null;
		public CKT_DeviceConfigurationWrapper(object DeviceConfigurationWrapper)
		{
			m_Object = DeviceConfigurationWrapper;
		}

		public object InternalObject
		{
			get
			{
				return m_Object;
			}
		}
		/// <summary>
		/// Null when the object matches neither interface.
		/// </summary>
		public System.Collections.ArrayList CommsDeviceTypes
		{
			get
			{
                ArrayList arrList = null;
                if (m_Object is IKT_DevicePortConfiguration)
					arrList = ((IKT_DevicePortConfiguration)m_Object).CommsDeviceTypes;
                else if (m_Object is IKT_DevicePortConfiguration2)
					arrList = ((IKT_DevicePortConfiguration2)m_Object).CommsDeviceTypes;
				return arrList;
			}
			set
			{
                if (m_Object is IKT_DevicePortConfiguration)
					((IKT_DevicePortConfiguration)m_Object).CommsDeviceTypes = value;
                else if (m_Object is IKT_DevicePortConfiguration2)
					((IKT_DevicePortConfiguration2)m_Object).CommsDeviceTypes = value;
			}
		}
		/// <summary>
		/// The getter falls back to an empty string when no interface matches; DeviceType and
		/// AssignedPort do the same.
		/// </summary>
		public string UnitName
		{
			get
			{
				string strName = "";
                if (m_Object is IKT_DevicePortConfiguration)
					strName = ((IKT_DevicePortConfiguration)m_Object).UnitName;
                else if (m_Object is IKT_DevicePortConfiguration2)
					strName = ((IKT_DevicePortConfiguration2)m_Object).UnitName;
				return strName;
			}
			set
			{
                if (m_Object is IKT_DevicePortConfiguration)
					((IKT_DevicePortConfiguration)m_Object).UnitName = value;
                else if (m_Object is IKT_DevicePortConfiguration2)
					((IKT_DevicePortConfiguration2)m_Object).UnitName = value;
			}
		}
		public string DeviceType
		{
			get
			{
				string strName = "";
                if (m_Object is IKT_DevicePortConfiguration)
					strName = ((IKT_DevicePortConfiguration)m_Object).DeviceType;
                else if (m_Object is IKT_DevicePortConfiguration2)
					strName = ((IKT_DevicePortConfiguration2)m_Object).DeviceType;
				return strName;
			}
			set
			{
                if (m_Object is IKT_DevicePortConfiguration)
					((IKT_DevicePortConfiguration)m_Object).DeviceType = value;
				else if (m_Object is IKT_DevicePortConfiguration2)
					((IKT_DevicePortConfiguration2)m_Object).DeviceType = value;
			}
		}
		public string AssignedPort
		{
			get
			{
				string strName = "";
                if (m_Object is IKT_DevicePortConfiguration)
					strName = ((IKT_DevicePortConfiguration)m_Object).AssignedPort;
                else if (m_Object is IKT_DevicePortConfiguration2)
					strName = ((IKT_DevicePortConfiguration2)m_Object).AssignedPort;
				return strName;
			}
			set
			{
                if (m_Object is IKT_DevicePortConfiguration)
					((IKT_DevicePortConfiguration)m_Object).AssignedPort = value;
                else if (m_Object is IKT_DevicePortConfiguration2)
					((IKT_DevicePortConfiguration2)m_Object).AssignedPort = value;
			}
		}
		/// <summary>
		/// Defaults to true when the object matches neither interface.
		/// </summary>
		public bool ValidPortName
		{
			get
			{
				bool bValid = true;
                if (m_Object is IKT_DevicePortConfiguration)
					bValid = ((IKT_DevicePortConfiguration)m_Object).ValidPortName;
                else if (m_Object is IKT_DevicePortConfiguration2)
					bValid = ((IKT_DevicePortConfiguration2)m_Object).ValidPortName;
				return bValid;
			}
		}

		/// <summary>
		/// The setter casts the value to the device type of whichever interface matched, so passing
		/// the other kind of device throws InvalidCastException.
		/// </summary>
		public object CommsDevice
		{
			get
			{
				Object cdObject = null;
                if (m_Object is IKT_DevicePortConfiguration)
					cdObject = ((IKT_DevicePortConfiguration)m_Object).CommsDevice;
                else if (m_Object is IKT_DevicePortConfiguration2)
					cdObject = ((IKT_DevicePortConfiguration2)m_Object).CommsDevice;
				return cdObject;
			}
			set
			{
                if (m_Object is IKT_DevicePortConfiguration)
					((IKT_DevicePortConfiguration)m_Object).CommsDevice = (IKT_CommsDevice)value;
                else if (m_Object is IKT_DevicePortConfiguration2)
					((IKT_DevicePortConfiguration2)m_Object).CommsDevice = (IKT_ManagedCommsDevice)value;
			}
		}

        /// <summary>
        /// Shallow: the new wrapper holds the same configuration object, so changes through either
        /// wrapper are seen by both, and disposing one leaves the other holding a disposed object.
        /// </summary>
        public object Clone()
        {
            CKT_DeviceConfigurationWrapper wrapper = new CKT_DeviceConfigurationWrapper(this.m_Object);
            return wrapper;
        }

		/// <summary>
		/// Disposes the wrapped object and drops it; if that Dispose throws, the error is logged
		/// and m_Object stays set because the assignment is skipped.
		/// </summary>
		public void Dispose()
		{           
			try
			{              
                if (m_Object is IKT_DevicePortConfiguration)
				((IKT_DevicePortConfiguration)m_Object).Dispose();
                else if (m_Object is IKT_DevicePortConfiguration2)
					((IKT_DevicePortConfiguration2)m_Object).Dispose();
				m_Object = null;
			}
			catch(Exception theEx)
			{
				CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_ERROR, theEx.Message,"Error Destroying Device Port Configuration");
			}
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Gives "Y" or "N" using the same tests as ValidPortName, so an object matching neither
		/// interface gives "Y".
		/// </summary>
		public string Valid
		{
			get
			{
				bool bValid = true;
				if(m_Object is IKT_DevicePortConfiguration)
					bValid = ((IKT_DevicePortConfiguration)m_Object).ValidPortName;
				else if(m_Object is IKT_DevicePortConfiguration2)
					bValid = ((IKT_DevicePortConfiguration2)m_Object).ValidPortName;
				if(bValid )
					return "Y";
				else
					return "N";
			}
		}

		/// <summary>
		/// Reports true unless the object implements the second interface and not the first, in
		/// which case its own flag is returned; objects of the first interface are always reported
		/// offline.
		/// </summary>
		public bool UnitOffLine
		{
			get
			{
				bool bOffLine = true;
				if(!(m_Object is IKT_DevicePortConfiguration))
					if(m_Object is IKT_DevicePortConfiguration2)
						bOffLine = ((IKT_DevicePortConfiguration2)m_Object).UnitOffLine;
				return bOffLine;
			}
		}

        /// <summary>
        /// Falls back to a single space, not an empty string, when no interface matches.
        /// </summary>
        public String Address
        {
            get 
            {
                string strAddress = " ";
                if (m_Object is IKT_DevicePortConfiguration)
                    strAddress = ((IKT_DevicePortConfiguration)m_Object).Address;
                else if (m_Object is IKT_DevicePortConfiguration2)
                    strAddress = ((IKT_DevicePortConfiguration2)m_Object).Address;
                return strAddress; 
            }
        }

	}
}
