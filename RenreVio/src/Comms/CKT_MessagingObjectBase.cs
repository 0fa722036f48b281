/*
 * Gives messaging objects do-nothing defaults for IKT_ManagedProtocol and IDisposable, plus two
 * public callback fields, so subclasses need only add their own messaging behaviour.
 */
using System;

namespace RenreVio.Comms
{
    public abstract class CKT_MessagingObjectBase : IKT_ManagedProtocol , IDisposable        {

        /// <summary>
        /// These are public fields, not events, so any holder can overwrite or clear them.
        /// </summary>
        public MessageReceivedCallBack m_MessageReceived;
        public MessageErrorCallBack m_MessageError;

        protected CKT_MessagingObjectBase()
        {
        }

        // implements IKT_ManagedProtocol
        public void RequiredCommsPortTypes(ref string[] arrRequiredTypes)
        {
        }

        // implements IKT_ManagedProtocol
        public IKT_ManagedCommsDevice CommsDevice
        {
            set
            {
            }
        }
        // implements IKT_ManagedProtocol
        public IKT_ManagedPortConfiguration CommsPortConfiguration(string DeviceTypeName)
        {
            // Callers get null for every DeviceTypeName and have to handle it.
            return null;
        }

        public void Dispose() { }
    }
}
