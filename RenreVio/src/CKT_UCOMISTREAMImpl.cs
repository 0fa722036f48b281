using System;
using System.IO;

namespace RenreVio
{
	/// <summary>
	/// Memory backed implementation of the COM stream interface
	/// </summary>
	public class CKT_UCOMISTREAMImpl : System.Runtime.InteropServices.UCOMIStream
	{
		/// <summary>
		/// Backs the COM IStream with memory. Only Read, Write, Seek and SetSize act on the data,
		/// and the other members do nothing.
		/// </summary>
		System.IO.MemoryStream		m_MemoryStream;

		public CKT_UCOMISTREAMImpl()
		{
			m_MemoryStream = new System.IO.MemoryStream();
			// Starts at 1 byte and grows as writes arrive.
			m_MemoryStream.Capacity = 1;
		}


		protected void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (null != m_MemoryStream)
				{
					m_MemoryStream.Close();
					m_MemoryStream = null;
				}
			}
		}


		public void Commit(int grfCommitFlags)
		{
		}

		public void Clone(out System.Runtime.InteropServices.UCOMIStream ppstm)
		{
			// Clone always hands back null.
			ppstm = null;
		}

		public void LockRegion(Int64 libOffset, Int64 cb, int dwLockType)
		{
		}

		public void MS_Seek(Int64 dlibMove, System.IO.SeekOrigin dwOrigin)
		{
			try
			{
				m_MemoryStream.Seek(dlibMove, dwOrigin); 
			}
			catch (System.Exception ex)
			{
				CKT_ErrorObject.AddError(
					KT_ErrorSeverity.ID_EXCEPTION,
					ex.Message,
					"",
					"Seek",
					"RenreVio");
			}
		}


		public void Seek(Int64 dlibMove, Int32 dwOrigin, IntPtr plibNewPosition )                               
		{
			try
			{
				// The cast relies on the COM seek origins 0, 1 and 2 matching SeekOrigin Begin,
				// Current and End. The new position goes to plibNewPosition when one is given.
				Int64 newPosition = m_MemoryStream.Seek(dlibMove, (System.IO.SeekOrigin)dwOrigin); 
				if (IntPtr.Zero != plibNewPosition)
					System.Runtime.InteropServices.Marshal.WriteInt64(plibNewPosition, newPosition);
			}
			catch (System.Exception ex)
			{
				CKT_ErrorObject.AddError(
					KT_ErrorSeverity.ID_EXCEPTION,
					ex.Message,
					"",
					"Seek",
					"RenreVio");
			}
		}

		public void CopyTo(System.Runtime.InteropServices.UCOMIStream pstm, Int64 cb, IntPtr pcbRead, IntPtr pcbWritten)
		{
		}

		public void Revert()
		{
		}

		/// <summary>
		/// Write Data to OLESTREAM
		/// </summary>
		/// <param name="pv">Data to write</param>
		/// <param name="cb">Bytes of Data to write</param>
		/// <param name="pcbWritten">Bytes written, reference</param>
		public void Write(Byte[] pv, Int32 cb, IntPtr pcbWritten)                               
		{
			try
			{
				// Writes cb bytes from the start of pv, and the count to pcbWritten when one is
				// given.
				m_MemoryStream.Write( pv, 0, cb );
				if (IntPtr.Zero != pcbWritten)
					System.Runtime.InteropServices.Marshal.WriteInt32(pcbWritten, cb);
			}
			catch (System.Exception ex)
			{
				CKT_ErrorObject.AddError(
					KT_ErrorSeverity.ID_EXCEPTION,
					ex.Message,
					"",
					"Read",
					"RenreVio");
			}
		}

		public void MS_Write(Byte[] buffer, Int32 offset, Int32 count)                               
		{
			try
			{
				m_MemoryStream.Write(buffer,offset,count); 
			}
			catch (System.Exception ex)
			{
				CKT_ErrorObject.AddError(
					KT_ErrorSeverity.ID_EXCEPTION,
					ex.Message,
					"",
					"Read",
					"RenreVio");
			}

		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="libOffset"></param>
		/// <param name="cb"></param>
		/// <param name="dwLockType"></param>
		public void UnlockRegion(Int64 libOffset, Int64 cb, int dwLockType)
		{
		}
        public void SetSize(long libNewSize)
        {
            try
            {
                m_MemoryStream.SetLength(libNewSize);
            }
            catch (System.Exception ex)
            {
                CKT_ErrorObject.AddError(
                    KT_ErrorSeverity.ID_EXCEPTION,
                    ex.Message,
                    "",
                    "SetSize",
                    "RenreVio");
            }
        }

		/// <summary>
		/// Read Data from OLESTREAM
		/// </summary>
		/// <param name="pv">Data To Read</param>
		/// <param name="cb">Bytes of Data To read</param>
		/// <param name="pcbRead">Bytes Read, reference</param>
		public void Read(Byte[] pv, Int32 cb, IntPtr pcbRead)                               
		{
			try
			{
				// The byte count read goes to pcbRead when one is given. At the end of the data,
				// the rest of pv is left unchanged.
				Int32 bytesRead = m_MemoryStream.Read(pv,0,cb); 
				if (IntPtr.Zero != pcbRead)
					System.Runtime.InteropServices.Marshal.WriteInt32(pcbRead, bytesRead);
			}
			catch (System.Exception ex)
			{
				CKT_ErrorObject.AddError(
					KT_ErrorSeverity.ID_EXCEPTION,
					ex.Message,
					"",
					"Read",
					"RenreVio");
			}
		}

		public void MS_Read(byte[] buffer, Int32 offset, Int32 count)                               
		{
			try
			{
				m_MemoryStream.Read(buffer,offset,count); 
			}
			catch (System.Exception ex)
			{
				CKT_ErrorObject.AddError(
					KT_ErrorSeverity.ID_EXCEPTION,
					ex.Message,
					"",
					"Read",
					"RenreVio");
			}
		}

		public void Stat(out System.Runtime.InteropServices.STATSTG pstatstg, int grfStatFlag)
		{
			// An empty STATSTG is returned, so every field, including cbSize, reads as zero.
			pstatstg = new System.Runtime.InteropServices.STATSTG();
		}

		public Byte[] COMData
		{
			get { 
				
                // Make sure capacity equals our memory stream length. This is vitally important
                // to ensure no junk exists!! When the memory stream is converted to a byte array,
                // a byte array of the the memory stream's capacity() is returned. So if its greater
                // than whats valid in the memory stream, junk data is added to the array data.
                Int64 memStreamLength = m_MemoryStream.Length;

                // Trims the buffer so GetBuffer returns exactly the written bytes. Example: 100
                // bytes written into a 256-byte buffer return 256 bytes without this step.
                // GetBuffer hands out the stream's own array, not a copy.
                m_MemoryStream.Capacity = (int)memStreamLength;

                return(m_MemoryStream.GetBuffer() ) ; }
			set { 
					// Flush does not empty a MemoryStream, so the length is cut to nothing first and
					// the value becomes the whole content. A null value throws.
					m_MemoryStream.Flush();
					m_MemoryStream.SetLength(0);
					m_MemoryStream.Write(value,0,value.Length);
					// Rewinds so a following Load reads from the first byte.
					m_MemoryStream.Position = 0;				// Move back to strat of the data please
				}
		}

        public Byte[] GetCOMData()
        {
            // Make sure capacity equals our memory stream length. This is vitally important
            // to ensure no junk exists!! When the memory stream is converted to a byte array,
            // a byte array of the the memory stream's capacity() is returned. So if its greater
            // than whats valid in the memory stream, junk data is added to the array data.
            Int64 memStreamLength = m_MemoryStream.Length;

            m_MemoryStream.Capacity = (int)memStreamLength;

            return (m_MemoryStream.GetBuffer());
        }
        /// <summary>
        /// Same behaviour as the COMData setter.
        /// </summary>
        public void SetCOMData(Byte[] COMData)
        {
            m_MemoryStream.Flush();
            m_MemoryStream.SetLength(0);
            m_MemoryStream.Write(COMData, 0, COMData.Length);
            m_MemoryStream.Position = 0;				// Move back to strat of the data please
        }
    }
}
