/*
 * Checks the error paths and rules more narrowly than JobTests: some tests build Form_Read,
 * Form_File or Form_Main directly and call their private handlers through Desk's reflection
 * helpers, while others run the whole program against dmeter.py with options that change its
 * replies (--no-read-reply, --erase-ng). Desk's timer still answers and records each message box,
 * so every case compares its expected text with Desk.LastBox.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using NUnit.Framework;

namespace D_Meter.Tests
{
    /// <summary>The rules and error paths under reading, writing the file, erasing and loading System.ini.</summary>
    [TestFixture]
    public class RuleTests
    {
        [Test]
        public void ReadDialog_RejectsBadFolderAndFileNames()
        {
            // Form_Read is built with null arguments and never shown; each Save click here is
            // expected to stop at its input checks and show one box.
            using (Desk desk = new Desk())
            using (Form_Read read = new Form_Read(null, null))
            {
                // Each row is folder, file name and the expected message: an empty folder, a
                // folder with a ?, an empty name and the reserved device name COM1.
                string[,] cases =
                {
                    { "", "data", "保存フォルダが空白です。" },
                    { desk.Folder + "/a?b", "data", "保存フォルダの入力に異常があります。" },
                    { desk.Folder, "", "保存ファイル名が空白です。" },
                    { desk.Folder, "COM1", "保存ファイル名の入力に異常があります。" },
                };
                for (int i = 0; i < cases.GetLength(0); i++)
                {
                    read.TB_Folder.Text = cases[i, 0];
                    read.Tb_FileName.Text = cases[i, 1];
                    Desk.Click(read, "Bt_Save_Click");
                    Assert.AreEqual(cases[i, 2], desk.LastBox, cases[i, 0] + " / " + cases[i, 1]);
                }
                // One box per case, so no click went past its check to show a second one.
                Assert.AreEqual(cases.GetLength(0), desk.Boxes.Count);
            }
        }

        [Test]
        public void Read_UnansweredByTheMeter_ReportsTheTimeout()
        {
            using (Desk desk = new Desk())
            {
                // The option makes the meter script leave the read request unanswered.
                desk.Start("COM5", "COM5", "--no-read-reply");
                desk.Read(desk.Folder, "reading", "");
                bool saveEnabled = false;
                // Once the timeout box is recorded, the step notes whether Save is enabled again
                // and cancels the dialog so that Wait can end.
                desk.Step(() => desk.LastBox == "受信タイムアウトエラーが発生しました。", () =>
                {
                    saveEnabled = JobTests.Button(desk.Main.m_fRead, "Bt_Save").Enabled;
                    desk.Main.m_fRead.DialogResult = DialogResult.Cancel;
                });
                Assert.IsTrue(desk.Wait(() => desk.Main.m_fRead != null && desk.Main.m_fRead.IsDisposed, 30));
                Assert.AreEqual("受信タイムアウトエラーが発生しました。", desk.LastBox);
                Assert.IsTrue(saveEnabled, "the dialog is usable again");
                Assert.IsFalse(File.Exists(Path.Combine(desk.Folder, "reading.txt")));
            }
        }

        [Test]
        public void Erase_AnsweredNG_ReportsTheFailure()
        {
            using (Desk desk = new Desk())
            {
                // The option makes the meter script answer the erase with NG; the log must show
                // the first erase command and not the second, and the data file must keep the
                // sample.
                desk.Start("COM5", "COM5", "--erase-ng");
                desk.Erase();
                Assert.IsTrue(desk.Wait(() => desk.Main.m_fDel != null && desk.Main.m_fDel.IsDisposed, 30));
                Assert.AreEqual("実行中にエラーが発生しました。", desk.LastBox);
                StringAssert.Contains("command: 02 20 00 03", desk.MeterLog);
                StringAssert.DoesNotContain("command: 02 20 01 03", desk.MeterLog, "the erase stops at the first NG");
                Assert.AreEqual(Desk.Sample, desk.MeterData);
            }
        }

        [Test]
        public void FileWrite_ConvertsReadingsAndRefusesAFrameWithoutReadings()
        {
            using (Desk desk = new Desk())
            {
                Form_Main main = new Form_Main();
                main.m_fRead = new Form_Read(null, null);
                Form_File file = new Form_File(main);
                file.Show();
                string name = Path.Combine(desk.Folder, "conv.txt");
                file.m_FcFileName = name;

                // A reading before the first channel 01 has no block letter; a channel that is
                // not a number is copied as it stands.
                Encoding.ASCII.GetBytes("\x02,02A0100,XYA12,\x03").CopyTo(file.m_FcWrData, 0);
                // Sub_FileWrite is expected to return 1; the lines from index 2 on are the
                // readings, so ,02A0100, gives " ,02,A,1.00" with a blank block letter and ,XYA12,
                // gives "XY,A,0.12".
                Assert.AreEqual(1, Desk.Call(file, "Sub_FileWrite"));
                string[] lines = File.ReadAllLines(name);
                CollectionAssert.AreEqual(new[] { " ,02,A,1.00", "XY,A,0.12" }, new ArraySegment<string>(lines, 2, lines.Length - 2));

                // A frame with no comma writes no file, and the reply to the dialog is the error.
                File.Delete(name);
                // The buffer is cleared in full so that no bytes of the earlier frame remain after
                // the new end byte.
                Array.Clear(file.m_FcWrData, 0, file.m_FcWrData.Length);
                Encoding.ASCII.GetBytes("\x02\x03").CopyTo(file.m_FcWrData, 0);
                // The write request is posted with Form_Read's handle as lParam, the window the
                // reply goes to; the test expects the file-write error box and no file.
                Class_Functions.MyPostMes(file.Handle, Class_Def.REQ_FILE_WRITE_C, 0, (uint)main.m_fRead.Handle);
                Assert.IsTrue(desk.Wait(() => desk.LastBox != null, 10));
                Assert.AreEqual("ファイル書き込みエラー", desk.LastBox);
                Assert.IsFalse(File.Exists(name));
                file.Close();
                main.m_fRead.Dispose();
                main.Dispose();
            }
        }

        [Test]
        public void LoadIniFile_RejectsAMissingKey()
        {
            using (Desk desk = new Desk())
            {
                // The [COM] section is present but has no NAME key, and the exception message is
                // expected to name it.
                File.WriteAllText(desk.Ini, "[DATA_FILE_PATH]\nPATH=" + desk.Folder + "\n[COM]\n");
                Exception error = Assert.Throws<Exception>(() => Class_IniFile.loadIniFile(desk.Ini));
                StringAssert.Contains("[COM] NAME", error.Message);
            }
        }
    }
}
