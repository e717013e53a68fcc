/*
 * Hidden, zero-sized tool window that writes received measurement data to a text file. Before
 * posting REQ_FILE_WRITE_C, a requester fills m_FcWrData and m_FcFileName and puts its own handle
 * in lParam. WndProc dispatches the request to PROC_Req_File_Write, which runs Sub_FileWrite and
 * posts RES_FILE_WRITE_C back with RES_OK_C or ERR_NG_C in wParam. The file is Shift_JIS text: a
 * timestamp line, the comment from the read form, then one CSV line per data field.
 * REQ_CLASS_EXIT_C is the only way to close the window.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Management;
using System.Diagnostics;

namespace D_Meter
{
    /// <summary>
    /// ファイル書き込みフォーム
    /// </summary>
    public partial class Form_File : Form
    {
        /// <summary>
        /// Used only to reach the comment text box on the read form when the file header is
        /// written.
        /// </summary>
        private Form_Main m_fm;                          //メインフォームのオブジェクト

        /// <summary>
        /// ASCII, comma-separated record buffer filled by the requester. Sub_FileWrite decodes the
        /// whole buffer, including unused bytes.
        /// </summary>
        public byte[] m_FcWrData = new byte[Class_Def.BUFF_MAX_SIZE_C];
        /// <summary>
        /// While this is empty, a write request is answered with ERR_NG_C and no file is touched.
        /// </summary>
        public string m_FcFileName = "";
        public Form_File(Form_Main _fm)
        {
            InitializeComponent();
            m_fm = _fm;
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern int PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
        //FindWindowを宣言
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// The window exists only to own a handle for message traffic. The tool-window style keeps
        /// it off the taskbar, and the zero width and height keep it from covering anything.
        /// </summary>
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.Demand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                // ベースのクリエイトパラメータ
                System.Windows.Forms.CreateParams cp = base.CreateParams;

                // 拡張ウィンドウ スタイルの指定
                cp.ExStyle = (int)Class_Functions.WinExValType.WS_EX_TOOLWINDOW;

                // ウィンドウ スタイルの指定
                cp.Style = unchecked((int)(
                          0x80000000	// WS_POPUP
                        | 0x10000000	// WS_VISIBLE
                        | 0x00080000	// WS_SYSMENU
                        | 0x00010000	// WS_MAXIMIZEBOX

                        ));

                cp.Width = 0;
                cp.Height = 0;

                return cp;
            }
        }


        //*******************************************
        // ウインドウプロシージャのオーバーライド
        // 別のフォームを操作するときはこの関数に処理を追加
        //*******************************************
        protected override void WndProc(ref Message m)
        {
            // Closing by system command is blocked. PROC_Req_Exit uses Close(), which sends
            // WM_CLOSE instead of WM_SYSCOMMAND, so it is not caught by this filter.
            if (m.Msg == Class_Def.WM_SYSCOMMAND && m.WParam.ToInt32() == Class_Def.SC_CLOSE)
            {
                return;
            }

            if (m.Msg >= Class_Def.MES_RANG_MIN_C && m.Msg <= Class_Def.MES_RANG_MAX_C)
            {
                switch (m.Msg)
                {
                    case Class_Def.REQ_FILE_WRITE_C:           //ファイル書き込み要求
                        PROC_Req_File_Write(m);
                        break;

                    case Class_Def.REQ_CLASS_EXIT_C:                 //自分終了指示
                        PROC_Req_Exit(m);
                        break;

                    default:
                        //[K099] Debug Out
                        Class_Functions.MyErrMesBox("Form_Delete:WndProc: Illegal MsgNo Receve: 0x", m.Msg.ToString("x4"));
                        break;
                }
                return;
            }

            base.WndProc(ref m); // 親クラスの処理を実行
        }
        #region 機能：自分終了指示Post受信・処理

        /// <summary>
        /// 自分終了指示Post受信・処理
        /// </summary>
        private void PROC_Req_Exit(Message _m)
        {
            // Reached only through REQ_CLASS_EXIT_C, since the system close command is filtered
            // out in WndProc.
            this.Close();
        }
        #endregion

        #region 機能：Form Threadからのファイル書き込み要求Post受信・処理

        /// <summary>
        /// Form Threadからのファイル書き込み要求Post受信・処理
        /// </summary>
        /// <param name="_m">受信メッセージ</param>
        private void PROC_Req_File_Write(Message _m)
        {
            try
            {
                UInt32 iRes;

                // Checked first, so an unnamed request never reaches the StreamWriter.
                if (m_FcFileName == "")
                {
                    iRes = Class_Def.ERR_NG_C;
                }
                else
                {
                    //ファイル書き込みを実行
                    if (Sub_FileWrite() == 1)
                    {
                        iRes = Class_Def.RES_OK_C;   //正常
                    }
                    else
                    {
                        iRes = Class_Def.ERR_NG_C;    //失敗
                    }
                }

                //*****************************
                //メッセージ送信する
                //*****************************
                IntPtr hWnd = _m.LParam;
                uint lCmd = iRes;
                uint hWndCaller = (uint)this.Handle;
                int iRet;

                // Same convention as incoming requests: the result is in wParam and this window's
                // handle is in lParam.
                iRet = Class_Functions.MyPostMes(hWnd, Class_Def.RES_FILE_WRITE_C, lCmd, hWndCaller);
                if (iRet != Class_Functions.RC_POST_OK)
                {
                    Class_Functions.MyErrMesBox("ファイル書き込み応答送信でエラーが発生しました。", "[Retry Error]");
                }

            }
            catch (System.Exception ex)
            {
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {
            }
        }
        #endregion

        #region ファイル書き込み処理

        /// <summary>
        /// ファイル書き込み処理
        /// </summary>
        /// <returns></returns>
        private int Sub_FileWrite()
        {
            // 1 means success and 0 means failure; PROC_Req_File_Write tests for exactly 1.
            int iRet = 1;
            int i;
            int iChan = 0;
            int iBlk = 0;

            string sNo = null;
            string sData = null;
            bool bRes;
            double dData = 0;

            // Index 0 is a blank used until the first channel 01 appears. Each channel-01 field
            // starts the next block, A through J. An eleventh block would index past the array and
            // throw, which the inner catch turns into 0.
            string[] sBlkName = { " ", "A", "B", "C", "D", "E", "F", "G", "H", "I", "J" };

            try
            {
                string dt = Encoding.ASCII.GetString(m_FcWrData); //受信全データ
                string[] read;
                read = dt.Split(',');                               //受信全データをカンマで分類

                //
                // ファイル書き込み
                //
                System.IO.StreamWriter sw = null;
                // With fewer than two fields there is nothing between the skipped first and last
                // fields, so no file is created.
                if (read.Length <= 1)
                {
                    return 0;
                }

                try
                {
                    // false overwrites any existing file of the same name.
                    sw = new System.IO.StreamWriter(m_FcFileName, false, System.Text.Encoding.GetEncoding("Shift_JIS"));

                    sData = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                    sw.WriteLine(sData);

                    // The second line is always written, left empty when there is no comment, so
                    // data always starts on the third line.
                    if (m_fm.m_fRead.Tb_Comment.Text.Length != 0)
                    {
                        sData = m_fm.m_fRead.Tb_Comment.Text;
                    }
                    else
                    {
                        sData = "";
                    }
                    sw.WriteLine(sData);


                    //
                    // DC or AC 書き込み
                    //
                    for (i = 1; i < (read.Length - 1); i++)
                    {
                        sData = "";

                        sNo = read[i].Substring(0, 2);                  //Ch
                        bRes = int.TryParse(sNo, out iChan);
                        if (bRes == true)
                        {
                            if (iChan == 1)
                            {
                                iBlk++;
                            }
                            sData = sData + sBlkName[iBlk] + "," + iChan.ToString("D2") + ",";
                        }
                        else
                        {
                            // A non-numeric channel is written as is, without a block letter, so
                            // that line has one column fewer.
                            sData = sData + sNo + ",";
                        }

                        sData = sData + read[i].Substring(2, 1) + ",";      //電流単位
                        sNo = read[i].Substring(3);                     //数値
                        // iChan is reused to hold the parsed value; the next iteration overwrites
                        // it with the channel again.
                        bRes = int.TryParse(sNo, out iChan);
                        if (bRes == true)
                        {
                            dData = (double)iChan / 100;
                            sData += dData.ToString("F2");
                        }
                        else
                        {
                            // A value that is not an integer is copied unscaled.
                            sData += sNo;
                        }
                        sw.WriteLine(sData);
                    };


                }
                catch (System.Exception ex)
                {
                    // Lines already written stay in the file, because the finally block below
                    // still flushes and closes the writer.
                    Class_Functions.DebugOut("例外発生 ", ex.Message);
                    iRet = 0;
                }
                finally
                {
                    if (sw != null)
                    {
                        sw.Flush();
                        sw.Close();
                        sw.Dispose();
                    }
                }

                return (iRet);
            }
            catch (System.Exception ex)
            {
                // Catches failures in decoding or splitting the buffer, before any file is opened.
                Class_Functions.DebugOut("例外発生 ", ex.Message);
                iRet = 0;
            }
            finally
            {
            }
            return (iRet);
        }
        #endregion
    }
}
