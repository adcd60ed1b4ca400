// Stand-in for FishNet's LAN discovery: real UDP search and answer datagrams on loopback, handled on background threads.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace FishNet.Discovery
{
    public class NetworkDiscovery : MonoBehaviour
    {
        private static readonly byte[] Search = Encoding.ASCII.GetBytes("DISCOVER?");
        private static readonly byte[] Answer = Encoding.ASCII.GetBytes("DISCOVER!");
        private static readonly List<NetworkDiscovery> Open = new List<NetworkDiscovery>();

        static NetworkDiscovery()
        {
            Engine.OnReset += () =>
            {
                NetworkDiscovery[] open;
                lock (Open) open = Open.ToArray();
                foreach (var discovery in open) discovery.StopAll();
            };
        }

        // Port 0 picks a free port when advertising; the bound port is written back here.
        public int port = 47777;
        public float searchInterval = 1f;
        public string address = "127.0.0.1";

        public event Action<IPEndPoint> ServerFoundCallback;

        private UdpClient _advertiser;
        private UdpClient _searcher;


        public void StartAdvertisingServer()
        {
            StopAdvertisingServer();
            var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            udp.Client.ReceiveTimeout = 200;
            port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
            _advertiser = udp;
            Track();
            RunThread(() =>
            {
                while (_advertiser == udp)
                {
                    try
                    {
                        var from = new IPEndPoint(IPAddress.Any, 0);
                        if (Matches(udp.Receive(ref from), Search)) udp.Send(Answer, Answer.Length, from);
                    }
                    catch (Exception)
                    {
                    }
                }
            });
        }

        public void StartSearchingForServers()
        {
            StopSearchingForServers();
            var target = new IPEndPoint(IPAddress.Parse(address), port);
            var intervalMs = Math.Max(1, (int)(searchInterval * 1000f));
            var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            _searcher = udp;
            Track();
            RunThread(() =>
            {
                var nextSend = 0L;
                while (_searcher == udp)
                {
                    IPEndPoint from = null;
                    try
                    {
                        if (Environment.TickCount64 >= nextSend)
                        {
                            nextSend = Environment.TickCount64 + intervalMs;
                            udp.Send(Search, Search.Length, target);
                        }
                        udp.Client.ReceiveTimeout = (int)Math.Max(1, nextSend - Environment.TickCount64);
                        from = new IPEndPoint(IPAddress.Any, 0);
                        if (!Matches(udp.Receive(ref from), Answer)) from = null;
                    }
                    catch (Exception)
                    {
                        from = null;
                    }
                    if (from != null && _searcher == udp) ServerFoundCallback?.Invoke(from);
                }
            });
        }

        public void StopSearchingForServers()
        {
            Close(ref _searcher);
        }

        public void StopAdvertisingServer()
        {
            Close(ref _advertiser);
        }

        private void OnDestroy()
        {
            StopAll();
        }

        private void StopAll()
        {
            StopAdvertisingServer();
            StopSearchingForServers();
        }

        private void Track()
        {
            lock (Open)
            {
                if (!Open.Contains(this)) Open.Add(this);
            }
        }

        private void Close(ref UdpClient socket)
        {
            Interlocked.Exchange(ref socket, null)?.Close();
            if (_advertiser != null || _searcher != null) return;
            lock (Open) Open.Remove(this);
        }

        private static bool Matches(byte[] data, byte[] expected)
        {
            return data != null && data.AsSpan().SequenceEqual(expected);
        }

        private static void RunThread(ThreadStart loop)
        {
            new Thread(loop) { IsBackground = true, Name = "NetworkDiscovery" }.Start();
        }
    }
}
