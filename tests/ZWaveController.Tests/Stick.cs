using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZWaveController;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZWaveController.Tests
{
    /// <summary>
    /// Test helper: a network file for the Zensys stand-in, the connection reset around it, and
    /// what the stand-in's nodes were sent, read from its standard output.
    /// </summary>
    internal static class Stick
    {
        private static readonly StringWriter Log = new StringWriter();

        /// <summary>The stand-in's standard output; its writes lock on it, and so do the reads here.</summary>
        private static readonly TextWriter Out = TextWriter.Synchronized(Log);

        static Stick()
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Console.SetOut(Out);
        }

        public static ZWaveControllerConnection Connection
        {
            get { return ZWaveControllerConnection.Instance; }
        }

        /// <summary>Clears the single connection: no controller, no devices, nothing queued or awaited.</summary>
        public static void Reset(bool demoMode = false)
        {
            if (Connection.IsConnected)
                Connection.Disconnect();
            Connection.DemoMode = demoMode;
            Connection.Devices.Clear();
            Connection.CommandQueue.Clear();
            var timer = (System.Timers.Timer)Field("_timer").GetValue(Connection);
            if (timer != null)
                timer.Stop();
            Field("_waitingForResponse").SetValue(Connection, false);
            lock (Out)
                Log.GetStringBuilder().Clear();
        }

        /// <summary>Writes the network file, points ZWAVE_NETWORK at it and connects.</summary>
        public static void Connect(params string[] nodes)
        {
            Reset();
            var file = Path.GetFullPath("test-network.txt");
            File.WriteAllLines(file, new[] { "1 02 01 0000 0000 0000 in" }.Concat(nodes));
            Environment.SetEnvironmentVariable("ZWAVE_NETWORK", file);
            Assert.True(Connection.Connect());
        }

        public static string Sent
        {
            get { lock (Out) return Log.ToString(); }
        }

        /// <summary>Pumps the UI until the stand-in has printed the line, or fails after 5 s.</summary>
        public static void WaitFor(string line)
        {
            Until(() => Sent.Contains(line + Environment.NewLine), line);
        }

        public static void Until(Func<bool> condition, string what)
        {
            var end = DateTime.Now.AddSeconds(5);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for: " + what + "\n" + Sent);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Clicks the button with this text on the next dialog that opens, such as a MessageBox, and
        /// tells whether it has.
        /// </summary>
        public static Func<bool> Answer(string button)
        {
            var answered = false;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    var target = form.Controls.OfType<Button>().FirstOrDefault(b => b.Text == button);
                    if (target == null)
                        continue;
                    timer.Stop();
                    target.PerformClick();
                    answered = true;
                    return;
                }
            };
            timer.Start();
            return () => answered;
        }

        public static FieldInfo Field(string name)
        {
            return typeof(ZWaveControllerConnection).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>Calls a private member of the object, such as a form's event handler.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }
    }
}
