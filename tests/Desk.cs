using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace D_Meter.Tests
{
    /// <summary>
    /// A test's desk: a fresh working folder, the meter's stand-in (stubs/dmeter.py) on a COM
    /// link there, and a Windows Forms timer that answers the program's message boxes, records
    /// their text and starts scripted steps, all within a time limit.
    /// </summary>
    class Desk : IDisposable
    {
        public const string Sample = "01A1234 02A0567 03AOVER\n01A0012 02A-005\n";

        public readonly string Folder;
        public readonly List<string> Boxes = new List<string>();
        public Func<string, DialogResult> Answer = text => DialogResult.Yes;
        public Form_Main Main;

        private readonly System.Windows.Forms.Timer m_Timer = new System.Windows.Forms.Timer();
        private readonly Control m_Poster = new Control();
        private readonly List<KeyValuePair<Func<bool>, Action>> m_Steps = new List<KeyValuePair<Func<bool>, Action>>();
        private readonly StringBuilder m_MeterLog = new StringBuilder();
        private Process m_Meter;
        private bool m_StepPending;
        private DateTime m_Deadline = DateTime.MaxValue;

        public Desk()
        {
            Folder = Path.Combine(Path.GetTempPath(), "dmeter-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            m_Poster.CreateControl();
            m_Timer.Interval = 50;
            m_Timer.Tick += Tick;
            m_Timer.Start();
        }

        public string Ini
        {
            get { return Path.Combine(Folder, "System.ini"); }
        }

        public void WriteIni(string path, string port)
        {
            File.WriteAllText(Ini, "[DATA_FILE_PATH]\nPATH=" + path + "\n[COM]\nNAME=" + port + "\n");
        }

        /// <summary>Starts the meter's stand-in on the port with the sample and waits for its ready line.</summary>
        public void StartMeter(string port, string options = "")
        {
            File.WriteAllText(Path.Combine(Folder, "meter.dat"), Sample);
            string script = Path.Combine(Path.GetDirectoryName(typeof(Desk).Assembly.Location), "..", "stubs", "dmeter.py");
            m_Meter = StartDevice("-u \"" + script + "\" " + port + " meter.dat " + options);
            m_Meter.OutputDataReceived += (s, e) => { lock (m_MeterLog) m_MeterLog.AppendLine(e.Data); };
            m_Meter.BeginOutputReadLine();
            if (!Wait(() => MeterLog.Contains("ready"), 10))
                throw new InvalidOperationException("the meter's stand-in did not start");
        }

        /// <summary>Starts python3 with the arguments in the working folder, its output redirected.</summary>
        public Process StartDevice(string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("python3", arguments);
            info.WorkingDirectory = Folder;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            return Process.Start(info);
        }

        public string MeterLog
        {
            get { lock (m_MeterLog) return m_MeterLog.ToString(); }
        }

        public string MeterData
        {
            get { return File.ReadAllText(Path.Combine(Folder, "meter.dat")); }
        }

        /// <summary>Shows the main window as the program does; its Load connects to the meter.</summary>
        public void Start()
        {
            Main = new Form_Main();
            Main.Show();
        }

        /// <summary>Writes System.ini with the port, starts the stand-in with the sample on the meter's port, then the program.</summary>
        public void Start(string iniPort, string meterPort, string options = "")
        {
            WriteIni(Folder, iniPort);
            StartMeter(meterPort, options);
            Start();
        }

        /// <summary>Steps: open the Read dialog, fill it in and save.</summary>
        public void Read(string folder, string name, string comment)
        {
            Step(() => true, () => Click(Main, "Bt_Read_Click"));
            Step(() => Main.m_fRead != null && Main.m_fRead.Visible, () =>
            {
                Main.m_fRead.TB_Folder.Text = folder;
                Main.m_fRead.Tb_FileName.Text = name;
                Main.m_fRead.Tb_Comment.Text = comment;
                Click(Main.m_fRead, "Bt_Save_Click");
            });
        }

        /// <summary>Steps: open the Erase dialog and answer Yes.</summary>
        public void Erase()
        {
            Step(() => true, () => Click(Main, "Bt_Delete_Click"));
            Step(() => Main.m_fDel != null && Main.m_fDel.Visible, () => Click(Main.m_fDel, "Bt_Yes_Click"));
        }

        /// <summary>Runs the action once the condition holds and no message box is open.</summary>
        public void Step(Func<bool> when, Action action)
        {
            m_Steps.Add(new KeyValuePair<Func<bool>, Action>(when, action));
        }

        /// <summary>Pumps messages until the condition holds or the seconds run out.</summary>
        public bool Wait(Func<bool> done, int seconds)
        {
            m_Deadline = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < m_Deadline)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        public string LastBox
        {
            get { return Boxes.Count == 0 ? null : Boxes[Boxes.Count - 1]; }
        }

        private void Tick(object sender, EventArgs e)
        {
            bool boxOpen = false;
            foreach (Form form in new List<Form>(EachOpenForm()))
            {
                if (form.GetType().Name != "MessageBoxForm" || form.DialogResult != DialogResult.None)
                    continue;
                boxOpen = true;
                string text = (string)Field(form, "msgbox_text");
                Boxes.Add(text);
                form.DialogResult = Answer(text);
            }
            if (DateTime.Now > m_Deadline)
            {
                // Out of time: every modal window is ended, so the test's own wait returns.
                foreach (Form form in new List<Form>(EachOpenForm()))
                    if (form.Modal)
                        form.DialogResult = DialogResult.Cancel;
                return;
            }
            if (boxOpen || m_StepPending)
                return;
            for (int i = 0; i < m_Steps.Count; i++)
            {
                if (!m_Steps[i].Key())
                    continue;
                Action action = m_Steps[i].Value;
                m_Steps.RemoveAt(i);
                // Started from the queue, not from this tick, so that the timer goes on ticking
                // inside any modal loop the step opens.
                m_StepPending = true;
                m_Poster.BeginInvoke((MethodInvoker)delegate { m_StepPending = false; action(); });
                break;
            }
        }

        private static IEnumerable<Form> EachOpenForm()
        {
            foreach (Form form in Application.OpenForms)
                yield return form;
        }

        public static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        public static void Click(object form, string handler)
        {
            Call(form, handler, null, EventArgs.Empty);
        }

        /// <summary>Ends the program the way Exit does (answered Yes), then the stand-in.</summary>
        public void Dispose()
        {
            Answer = text => DialogResult.Yes;
            m_Deadline = DateTime.Now.AddSeconds(20);
            if (Main != null && !Main.IsDisposed)
                Call(Main, "Proc_Exit");
            m_Timer.Stop();
            m_Poster.Dispose();
            if (m_Meter != null)
            {
                if (!m_Meter.HasExited)
                    m_Meter.Kill();
                m_Meter.WaitForExit(5000);
            }
            Environment.CurrentDirectory = Path.GetTempPath();
            Directory.Delete(Folder, true);
        }
    }
}
