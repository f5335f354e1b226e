// Stand-in for the SingleInstanceCore package (not served here), with only what CortexTools3 uses.
// Own code: a named mutex tells the first instance from a later one; a later instance sends its
// command-line arguments through a named pipe to the first, which hands them to OnInstanceInvoked.
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SingleInstanceCore
{
    public interface ISingleInstance
    {
        void OnInstanceInvoked(string[] args);
    }

    public static class SingleInstance
    {
        private static Mutex mutex;
        private static CancellationTokenSource listening;

        /// <summary>
        /// True for the first instance, which from then on receives the arguments of later ones.
        /// False for a later instance, whose arguments have then been sent to the first.
        /// </summary>
        public static bool InitializeAsFirstInstance<T>(T instance, string uniqueName) where T : ISingleInstance
        {
            string name = uniqueName + "_" + Environment.UserName;
            mutex = new Mutex(true, name, out bool first);
            if (!first)
            {
                mutex.Dispose();
                mutex = null;
                SendArguments(name, Environment.GetCommandLineArgs().Skip(1).ToArray());
                return false;
            }

            listening = new CancellationTokenSource();
            SynchronizationContext context = SynchronizationContext.Current;
            CancellationToken token = listening.Token;
            Task.Run(() => ListenAsync(name, args =>
            {
                if (context != null)
                    context.Post(_ => instance.OnInstanceInvoked(args), null);
                else
                    instance.OnInstanceInvoked(args);
            }, token));
            return true;
        }

        public static void Cleanup()
        {
            listening?.Cancel();
            listening = null;
            if (mutex != null)
            {
                mutex.ReleaseMutex();
                mutex.Dispose();
                mutex = null;
            }
        }

        private static void SendArguments(string name, string[] args)
        {
            using (var client = new NamedPipeClientStream(".", name, PipeDirection.Out))
            {
                client.Connect(5000);
                using (var writer = new BinaryWriter(client))
                {
                    writer.Write(args.Length);
                    foreach (string arg in args)
                        writer.Write(arg);
                }
            }
        }

        private static async Task ListenAsync(string name, Action<string[]> invoked, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                using (var server = new NamedPipeServerStream(name, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                {
                    try
                    {
                        await server.WaitForConnectionAsync(token);
                    }
                    catch (OperationCanceledException)
                    {
                        return;
                    }
                    string[] args;
                    try
                    {
                        using (var reader = new BinaryReader(server))
                        {
                            args = new string[reader.ReadInt32()];
                            for (int i = 0; i < args.Length; i++)
                                args[i] = reader.ReadString();
                        }
                    }
                    catch (IOException)
                    {
                        continue; // a later instance that broke off while sending
                    }
                    invoked(args);
                }
            }
        }
    }
}
