// Stand-in for the ESPlus communication library and its server: UTF-8 text lines over TCP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ESPlus.Application.Basic;
using ESPlus.Application.CustomizeInfo;

namespace ESPlus
{
    public static class GlobalUtil
    {
        public static int MaxLengthOfUserID;
        public static int MaxLengthOfMessage;

        public static void SetMaxLengthOfUserID(int length)
        {
            GlobalUtil.MaxLengthOfUserID = length;
        }

        public static void SetMaxLengthOfMessage(int length)
        {
            GlobalUtil.MaxLengthOfMessage = length;
        }
    }

    public class LogonServer
    {
        private TcpListener listener;
        private Dictionary<string, StreamWriter> online = new Dictionary<string, StreamWriter>();

        public LogonServer(int port)
        {
            this.listener = new TcpListener(IPAddress.Loopback, port);
            this.listener.Start();
            new Thread(delegate()
            {
                while (true)
                {
                    TcpClient client = this.listener.AcceptTcpClient();
                    new Thread(delegate() { this.Serve(client); }) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)this.listener.LocalEndpoint).Port; }
        }

        public void Push(string fromUserID, string toUserID, int informationType, string text)
        {
            lock (this.online)
            {
                if (this.online.ContainsKey(toUserID))
                {
                    this.online[toUserID].WriteLine("{0} {1} {2}", fromUserID, informationType, text);
                }
            }
        }

        private void Serve(TcpClient client)
        {
            StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.UTF8) { AutoFlush = true };
            string userID = reader.ReadLine();
            LogonResult result;
            lock (this.online)
            {
                result = string.IsNullOrEmpty(userID) ? LogonResult.Failed : (this.online.ContainsKey(userID) ? LogonResult.HadLoggedOn : LogonResult.Succeed);
                if (result == LogonResult.Succeed)
                {
                    this.online[userID] = writer;
                }
                writer.WriteLine(result);
            }
            if (result == LogonResult.Succeed)
            {
                while (reader.ReadLine() != null)
                {
                }
                lock (this.online)
                {
                    this.online.Remove(userID);
                }
            }
            client.Close();
        }

        public static void Main(string[] args)
        {
            LogonServer server = new LogonServer(int.Parse(args[0]));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Split(" ".ToCharArray(), 4);
                server.Push(parts[0], parts[1], int.Parse(parts[2]), parts[3]);
            }
        }
    }
}

namespace ESPlus.Application.Basic
{
    public enum LogonResult
    {
        Succeed, Failed, HadLoggedOn, VersionMismatched
    }

    public class LogonResponse
    {
        public LogonResult LogonResult { get; set; }
    }
}

namespace ESPlus.Application.CustomizeInfo
{
    public interface ICustomizeHandler
    {
        void HandleInformation(string sourceUserID, int informationType, byte[] info);
    }

    public interface IIntegratedCustomizeHandler : ICustomizeHandler
    {
        bool CanHandle(int informationType);
    }

    public class ComplexCustomizeHandler : ICustomizeHandler
    {
        private IIntegratedCustomizeHandler[] handlers;

        public ComplexCustomizeHandler(IIntegratedCustomizeHandler[] handlers)
        {
            this.handlers = handlers;
        }

        public void HandleInformation(string sourceUserID, int informationType, byte[] info)
        {
            foreach (IIntegratedCustomizeHandler handler in this.handlers)
            {
                if (handler.CanHandle(informationType))
                {
                    handler.HandleInformation(sourceUserID, informationType, info);
                    return;
                }
            }
        }
    }
}

namespace ESPlus.Rapid
{
    public interface IFileOutter
    {
    }

    public interface IRapidPassiveEngine
    {
        string CurrentUserID { get; }

        IFileOutter FileOutter { get; }

        LogonResponse Initialize(string userID, string logonPassword, string serverIP, int serverPort, ICustomizeHandler customizeHandler);
    }

    public static class RapidEngineFactory
    {
        public static IRapidPassiveEngine CreatePassiveEngine()
        {
            return new RapidPassiveEngine();
        }
    }

    internal class RapidPassiveEngine : IRapidPassiveEngine, IFileOutter
    {
        public string CurrentUserID { get; private set; }

        public IFileOutter FileOutter
        {
            get { return this; }
        }

        /// <summary>
        /// In this stub the password is ignored and only the user ID is sent, whereas ESPlus passes
        /// it with the logon request for the server to verify.
        /// </summary>
        public LogonResponse Initialize(string userID, string logonPassword, string serverIP, int serverPort, ICustomizeHandler customizeHandler)
        {
            TcpClient client = new TcpClient(serverIP, serverPort);
            StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            new StreamWriter(client.GetStream(), Encoding.UTF8) { AutoFlush = true }.WriteLine(userID);
            LogonResponse response = new LogonResponse { LogonResult = (LogonResult)Enum.Parse(typeof(LogonResult), reader.ReadLine()) };
            if (response.LogonResult != LogonResult.Succeed)
            {
                client.Close();
                return response;
            }
            this.CurrentUserID = userID;
            new Thread(delegate()
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Split(" ".ToCharArray(), 3);
                    customizeHandler.HandleInformation(parts[0], int.Parse(parts[1]), Encoding.UTF8.GetBytes(parts[2]));
                }
            }) { IsBackground = true }.Start();
            return response;
        }
    }
}
