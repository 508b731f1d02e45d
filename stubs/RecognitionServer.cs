// Plain stand-in for the recognition server that client.cs talks to (a server, not rebuilt here).
// Frames are [int32 type][int32 length][payload], little-endian: type 2 is a text message, which it
// prints; type 1 is a PNG image, answered with [int32 4][int32 a][int32 b][int32 c], the three model
// numbers it was started with. It listens on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class RecognitionServer
{
    private TcpListener listener;
    private int[] models;
    private TextWriter output;
    private List<Thread> handlers = new List<Thread>();

    public RecognitionServer(int port, int[] models, TextWriter output)
    {
        this.models = models;
        this.output = output;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Thread accept = new Thread(Accept);
        accept.IsBackground = true;
        accept.Start();
    }

    private void Accept()
    {
        try
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread handler = new Thread(() => Serve(client));
                handler.IsBackground = true;
                lock (handlers)
                {
                    handlers.Add(handler);
                    handler.Start();
                }
            }
        }
        catch (SocketException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
        catch (InvalidOperationException)
        {
        }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            byte[] header = new byte[8];
            try
            {
                while (ReadFully(stream, header))
                {
                    int type = BitConverter.ToInt32(header, 0);
                    byte[] payload = new byte[BitConverter.ToInt32(header, 4)];
                    if (!ReadFully(stream, payload))
                        break;
                    if (type == 2)
                        output.WriteLine("server: " + Encoding.ASCII.GetString(payload));
                    else if (type == 1)
                    {
                        output.WriteLine("server: image " + payload.Length + " bytes");
                        byte[] answer = new byte[16];
                        BitConverter.GetBytes(4).CopyTo(answer, 0);
                        for (int i = 0; i < 3; i++)
                            BitConverter.GetBytes(i < models.Length ? models[i] : 0).CopyTo(answer, 4 + i * 4);
                        stream.Write(answer, 0, answer.Length);
                    }
                }
            }
            catch (IOException)
            {
            }
        }
    }

    private static bool ReadFully(Stream stream, byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n <= 0)
                return false;
            read += n;
        }
        return true;
    }

    /// <summary>Stops listening and waits for the open connections to close.</summary>
    public void Stop()
    {
        listener.Stop();
        Thread[] running;
        lock (handlers)
            running = handlers.ToArray();
        foreach (Thread t in running)
            t.Join(2000);
    }
}
