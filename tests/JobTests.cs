/*
 * Drives the whole program through Desk: each test builds a fresh Desk with its own folder,
 * System.ini and dmeter.py on a COM link, shows Form_Main, queues clicks as Desk steps, then pumps
 * messages with Wait until a dialog is disposed or a reply arrives. The checks read the
 * message-box texts Desk's timer recorded, the files written, the script's log and the static
 * fields of Class_Functions. Each Desk ends the program through Proc_Exit and kills the script in
 * Dispose, so every using block closes before the next Desk moves the working directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace D_Meter.Tests
{
    /// <summary>Start, connect, read, erase, exit and the status request, through the program's own
    /// forms, messages and the stand-ins.</summary>
    [TestFixture]
    public class JobTests
    {
        /// <summary>
        /// Takes a private button field by name through reflection; the cast fails if the field is
        /// not a Button, and Desk.Field fails if no field has that name.
        /// </summary>
        internal static Button Button(Form form, string name)
        {
            return (Button)Desk.Field(form, name);
        }

        [Test]
        public void Start_TakesSystemIniOrWritesTheDefaults()
        {
            using (Desk desk = new Desk())
            {
                // No System.ini is written before this start, so the program is expected to write
                // its defaults: PATH is the folder plus "\D-Meter LOG" and NAME is COM4, where the
                // meter answers; the file is read back as Shift_JIS.
                desk.StartMeter("COM4");
                desk.Start();
                CollectionAssert.AreEqual(
                    new[] { "[DATA_FILE_PATH]", "PATH=" + desk.Folder + "\\D-Meter LOG", "[COM]", "NAME=COM4" },
                    File.ReadAllLines(desk.Ini, Encoding.GetEncoding("Shift_JIS")));
                // The label is expected to show the AssemblyVersion set in AssemblyInfo.
                Assert.AreEqual("Ver：1.0.0.0", ((Label)Desk.Field(desk.Main, "label1")).Text);
                Assert.IsEmpty(desk.Boxes);
            }
            using (Desk desk = new Desk())
            {
                // A PATH that differs from the default shows that an existing System.ini is read
                // rather than rewritten with defaults.
                desk.WriteIni(desk.Folder + "/mine", "COM6");
                desk.StartMeter("COM6");
                desk.Start();
                Assert.AreEqual(desk.Folder + "/mine", Class_Functions.m_Folder);
                Assert.AreEqual("COM6", Class_Functions.m_PortName);
                Assert.IsTrue(Button(desk.Main, "Bt_Read").Enabled);
            }
            using (Desk desk = new Desk())
            {
                // An empty PATH, with no meter running, is expected to bring up the System.ini
                // error box and leave Read and Erase disabled.
                desk.WriteIni("", "COM4");
                desk.Start();
                StringAssert.StartsWith("System.iniファイルがないか、記述に誤りがあります。", desk.LastBox);
                Assert.IsFalse(Button(desk.Main, "Bt_Read").Enabled);
                Assert.IsFalse(Button(desk.Main, "Bt_Delete").Enabled);
            }
        }

        [Test]
        public void Connect_FindsTheMeterOrClosesTheProgram()
        {
            using (Desk desk = new Desk())
            {
                // System.ini names COM4 but the meter answers on COM7, so the connect search is
                // expected to settle on COM7, and the script logs the command it received.
                desk.Start("COM4", "COM7");
                Assert.AreEqual("COM7", Class_Functions.m_PortName);
                StringAssert.Contains("command: 02 01 03", desk.MeterLog);
            }
            using (Desk desk = new Desk())
            {
                // The port tried first holds a GPS receiver, which answers with a sentence longer
                // than the 20 bytes that the handshake keeps; the search goes on to the meter.
                using (Process gps = desk.StartDevice("-c \"import os,tty;m,s=os.openpty();tty.setraw(s);" +
                    "os.symlink(os.ttyname(s),'COM4');print('ready',flush=True);" +
                    "[os.write(m,b'$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47') for _ in iter(lambda:os.read(m,99),b'')]\""))
                {
                    // Waits for the ready line, so the COM4 link exists before the program starts
                    // its search.
                    gps.StandardOutput.ReadLine();
                    desk.Start("COM4", "COM7");
                    gps.Kill();
                }
                Assert.AreEqual("COM7", Class_Functions.m_PortName);
                Assert.IsEmpty(desk.Boxes);
            }
            using (Desk desk = new Desk())
            {
                // No meter is started, so no port answers; the program is expected to show the
                // connection error first and then close its main window within 15 seconds.
                desk.WriteIni(desk.Folder, "COM4");
                desk.Start();
                Assert.IsTrue(desk.Wait(() => desk.Main.IsDisposed, 15), "the main window closes by itself");
                StringAssert.StartsWith("接続が確認できませんでした。", desk.Boxes[0]);
            }
        }

        [Test]
        public void Read_WritesTheFileAndStoresTheNewFolder()
        {
            using (Desk desk = new Desk())
            {
                desk.Start("COM5", "COM5");
                // The folder, with a space in its name, does not exist beforehand; reading the
                // file from it afterwards relies on the save creating it.
                string folder = desk.Folder + "/new logs";
                desk.Read(folder, "reading", "テスト comment");
                // The Read dialog being disposed marks the end of the save; the 30 seconds also
                // set Desk's deadline, after which its timer cancels any modal window.
                Assert.IsTrue(desk.Wait(() => desk.Main.m_fRead != null && desk.Main.m_fRead.IsDisposed, 30));

                Assert.AreEqual("保存が終了しました。\n\r\n\rCompleted.", desk.LastBox);
                string[] lines = File.ReadAllLines(folder + "/reading.txt", Encoding.GetEncoding("Shift_JIS"));
                // The first line is the timestamp and the second the comment; then each sample
                // reading becomes block letter, channel, letter and a value with two decimals, so
                // the first sample line's 01A1234 gives "A,01,A,12.34", the second line's 02A-005
                // gives "B,02,A,-0.05", and OVER stays as text.
                StringAssert.IsMatch(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d$", lines[0]);
                CollectionAssert.AreEqual(
                    new[] { "テスト comment", "A,01,A,12.34", "A,02,A,5.67", "A,03,A,OVER", "B,01,A,0.12", "B,02,A,-0.05" },
                    new ArraySegment<string>(lines, 1, lines.Length - 1));
                // After a save the new folder is expected in System.ini as PATH.
                StringAssert.Contains("PATH=" + folder + "\n", File.ReadAllText(desk.Ini));
            }
        }

        [Test]
        public void Erase_EmptiesTheMetersMemory()
        {
            using (Desk desk = new Desk())
            {
                desk.Start("COM5", "COM5");
                desk.Erase();
                Assert.IsTrue(desk.Wait(() => desk.Main.m_fDel != null && desk.Main.m_fDel.IsDisposed, 30));

                Assert.AreEqual("消去が終了しました。\n\r\n\rCompleted.", desk.LastBox);
                // After the erase the script's data file keeps only the two line breaks of the two
                // sample lines.
                Assert.AreEqual("\n\n", desk.MeterData);
            }
        }

        [Test]
        public void Exit_AsksThenWritesThePortAndStopsTheWorker()
        {
            using (Desk desk = new Desk())
            {
                desk.Start("COM4", "COM7");
                // The worker thread is taken before exit, since Main's fields are gone once it is
                // disposed.
                Thread worker = (Thread)Desk.Field(desk.Main.m_fCtrl, "m_WorkSd");

                // Answering No to the exit question must leave everything running: Proc_Exit
                // returns false, the window stays and the worker is still alive.
                desk.Answer = text => DialogResult.No;
                Assert.IsFalse((bool)Desk.Call(desk.Main, "Proc_Exit"));
                Assert.IsFalse(desk.Main.IsDisposed);
                Assert.IsTrue(worker.IsAlive);

                desk.Answer = text => DialogResult.Yes;
                Assert.IsTrue((bool)Desk.Call(desk.Main, "Proc_Exit"));
                StringAssert.StartsWith("終了してもよろしいですか？", desk.LastBox);
                Assert.IsTrue(desk.Main.IsDisposed);
                // With Yes, the worker must end within two seconds and System.ini must hold the
                // port found, COM7, not the COM4 it started with.
                Assert.IsTrue(worker.Join(2000), "Form_Ctrl's worker thread ends");
                StringAssert.Contains("NAME=COM7", File.ReadAllText(desk.Ini));
            }
        }

        /// <summary>A window that keeps the status replies it gets.</summary>
        class StatusProbe : Form
        {
            public int[] Reply;

            protected override void WndProc(ref Message m)
            {
                // Keeps wParam and lParam of the status reply; other messages pass on unchanged.
                if (m.Msg == Class_Def.RES_CTRL_STS_C)
                    Reply = new[] { m.WParam.ToInt32(), m.LParam.ToInt32() };
                base.WndProc(ref m);
            }
        }

        [Test]
        public void StatusRequest_IsAnsweredWithTheIdleStep()
        {
            using (Desk desk = new Desk())
            using (StatusProbe probe = new StatusProbe())
            {
                desk.Start("COM5", "COM5");
                // Posts the status request to Form_Ctrl with the probe's handle as lParam, so the
                // reply comes back to the probe; the reply is expected to carry 99 and Form_Ctrl's
                // own handle.
                Assert.AreEqual(1, Class_Functions.MyPostMes(desk.Main.m_fCtrl.Handle, Class_Def.REQ_CTRL_STS_C, 0, (uint)probe.Handle));
                Assert.IsTrue(desk.Wait(() => probe.Reply != null, 10));
                Assert.AreEqual(new[] { 99, desk.Main.m_fCtrl.Handle.ToInt32() }, probe.Reply);
            }
        }
    }
}
