using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToDo.Tests
{
    /// <summary>Helpers for driving forms from a test: timers that act inside modal loops, and a loopback listener.</summary>
    public static class Ui
    {
        /// <summary>Runs parStep on each tick of a Windows Forms timer until it returns true; the timer lives on the calling thread.</summary>
        public static System.Windows.Forms.Timer Every(Func<bool> parStep)
        {
            var t = new System.Windows.Forms.Timer { Interval = 100 };
            t.Tick += (s, e) => { if (parStep()) t.Stop(); };
            t.Start();
            return t;
        }

        public static Form OpenForm(string parName)
        {
            return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == parName || f.GetType().Name == parName);
        }

        public static T Find<T>(Control parRoot, string parName) where T : Control
        {
            return All(parRoot).OfType<T>().First(c => c.Name == parName);
        }

        /// <summary>Clicks the named button of parForm, if the form is open; says whether it did.</summary>
        public static bool Click(Form parForm, string parButton)
        {
            if (parForm == null) return false;
            Find<Button>(parForm, parButton).PerformClick();
            return true;
        }

        /// <summary>Answers the next message box with the button parButton.</summary>
        public static void Answer(string parButton)
        {
            Every(() =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
                if (box == null) return false;
                box.Controls.Cast<Control>().OfType<Button>().First(b => b.Text.Replace("&", "") == parButton).PerformClick();
                return true;
            });
        }

        /// <summary>Answers the next file dialog with parPath.</summary>
        public static void FileDialog(string parPath)
        {
            Every(() =>
            {
                Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm");
                if (dlg == null) return false;
                var all = All(dlg).ToList();
                all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = parPath;
                all.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
                return true;
            });
        }

        /// <summary>Runs parAct on the form named parName once it is open, then closes that form.</summary>
        public static void WhenOpen(string parName, Action<Form> parAct)
        {
            Every(() =>
            {
                Form f = OpenForm(parName);
                if (f == null || !f.Visible) return false;
                parAct(f);
                if (!f.IsDisposed) f.Close();
                return true;
            });
        }

        public static IEnumerable<Control> All(Control parRoot)
        {
            foreach (Control c in parRoot.Controls)
            {
                yield return c;
                foreach (Control k in All(c)) yield return k;
            }
        }

        /// <summary>Pumps messages until parDone holds or the time runs out.</summary>
        public static bool PumpUntil(Func<bool> parDone, int parMs = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(parMs);
            while (!parDone() && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(20); }
            return parDone();
        }

        private const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic
            | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static;

        /// <summary>Reads a field of parObj (or of type parObj, when it is a Type), public or not.</summary>
        public static T Get<T>(object parObj, string parName)
        {
            Type t = parObj as Type ?? parObj.GetType();
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetField(parName, Any);
                if (f != null) return (T)f.GetValue(parObj is Type ? null : parObj);
            }
            throw new MissingFieldException(parName);
        }

        public static void Set(object parObj, string parName, object parValue)
        {
            for (Type t = parObj.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(parName, Any);
                if (f != null) { f.SetValue(parObj, parValue); return; }
            }
            throw new MissingFieldException(parName);
        }

        /// <summary>Calls a method of parObj (or a static one of type parObj), public or not, chosen by name and argument count.</summary>
        public static object Call(object parObj, string parName, params object[] parArgs)
        {
            Type t = parObj as Type ?? parObj.GetType();
            var m = t.GetMethods(Any).First(x => x.Name == parName && x.GetParameters().Length == parArgs.Length
                && x.GetParameters().Select((p, i) => parArgs[i] == null || p.ParameterType.IsInstanceOfType(parArgs[i])).All(ok => ok));
            try { return m.Invoke(parObj is Type ? null : parObj, parArgs); }
            catch (System.Reflection.TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>Clicks a menu item of parObj held in the field parName.</summary>
        public static void Menu(object parObj, string parName)
        {
            Get<MenuItem>(parObj, parName).PerformClick();
        }

        /// <summary>
        /// Presses parKeys (xdotool's names, e.g. "ctrl+Up") on the X display with parForm's window focused, inside
        /// a message loop of Application.Run: Application.DoEvents does not hand keys to ProcessCmdKey as the program's loop does.
        /// </summary>
        public static void Press(Form parForm, string parKeys)
        {
            var loop = new ApplicationContext();
            // One step a tick; a null step lets the loop handle what came before.
            string[] steps = { "windowfocus --sync " + parForm.Handle, null, "key " + parKeys, null, null };
            int step = 0;
            Every(() =>
            {
                if (step == steps.Length) { loop.ExitThread(); return true; }
                if (steps[step] != null)
                    using (var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdotool", steps[step]) { UseShellExecute = false }))
                        p.WaitForExit();
                step++;
                return false;
            });
            Application.Run(loop);
        }

        public static string TempDir()
        {
            string d = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "todotest-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(d);
            return d;
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }

    /// <summary>A loopback HTTP listener that records every request body it gets.</summary>
    public sealed class Listener : IDisposable
    {
        public readonly string Address;
        public readonly List<string> Bodies = new List<string>();
        private readonly HttpListener pListener = new HttpListener();

        public Listener()
        {
            int port = Ui.FreePort();
            Address = "http://127.0.0.1:" + port + "/errep";
            pListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            pListener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var ctx = pListener.GetContext();
                        using (var sr = new System.IO.StreamReader(ctx.Request.InputStream))
                            lock (Bodies) Bodies.Add(sr.ReadToEnd());
                        ctx.Response.StatusCode = 200;
                        ctx.Response.Close();
                    }
                }
                catch { }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() { pListener.Close(); }
    }
}
