/*
 * Runs the Ethernet device search on a background thread. For each port in turn it asks every
 * IKT_Detectable entry of the device type list to recognise a device there, which fills the shared
 * port-name table. It posts status text, progress steps and a final finished call back to the form
 * through BeginInvoke. The two events passed in coordinate cancelling: the form sets the stop
 * event, and the loop checks it after every port, then signals the stopped event and returns. A
 * separate flag, set through ContinueProcessing, makes the loop skip detection on the remaining
 * ports while still reaching the stop check.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using RenreVio;

namespace RenveNia.CommsManager
{
    public class CKT_FindEtherNetPortNamesWorker
    {
        // Thread signal
        ManualResetEvent m_EventStop;
        ManualResetEvent m_EventStopped;

        /// <summary>
        /// Cleared by the form's cancel handler. Once it is false, the remaining ports are skipped
        /// but each one still passes the stop check at the end of the loop body.
        /// </summary>
        bool m_bContinueProcessing = true;

        public CKT_FindEtherNetPortNamesWorker(ManualResetEvent eventStop, ManualResetEvent eventStopped)
        {
            m_EventStop = eventStop;
            m_EventStopped = eventStopped;
            Cursor.Current = Cursors.WaitCursor;
        }

        public bool ContinueProcessing
        {
            set { m_bContinueProcessing = value; }
        }

        /// <summary>
        /// HashDevices goes by reference into every Detect call, so each detector works on the
        /// caller's own table. The finished delegate is posted from the outer finally, so it also
        /// runs after the early return on stop and when Ports is empty.
        /// </summary>
        public void FindPortNames(ArrayList DeviceTypeList, ArrayList Ports, ref Hashtable HashDevices, CKT_FindPortNames frmParent)
        {
            // Get the hourglass cursor
            CKT_StaticFunctions.CursorWaiting();
            
            // Make sure the thread finishes.
            try
            {
                if (Ports.Count != 0)
                {
                    int i;
                    foreach (string Port in Ports)
                    {
                        // Get the hourglass cursor
                        CKT_StaticFunctions.CursorWaiting();
                        if (m_bContinueProcessing)
                        {
                            // Get the hourglass cursor
                            CKT_StaticFunctions.CursorWaiting();
                            try
                            {
                                string sStatusBar = " Checking " + Port;
                                //Invoke the status bar update from thread.
                                frmParent.BeginInvoke(frmParent.m_DelegateUpdateStatusBar, new object[] { sStatusBar });

                                bool bContinueChecking = false;
                                for (i = 0; i < DeviceTypeList.Count; i++)
                                {
                                    if (DeviceTypeList[i] is IKT_Detectable)
                                    {
                                        // Get the hourglass cursor
                                        CKT_StaticFunctions.CursorWaiting();
                                        // Detect returning true ends the loop over types for this
                                        // port, so later types are not tried on it.
                                        bContinueChecking = ((IKT_Detectable)DeviceTypeList[i]).Detect(Port, ref HashDevices);
                                        frmParent.BeginInvoke(frmParent.m_DelegateUpdateProgressBar);
                                        // test if the device is found (e.g. the post checksum 
                                        // will fail unless the IP address is correct)
                                        if (bContinueChecking)
                                        {
                                            break;
                                        }
                                        // Get the hourglass cursor
                                        CKT_StaticFunctions.CursorWaiting();
                                    }
                                    else
                                    {
                                        // Types that cannot detect still step the progress bar,
                                        // because the form sizes the bar's maximum from the full
                                        // type count.
                                        frmParent.BeginInvoke(frmParent.m_DelegateUpdateProgressBar);
                                    }
                                }
                            }
#pragma warning disable 168
                            catch (System.Exception ex)
#pragma warning restore 168
                            {
                            }
                            finally
                            {
                                // An exception from one port is swallowed so the search moves on
                                // to the next port. This step runs once per port either way.
                                frmParent.BeginInvoke(frmParent.m_DelegateUpdateProgressBar);
                            }
                        }

                        // Check if the thread should exit
                        if (m_EventStop.WaitOne(0, true))
                        {
                            // The form's cancel handler waits on this event, so it has to be set
                            // before returning.
                            m_EventStopped.Set();   
                            return;
                        }
                    }//**end of for loop
                }//**end of if
            }
#pragma warning disable 168
            catch (System.Exception ex)
#pragma warning restore 168
            {
            }
            finally
            {
                frmParent.BeginInvoke(frmParent.m_DelegateThreadFinished);
            }
        }
    }
}
