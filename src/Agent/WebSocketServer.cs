using log4net;
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Threading;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace Agent
{
    // InkLink bridge: the local WebSocket server the browser extension connects to.
    public class WebSocketServer
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(WebSocketServer));
        private static WebSocketServer instance = null;

        private WebSocketSharp.Server.WebSocketServer server = null;
        private ConcurrentQueue<string> messages = new ConcurrentQueue<string>();
        private int connectedCount = 0;

        public static WebSocketServer GetInstance()
        {
            if (instance == null)
            {
                instance = new WebSocketServer();
            }
            return instance;
        }

        public bool SetServer(string ip, int port)
        {
            try
            {
                server = new WebSocketSharp.Server.WebSocketServer(IPAddress.Parse(ip), port, false);
                server.AddWebSocketService<InkLinkBehavior>("/");
                server.Start();
                return server.IsListening;
            }
            catch (Exception e)
            {
                log.Error("WebSocket server: " + e.Message);
                server = null;
                return false;
            }
        }

        public bool IsConnected()
        {
            return connectedCount > 0;
        }

        public void SendMessage(string message)
        {
            if (server != null)
            {
                server.WebSocketServices["/"].Sessions.Broadcast(message);
            }
        }

        public int GetMessageCount()
        {
            return messages.Count;
        }

        public string GetMessage()
        {
            string message;
            return messages.TryDequeue(out message) ? message : null;
        }

        private class InkLinkBehavior : WebSocketBehavior
        {
            protected override void OnOpen()
            {
                Interlocked.Increment(ref GetInstance().connectedCount);
                MainFrm.GetInstance().SetInkLink();
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                if (e.IsText)
                {
                    GetInstance().messages.Enqueue(e.Data);
                }
            }

            protected override void OnClose(CloseEventArgs e)
            {
                Interlocked.Decrement(ref GetInstance().connectedCount);
                MainFrm.GetInstance().SetInkLink();
            }
        }
    }
}
