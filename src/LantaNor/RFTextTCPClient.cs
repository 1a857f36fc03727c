/*
 * Runs a text-based TCP connection whose socket I/O happens on a background worker thread, while
 * callers exchange strings through two locked queues. Connect opens the socket and streams on the
 * caller's thread, then starts the worker; Write only enqueues and Read only dequeues, so neither
 * waits on the network. Each pass of the worker loop checks the link, sends at most one queued
 * string, then reads any available data and splits it into messages at the delimiter. When the
 * link drops, the worker leaves its loop and calls Close, which also stops and joins the worker
 * when called from another thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using UnityEngine;

namespace LantaNor
{
    public class RFTextTCPClient : RFTCPClient
    {


        /// <summary>
        /// Both queues are shared between the worker thread and the caller's thread, so every
        /// access locks on the queue itself.
        /// </summary>
        Queue<string> readQueue;
        Queue<string> writeQueue;

        /// <summary>
        /// Marked volatile because Connect and Close assign these on the caller's thread while the
        /// worker reads them.
        /// </summary>
        volatile TcpClient socketConnection;
        volatile NetworkStream networkStream;
        volatile StreamWriter streamWriter;
        volatile StreamReader streamReader;

        Thread updateDataThread;
        /// <summary>
        /// A value of '\0' turns framing off: each raw read is queued as one entry.
        /// </summary>
        char _delimiter = '\n';

        /// <summary>
        /// Holds text received after the last delimiter until the rest arrives; only the worker
        /// thread touches it, so it is not locked.
        /// </summary>
        string chunkread = string.Empty;

        /// <summary>
        /// Cleared by Close or by the worker on a disconnect or I/O error; Connect sets it again
        /// before starting a new worker.
        /// </summary>
        volatile bool threadRun = true;

        public RFTextTCPClient() : base()
        {
            readQueue = new Queue<string>();
            writeQueue = new Queue<string>();
        }

        public char Delimiter
        {
            get
            {
                return _delimiter;
            }
            set
            {
                _delimiter = value;
            }
        }

        public TcpClient client_socket
        {
            get
            {
                return socketConnection;
            }
        }



        private void updateData()
        {

            UnityEngine.Debug.Log("Socket Update Thread started...");

            // The buffer is allocated once per worker and reused for every read.
            char[] buffer = new char[read_buffer_size];

            while (threadRun)
            {

                if (socketConnection != null)
                {
                    // Check Socket Connectivity
                    Socket cur_socket = socketConnection.Client;
                    // Poll with a zero timeout returns true for readable data or a closed
                    // connection; readable with nothing Available means the peer closed. Because
                    // && binds tighter than ||, that case or a false Connected alone ends the
                    // loop.
                    if (cur_socket.Poll(0, SelectMode.SelectRead) && (cur_socket.Available == 0) || !cur_socket.Connected)
                    {
                        threadRun = false;
                        continue;
                    }


                    // 1) Handle Write
                    string cur_write_data = null;

                    // Only the dequeue happens under the lock, so the network write below never
                    // holds up callers of Write.
                    lock (writeQueue)
                    {
                        if (writeQueue.Count > 0)
                        {
                            cur_write_data = writeQueue.Dequeue();
                        }
                    }

                    // At most one queued string is sent per pass, flushed at once so it leaves the
                    // StreamWriter buffer.
                    if (cur_write_data != null && streamWriter != null && streamWriter.BaseStream != null)
                    {
                        // A reset connection ends the loop, so Close below still releases
                        // everything.
                        try
                        {
                            streamWriter.Write(cur_write_data);
                            streamWriter.Flush();
                        }
                        catch (IOException)
                        {
                            threadRun = false;
                            continue;
                        }
                    }

                    // 2) Handle Read
                    if (networkStream != null && networkStream.DataAvailable)
                    {

                        Array.Clear(buffer, 0, read_buffer_size);

                        string cur_data = null;

                        int read;
                        try
                        {
                            // Read may return fewer characters than the buffer holds; only the
                            // first read characters are turned into text below.
                            read = streamReader.Read(buffer, 0, read_buffer_size);
                        }
                        catch (IOException)
                        {
                            threadRun = false;
                            continue;
                        }
                        if (read > 0)
                        {
                            cur_data = new string(buffer, 0, read);
                        }

                        if (cur_data != null)
                        {
                            // With framing off, entries are whatever each read returned, so one
                            // logical message may arrive split over several entries or several
                            // messages in one.
                            if (_delimiter == '\0')
                            {
                                lock (readQueue)
                                {
                                    readQueue.Enqueue(cur_data);
                                }
                            }
                            else
                            {

                                // read delimiter based data

                                chunkread += cur_data;
                                // Nothing is queued until a delimiter appears; text without one
                                // just accumulates in chunkread.
                                int delimindex = chunkread.IndexOf(_delimiter);
                                if (delimindex > -1)
                                {
                                    // We have at least 1 message waiting
                                    string[] messages = chunkread.Split(_delimiter);

                                    int count = messages.Length;

                                    // Split puts the text after the final delimiter in the last
                                    // element. For chunkread "a\nb\nc" the parts are "a", "b",
                                    // "c": "c" is kept for the next read and count drops to 2, so
                                    // "a" and "b" are queued. For "a\n" the last part is empty, so
                                    // chunkread becomes empty and only "a" is queued.
                                    string last_message = messages[count - 1];
                                    if (last_message.IndexOf(_delimiter) == -1)
                                    {
                                        // last message is not finished
                                        chunkread = last_message;
                                        count--;
                                    }
                                    else
                                    {
                                        chunkread = string.Empty;
                                    }

                                    lock (readQueue)
                                    {
                                        // Messages are queued in arrival order with the delimiter
                                        // removed; consecutive delimiters queue an empty string.
                                        for (int i = 0; i < count; i++)
                                        {
                                            readQueue.Enqueue(messages[i]);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }


            }

            UnityEngine.Debug.Log("Socket Update Thread Exited...");
            // Runs on the worker itself, so Close skips the Join and releases the streams and
            // socket directly.
            Close();

        }


        /// <summary>
        /// Can be called from the worker or from a caller; each resource is closed only if present,
        /// so after the worker's own Close has nulled the fields, the rest of a caller's Close does
        /// nothing more.
        /// </summary>
        public void Close()
        {

            if (threadRun)
            {
                threadRun = false;
            }

            // Called from another thread, the worker is let finish first: it closes everything
            // itself on its way out.
            if (updateDataThread != null && updateDataThread != Thread.CurrentThread)
            {
                updateDataThread.Join();
            }

            if (streamReader != null)
            {
                streamReader.Close();
            }

            if (streamWriter != null)
            {
                streamWriter.Close();
            }

            if (networkStream != null)
            {
                networkStream.Close();
            }

            if (socketConnection != null && socketConnection.Connected)
            {
                socketConnection.Close();
            }

            // Nulling the fields makes Connected return false and lets Connect open a fresh
            // connection.
            streamReader = null;
            streamWriter = null;
            networkStream = null;
            socketConnection = null;

        }

        // Note: Client Send API Write here, but actual write happens in worker update thread
        public void Write(string data)
        {
            // Data is sent as given; no delimiter is appended, so the caller adds one if the peer
            // expects framed text.
            lock (writeQueue)
            {
                writeQueue.Enqueue(data);
            }
        }

        // Note: Client Read API Read from read queue, 
        public string Read()
        {
            // Returns null when no message is waiting, so callers can poll it without blocking.
            string read_data = null;
            lock (readQueue)
            {
                if (readQueue.Count > 0)
                {
                    read_data = readQueue.Dequeue();
                }
            }
            return read_data;
        }


        /// <summary>
        /// Runs the same closed-peer test as the worker loop, and returns false before Connect or
        /// after Close.
        /// </summary>
        public bool Connected()
        {
            if (socketConnection == null)
            {
                return false;
            }

            // Check Socket Connectivity
            Socket cur_socket = socketConnection.Client;
            if (cur_socket.Poll(0, SelectMode.SelectRead) && (cur_socket.Available == 0) || !cur_socket.Connected)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on the caller's thread and blocks while the TcpClient constructor resolves the host
        /// and connects; the connecting, connected and failed status updates are raised on this
        /// same thread.
        /// </summary>
        public void Connect(string inhost, int inport, RFTCPClientStatusUpdate inStatusCallback = null)
        {

            // The callback is replaced on every call, so passing none clears an earlier one.
            statusCallback = inStatusCallback;

            host = inhost;
            port = inport;

            UnityEngine.Debug.LogFormat("Connection called...{0} {1}", inhost, inport);
            // Setup socket connection.
            if (socketConnection != null)
            {
                // Stops the old worker and closes the old connection before the fields are reused.
                Close();
                socketConnection = null;
                networkStream = null;
                streamWriter = null;
                streamReader = null;
            }

            if (socketConnection == null)
            {
                try
                {

                    StatusUpdate(RFTCPCLIENTSTATUS.SOCKET_CONNECTING);

                    socketConnection = new TcpClient(host, port);

                    networkStream = socketConnection.GetStream();

                    streamWriter = new StreamWriter(networkStream);
                    streamReader = new StreamReader(networkStream);

                    UnityEngine.Debug.Log("Connected: " + host + " " + port);

                    // threadRun must be set before the thread starts, since a previous Close left
                    // it false and the new loop would otherwise exit at once.
                    threadRun = true;
                    updateDataThread = new Thread(updateData);
                    updateDataThread.Start();

                    // Reported after the worker starts, so the worker may already be running when
                    // the callback fires.
                    StatusUpdate(RFTCPCLIENTSTATUS.SOCKET_CONNECTED);

                }
                catch(Exception ex) 
                {
                    // Any exception from connecting, opening the streams or starting the worker is
                    // reported as SOCKET_CONNECT_FAIL instead of being thrown to the caller.
                    StatusUpdate(RFTCPCLIENTSTATUS.SOCKET_CONNECT_FAIL, "No Connection made.." + ex.Message);
                }
            }
        }


    }
}
