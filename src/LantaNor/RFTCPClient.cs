/*
 * Holds the host, port, read buffer size and status callback shared by TCP client subclasses, and
 * reports connection status changes through that optional callback.
 */
using UnityEngine;
using System.Net.Sockets;

namespace LantaNor
{
    public enum RFTCPCLIENTSTATUS
    {
        SOCKET_CONNECTING,
        SOCKET_CONNECT_FAIL,
        SOCKET_CONNECTED,
        SOCKET_CLOSED
    };

    public delegate void RFTCPClientStatusUpdate(RFTCPClient client, RFTCPCLIENTSTATUS statusMsg);

    public class RFTCPClient
    {


        protected string host;
        protected int port;

        protected int read_buffer_size = 1024;

        protected RFTCPClientStatusUpdate statusCallback;

        public RFTCPClient()
        {
        }

        /// <summary>
        /// Runs the callback on whichever thread calls it, and does nothing when none is
        /// registered.
        /// </summary>
        protected void StatusUpdate(RFTCPCLIENTSTATUS code, string msg = null)
        {
            if (statusCallback != null)
            {
                statusCallback(this, code);
            }

        }
    }
}
