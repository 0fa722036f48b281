using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace RenreVio
{
	/// <summary>
	/// Central error processing object. Able to log errors to windows logging system and display messages to the user
	/// </summary>
	/// 
	[Serializable]
	public class CKT_ErrorObject
	{
        /// <summary>
        /// Current logging level
        /// </summary>
        private static int g_iLoggingLevel = 0;

        /// <summary>
        /// Event source name for the Windows event log.
        /// </summary>
        private static string   App2log = "Elgar";

        public CKT_ErrorObject(){}
        
        //! Add an error message to the central error handling system and pass it onto message box for displaying
        public static void AddError(ulong ErrorNumber, ushort Severity, 
            string ErrorMessage, string FunctionName, string DLLName)
        {
            // The number and severity arguments are not used; every call is shown and logged as
            // information with the default title.
            AddError( KT_ErrorSeverity.ID_INFORMATION, ErrorMessage, "", FunctionName, DLLName );
        }
		
		//! Add an error message to the central error handling system and pass it onto message box for displaying
		public static void AddError(KT_ErrorSeverity Severity, string ErrorMessage, string BoxTitle)
		{
			// Saved so that a wait cursor set by the caller comes back after the modal box closes.
			Cursor		oldCursor = Cursor.Current;
		
			// BoxTitle must not be null, or this throws.
			if( 0 == BoxTitle.Length )					
			{
				BoxTitle = "An error has occurred";
			}
			
			switch( Severity )
			{
				case KT_ErrorSeverity.ID_EXCEPTION:
					MessageBox.Show( ErrorMessage, BoxTitle, 
						MessageBoxButtons.OK, MessageBoxIcon.Warning ); 
					break;
				case KT_ErrorSeverity.ID_ERROR:
					MessageBox.Show( ErrorMessage, BoxTitle, 
						MessageBoxButtons.OK, MessageBoxIcon.Stop );
					break;
				case KT_ErrorSeverity.ID_INFORMATION:
					MessageBox.Show( ErrorMessage, BoxTitle, 
						MessageBoxButtons.OK, MessageBoxIcon.Information );
					break;
				case KT_ErrorSeverity.ID_WARNING:
					MessageBox.Show( ErrorMessage, BoxTitle, 
						MessageBoxButtons.OK, MessageBoxIcon.Warning );
					break;
				case KT_ErrorSeverity.ID_SUCCESSAUDIT:
					// No popup message box
					break;
				case KT_ErrorSeverity.ID_FAILUREAUDIT:
					// No popup message box
					break;
				default:
					MessageBox.Show( ErrorMessage, BoxTitle, 
						MessageBoxButtons.OK, MessageBoxIcon.Information );
					break;
			}
			// The text is logged unchanged here, without the DLL and function name.
			WriteToEventMyLog( Severity, ErrorMessage );
			// Must restore default cursor
			Cursor.Current = oldCursor;
			// Ensure that the cursor is definitely restored properly 
			// (occasionally the overriden cursor appears)
			Cursor.Hide();
			Cursor.Show();
			// Hiding and showing again forces the restored cursor to be redrawn.
			oldCursor = null;
		}

		//! Displays the error together with its source and logs it
		public static void AddError(KT_ErrorSeverity Severity, string ErrorMessage, string BoxTitle, 
			string FunctionName, string DLLName)
		{
			string		logMessage = "";

			if( 0 == BoxTitle.Length )					
			{
				BoxTitle = "An error has occurred";
			}
	
			StringBuilder bMessage;
			switch( Severity )
			{
				case KT_ErrorSeverity.ID_EXCEPTION:
					bMessage = new StringBuilder(ErrorMessage);
					bMessage.Append(" (");
					bMessage.Append(DLLName);
					bMessage.Append("::");
					bMessage.Append(FunctionName);
					bMessage.Append(")");
					MessageBox.Show( bMessage.ToString(), BoxTitle, 
						MessageBoxButtons.OK, MessageBoxIcon.Warning ); 
					// Exceptions are logged with their " (DLL::Function)" suffix, the same text as
					// shown.
					logMessage = bMessage.ToString();
					break;
				case KT_ErrorSeverity.ID_ERROR:
					MessageBox.Show( ErrorMessage, BoxTitle, 
						MessageBoxButtons.OK, MessageBoxIcon.Stop );
					logMessage = ErrorMessage;
					break;
				case KT_ErrorSeverity.ID_INFORMATION:
					MessageBox.Show( ErrorMessage, BoxTitle, 
						MessageBoxButtons.OK, MessageBoxIcon.Information );
					logMessage = ErrorMessage;
					break;
				case KT_ErrorSeverity.ID_WARNING:
					MessageBox.Show( ErrorMessage, BoxTitle, 
						MessageBoxButtons.OK, MessageBoxIcon.Warning );
					logMessage = ErrorMessage;
					break;
				// Audit entries are logged but never shown.
				case KT_ErrorSeverity.ID_FAILUREAUDIT:
					// No popup message box
					logMessage = ErrorMessage;
					break;
				case KT_ErrorSeverity.ID_SUCCESSAUDIT:
					// No popup message box
					logMessage = ErrorMessage;
					break;
				default:
					MessageBox.Show( ErrorMessage, BoxTitle, 
						MessageBoxButtons.OK, MessageBoxIcon.Information );
					logMessage = ErrorMessage;
					break;
			}
			WriteToEventMyLog( Severity, logMessage );	
		}

		/// <summary>
		/// Set the logging level
		/// </summary>
		public static int Logging
		{
			set{ g_iLoggingLevel = value; }
		}

        /// <summary>
        /// Pass message to system logging facility if logging has been enabled
        /// </summary>
        /// <param name="MessageType">message type, compared against the logging level</param>
        /// <param name="message">message to pass onto logging interface</param>
        private static void WriteToEventMyLog(KT_ErrorSeverity MessageType,string message)
        {
            // If logging isn't enabled..
            if( 0 == g_iLoggingLevel )
            {
                // Level 0 turns logging off altogether, whatever the severity.
                return;
            }
            
            //...else log if level is correct
            if( g_iLoggingLevel >= (int)MessageType )
            {
                WriteToEventLog( MessageType, message );
            }
        }

		/// <summary>
		/// Writes messages into Windows system Event log
		/// The Message can be one of defined entries (KT_ErrorSeverity)
		/// </summary>
		/// <param name="MessageType">type of entry. It can be:  ID_ERROR, ID_INFORMATION, ID_WARNING, ID_EXCEPTION, ID_SUCCESSAUDIT, or ID_FAILUREAUDIT </param>
		/// <param name="message">message to put</param>
        public static void WriteToEventLog(KT_ErrorSeverity MessageType,string message)
		{
			EventLogEntryType	MessType;

            string  filename;
            StreamWriter    sw;
            StringBuilder   sb;

			try
			{
				switch(MessageType)
				{
					case KT_ErrorSeverity.ID_ERROR:
						MessType = System.Diagnostics.EventLogEntryType.Error;
						break;
					case KT_ErrorSeverity.ID_INFORMATION:
						MessType = System.Diagnostics.EventLogEntryType.Information;
						break;
					case KT_ErrorSeverity.ID_WARNING:
						MessType = System.Diagnostics.EventLogEntryType.Warning;
						break;
					case KT_ErrorSeverity.ID_EXCEPTION:
						MessType = System.Diagnostics.EventLogEntryType.Error;
						break;
					case KT_ErrorSeverity.ID_SUCCESSAUDIT:
						MessType = System.Diagnostics.EventLogEntryType.SuccessAudit;
						break;
					case KT_ErrorSeverity.ID_FAILUREAUDIT:
						MessType = System.Diagnostics.EventLogEntryType.FailureAudit;
						break;
					default:
						MessType = System.Diagnostics.EventLogEntryType.Information;
						break;
				}
                // Writing with a source name that is not yet registered may try to create it,
                // which can need extra rights.
                EventLog.WriteEntry( App2log, message, MessType );
			}
			catch(System.PlatformNotSupportedException)
			{
                // Relative path, so the file lands in the process's current directory.
                filename = "ElgarEvents.log";

                if( false == File.Exists(filename))
                {
                    // Any exception from the file fallback is not caught here and reaches the
                    // caller.
                    sw = File.CreateText(filename);
                }
                else
                {
                    sw = File.AppendText(filename);
                }
                sb = new StringBuilder(DateTime.Now.ToString());
                sb.Append(" ");
                sb.Append(message);
                // WriteLine adds its own line end, so each entry is followed by a blank line.
                sb.Append("\n");
                sw.WriteLine( sb.ToString() );
                sw.Close();
                sw = null;
                sb = null;
			}
            catch(Exception)
            {
                // OK, pass out a message
                MessageBox.Show("Failed to write to the system Event log.", 
                    "An Error Has occurred", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
		}
	}
}
