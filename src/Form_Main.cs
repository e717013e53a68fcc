/*
 * Runs the main window. On load it fills Class_Functions.m_Folder and m_PortName from System.ini,
 * writing a default file when none exists, then creates and shows the Form_Ctrl and Form_File
 * forms. The Read and Erase buttons open modal Form_Read and Form_Delete dialogs that reuse those
 * forms. Every exit path goes through Proc_Exit: the Exit button, the title-bar close button, or
 * an error message from another form. Proc_Exit saves a changed port name, may ask for
 * confirmation, and tells both child forms to exit before closing.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace D_Meter
{
    public partial class Form_Main : Form
    {
        /// <summary>
        /// m_fCtrl and m_fFile are created once in Form_Main_Load and stay null if loading fails
        /// first. m_fRead and m_fDel refer to the latest dialog, which is disposed once it closes.
        /// </summary>
        public Form_Ctrl m_fCtrl;
        public Form_File m_fFile;
        public Form_Read m_fRead;
        public Form_Delete m_fDel;

        //Win32 APIで、PostMessage関数の再定義
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
        /// <summary>
        /// SendMessage is synchronous, so Proc_Exit waits until each child form has handled the
        /// exit message.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
        //Win32 APIでウインドウハンドルを返す関数
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        protected override void WndProc(ref Message m)
        {
            //×を選択
            if ((m.Msg == Class_Def.WM_SYSCOMMAND) && (m.WParam.ToInt32() == Class_Def.SC_CLOSE))
            {
                // If the user declines, returning here drops the close command. Otherwise
                // Proc_Exit has already called Close, and the message still falls through to
                // base.WndProc because 0x0112 lies outside the private range.
                if (!Proc_Exit()) return;
            }

            // Messages in this range never reach base.WndProc. Any number other than
            // REQ_CLASS_ERROR_C is shown as four lowercase hex digits, so 0x0472 appears as 0472.
            if (m.Msg >= Class_Def.MES_RANG_MIN_C && m.Msg <= Class_Def.MES_RANG_MAX_C)
            {
                switch (m.Msg)
                {
                    case Class_Def.REQ_CLASS_ERROR_C://フォームからのエラー通知
                        ClassErrorDetect();
                        break;
                    default:
                        Class_Functions.MyErrMesBox("Form_Main:WndProc: Illegal MsgNo Receve: 0x", m.Msg.ToString("x4"));
                        break;
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /*
         *========================================================
         *       ClassErrorDetect（エラー検知）
         *========================================================
         */
        public void ClassErrorDetect()
        {
            //通信不良などによるエラー検知時処理
            Bt_Read.Enabled = false;
            Bt_Delete.Enabled = false;

            // Bt_Read is disabled before this call, so Proc_Exit skips the confirmation box and an
            // error closes the program without asking.
            Proc_Exit();
        }
        /*===========================ClassErrorDetect END===========================*/

        public Form_Main()
        {
            InitializeComponent();

            m_fCtrl = null;
            m_fFile = null;
        }

        private void Form_Main_Load(object sender, EventArgs e)
        {
            String FilePath;
            String sFolderPath = null;
            StreamWriter hFile = null;

            try
            {
                Class_Functions.m_Folder = "";
                Class_Functions.m_PortName = "";
                
                //実行パスを取得
                sFolderPath = System.Environment.CurrentDirectory;
                // When the current directory is empty, System.ini is looked for at a fixed path
                // instead.
                if (string.IsNullOrEmpty(sFolderPath))
                {
                    FilePath = @"c:\D-Meter\" + Class_Def.SYSTEM_FILE_NAME_C;
                }
                else
                {
                    FilePath = sFolderPath + "\\" + Class_Def.SYSTEM_FILE_NAME_C;
                }

                if (File.Exists(FilePath))
                {
                    // loadIniFile returns 1 or throws. A throw jumps to the outer catch, so the
                    // child forms are never created and both buttons are disabled.
                    if (Class_IniFile.loadIniFile(FilePath) == 1)
                    {
                        Class_Functions.m_Folder = Class_IniFile.PathName;
                        Class_Functions.m_PortName = Class_IniFile.ComName;
                    }
                    else
                    {
                        Class_Functions.m_Folder = sFolderPath + "\\D-Meter LOG";
                        Class_Functions.m_PortName = "COM4";
                    }
                }
                else
                {
                    // With no System.ini, the defaults are a "D-Meter LOG" folder under the
                    // current directory and port COM4. They are written to a new Shift_JIS file.
                    // ComName stays null in this case, so Proc_Exit later finds "COM4" different
                    // and writes it again.
                    Class_Functions.m_Folder = sFolderPath + "\\D-Meter LOG";
                    Class_Functions.m_PortName = "COM4";

                    try
                    {
                        hFile = new StreamWriter(FilePath, false, Encoding.GetEncoding("Shift_JIS"));

                        hFile.WriteLine("[" + Class_Def.PATH_SECTION_NAME_C + "]");
                        hFile.WriteLine(Class_Def.PATH_KEY_NAME_C + "=" + Class_Functions.m_Folder);
                        hFile.WriteLine("[" + Class_Def.COM_SECTION_NAME_C + "]");
                        hFile.WriteLine(Class_Def.COM_KEY_NAME_C + "=" + Class_Functions.m_PortName);

                    }
                    catch (Exception ex)
                    {
                        // A failed write is only passed to DebugOut; startup continues with the
                        // defaults already set.
                        Class_Functions.DebugOut("例外発生 ", ex.Message);
                    }
                    finally
                    {
                        if (hFile != null)
                        {
                            hFile.Flush();      /* 書き込みバッファをファイルストリームに転送する */
                            hFile.Close();      /* ファイルストリームを閉じる */
                            hFile.Dispose();    /* ファイルストリームを開放する */
                        }
                    }
                }

                //通信フォーム
                m_fCtrl = new Form_Ctrl(this);
                // Form_Ctrl is created and shown before Form_File, and both receive this form as
                // their constructor argument.
                m_fCtrl.Show();

                //データファイル書き込みフォーム
                m_fFile = new Form_File(this);
                m_fFile.Show();

                //Ver表示
                System.Diagnostics.FileVersionInfo ver_info = System.Diagnostics.FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                label1.Text = "Ver：" + ver_info.ProductVersion.ToString();

            }
            catch (Exception ex)
            {
                Bt_Read.Enabled = false;
                Bt_Delete.Enabled = false;
                Class_Functions.MyErrMesBox("System.iniファイルがないか、記述に誤りがあります。\n\r一旦終了して確認後、再起動して下さい。", "");
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {
            }
        }
        /*===========================Form_Main_Load END===========================*/

        /*
         *========================================================
         *       読み込みフォームの表示
         *========================================================
         */
        private void Bt_Read_Click(object sender, EventArgs e)
        {
            // A new Form_Read is built on every click and prefilled with m_Folder. The using block
            // disposes it when ShowDialog returns.
            using (m_fRead = new Form_Read(m_fCtrl, m_fFile))
            {
                m_fRead.TB_Folder.Text = Class_Functions.m_Folder;
                m_fRead.ShowDialog();
            }
        }
        /*===========================Bt_Read_Click END===========================*/

        /*
         *========================================================
         *       消去フォームの表示
         *========================================================
         */
        private void Bt_Delete_Click(object sender, EventArgs e)
        {
            using (m_fDel = new Form_Delete(m_fCtrl))
            {
                m_fDel.ShowDialog();
            }
        }
        /*===========================Bt_Delete_Click END===========================*/

        /*
         *========================================================
         *       終了         
         *========================================================
         */
        private void Bt_Exit_Click(object sender, EventArgs e)
        {
            Proc_Exit();
        }

        /// <summary>
        /// Returns false only when the user answers No. WndProc uses that result to cancel a
        /// title-bar close, while the Exit button ignores it.
        /// </summary>
        private bool Proc_Exit()
        {
            uint wParam = 0;
            //自フォームのハンドルを通知
            uint lParam = (uint)this.Handle;

            //■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
            //■■ 終了時にＰＣのPORTを書き込む
            //■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
            string FilePath = System.Environment.CurrentDirectory + "\\" + Class_Def.SYSTEM_FILE_NAME_C;
            //PC側で別のUSB接続に切りかえた場合で考えて終了時にINIファイルに値をちゃんと上書きしておく
            if (Class_Functions.m_PortName != Class_IniFile.ComName)
            {
                // The port name is saved before the confirmation, so it is written even if the
                // user then cancels. The path always uses the current directory.
                Class_IniFile.WriteString(Class_Def.COM_SECTION_NAME_C, Class_Def.COM_KEY_NAME_C, Class_Functions.m_PortName, FilePath);
            }

            // Confirmation is asked only while Bt_Read is enabled. After a load failure or
            // ClassErrorDetect, the program closes at once.
            if (Bt_Read.Enabled)
            {
                DialogResult result = MessageBox.Show("終了してもよろしいですか？\n\r\n\rAre you sure you want to exit?", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                if (result == DialogResult.No)
                {
                    return false;
                }
            }

            //通信フォームに終了通知
            if (m_fCtrl != null)
            {
                //指定ウィンドウにメッセージを通知
                SendMessage(m_fCtrl.Handle, Class_Def.REQ_CLASS_EXIT_C, wParam, lParam);
            }

            // Form_File receives the same REQ_CLASS_EXIT_C as Form_Ctrl, after it, also with this
            // form's handle in lParam.
            wParam = 0;
            //自フォームのハンドルを通知
            lParam = (uint)this.Handle;
            if (m_fFile != null)
            {
                //指定ウィンドウにメッセージを通知
                SendMessage(m_fFile.Handle, Class_Def.REQ_CLASS_EXIT_C, wParam, lParam);
            }

            DialogResult = DialogResult.OK;
            this.Close();

            return true;
        }
        /*===========================Bt_Exit_Click END===========================*/
    }
}
