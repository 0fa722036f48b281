/*
 * Turns a SocketException into an entry in the shared error log by casting its ErrorCode to
 * SocketErrorCodes. A refused connection gets a fixed warning, the six listed disconnect and
 * timeout codes are dropped silently, and every other code is logged as a warning with the full
 * exception text.
 */
using System.Net.Sockets;

namespace RenreVio
{
    public class CKT_SocketExceptionHandler    {
        public CKT_SocketExceptionHandler()        {
        }

        public static void ExceptionHandler(SocketException se) {
            SocketErrorCodes sec = (SocketErrorCodes)se.ErrorCode;
            switch (sec)
            {
                // Writing default first changes nothing, because C# matches case labels regardless
                // of their order.
                default:
                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, se.ToString(), "CKT_Socket");
                    break;
                case SocketErrorCodes.ConnectionRefused:
                    CKT_ErrorObject.AddError(KT_ErrorSeverity.ID_WARNING, "An Ethernet Socket connection has been refused.", "CKT_Socket");
                    break;
                case SocketErrorCodes.OperationAlreadyInProgress:
                case SocketErrorCodes.ConnectionResetByPeer: 
                case SocketErrorCodes.NotConnected:
                case SocketErrorCodes.ConnectionTimedOut: 
                case SocketErrorCodes.CannotSendAfterShutdown:
                case SocketErrorCodes.UnknownError:
                // Ignore these, we don't care!
                break;
            }
        }
    }
}
