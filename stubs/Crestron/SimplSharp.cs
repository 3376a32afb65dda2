// Stand-in for the Crestron runtime (Crestron.SimplSharp): the host's threading, timers, console
// and error log, reduced to the members the project's code calls, each doing the real work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Crestron.SimplSharp
{
    public class CCriticalSection
    {
        private readonly object gate = new object();

        public void Enter() { Monitor.Enter(gate); }

        public void Leave() { Monitor.Exit(gate); }
    }

    /// <summary>A bounded queue, safe to use from several threads.</summary>
    public class CrestronQueue<T> : IEnumerable<T>
    {
        private readonly Queue<T> items = new Queue<T>();
        private readonly int capacity;

        public CrestronQueue(int capacity) { this.capacity = capacity; }

        public bool IsFull { get { lock (items) return items.Count >= capacity; } }

        public bool Enqueue(T item)
        {
            lock (items)
            {
                if (items.Count >= capacity) return false;
                items.Enqueue(item);
                return true;
            }
        }

        public void Clear()
        {
            lock (items) items.Clear();
        }

        /// <summary>Takes the first item without waiting; false when the queue is empty.</summary>
        public bool TryToDequeue(out T item)
        {
            lock (items)
            {
                bool any = items.Count > 0;
                item = any ? items.Dequeue() : default(T);
                return any;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            T[] snapshot;
            lock (items) snapshot = items.ToArray();
            return ((IEnumerable<T>)snapshot).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class CTimer : IDisposable
    {
        private readonly Timer timer;

        public CTimer(Action<object> callback, object state, long dueTime, long period)
        {
            timer = new Timer(s => CrestronInvoke.Guard(callback, s), state, dueTime, period);
        }

        public void Reset(long dueTime, long period) { timer.Change(dueTime, period); }

        public void Stop() { timer.Change(Timeout.Infinite, Timeout.Infinite); }

        public void Dispose() { timer.Dispose(); }
    }

    public static class CrestronInvoke
    {
        /// <summary>Runs the callback on a background thread, so a program can still exit.</summary>
        public static void BeginInvoke(Action<object> callback, object state = null)
        {
            new Thread(() => Guard(callback, state)) { IsBackground = true }.Start();
        }

        // The control system logs an exception thrown on one of its threads and carries on.
        internal static void Guard(Action<object> callback, object state)
        {
            try { callback(state); }
            catch (Exception e) { ErrorLog.Error("Unhandled exception: {0}", e); }
        }
    }

    public static class CrestronEnvironment
    {
        public static void Sleep(int milliseconds) { Thread.Sleep(milliseconds); }
    }

    public static class CrestronConsole
    {
        public static void Print(string format, params object[] args)
        {
            Console.Out.Write(args.Length == 0 ? format : string.Format(format, args));
        }

        public static void PrintLine(string format, params object[] args)
        {
            Console.Out.WriteLine(args.Length == 0 ? format : string.Format(format, args));
        }
    }

    /// <summary>
    /// Messages go to standard error with a level prefix, not to the processor's error log that
    /// Crestron's ErrorLog writes to.
    /// </summary>
    public static class ErrorLog
    {
        public static void Error(string format, params object[] args) { Write("Error", format, args); }

        public static void Warn(string format, params object[] args) { Write("Warning", format, args); }

        public static void Notice(string format, params object[] args) { Write("Notice", format, args); }

        private static void Write(string level, string format, object[] args)
        {
            Console.Error.WriteLine("{0}: {1}", level, args.Length == 0 ? format : string.Format(format, args));
        }
    }

    public class SimplSharpString
    {
        private readonly string value;

        public SimplSharpString(string value) { this.value = value ?? string.Empty; }

        public static implicit operator SimplSharpString(string value) { return new SimplSharpString(value); }

        public override string ToString() { return value; }
    }

    public class CEvent
    {
        private readonly ManualResetEvent handle = new ManualResetEvent(false);

        public void Close() { handle.Close(); }

        public bool Reset() { return handle.Reset(); }

        public bool Set() { return handle.Set(); }

        public bool Wait(int timeOutInMs) { return handle.WaitOne(timeOutInMs); }
    }

    public class CMutex
    {
        private readonly Mutex mutex = new Mutex();

        public void Close() { mutex.Close(); }

        public void ReleaseMutex() { mutex.ReleaseMutex(); }

        public bool WaitForMutex() { return mutex.WaitOne(); }
    }

    /// <summary>The processor's ethernet settings, answered from this machine's network adapter.</summary>
    public static class CrestronEthernetHelper
    {
        public enum ETHERNET_PARAMETER_TO_GET
        {
            GET_MAC_ADDRESS
        }

        /// <summary>
        /// adapterId is ignored in this stub: the first non-loopback adapter with a six-byte
        /// address answers. On a Crestron processor, adapterId selects which of its adapters is
        /// read.
        /// </summary>
        public static string GetEthernetParameter(ETHERNET_PARAMETER_TO_GET parameter, short adapterId)
        {
            foreach (var nic in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
            {
                byte[] mac = nic.GetPhysicalAddress().GetAddressBytes();
                if (mac.Length == 6 && nic.NetworkInterfaceType != System.Net.NetworkInformation.NetworkInterfaceType.Loopback)
                    return BitConverter.ToString(mac).Replace('-', ':').ToLower();
            }
            return "00:00:00:00:00:00";
        }
    }
}
