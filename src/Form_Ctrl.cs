/*
 * Runs a hidden, zero-size tool window that other windows drive with posted messages to control a
 * serial-port device. WndProc receives requests in the WM_USER..MES_RANG_MAX_C range. Read and
 * delete requests save the reply window taken from LParam and set m_StepNo; a worker thread checks
 * m_StepNo every 300 ms, carries out the serial exchange and posts results back to that window. A
 * System.Timers.Timer counts down slots in m_CtlTimer every 100 ms, and TimerSet/TimerRead use
 * those slots as timeouts on both threads. On load, and on a read request while the port is
 * closed, COM ports found through WMI are opened in turn until one answers the certificate
 * handshake.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using System.Management;

// ******************************************
//   ターンテーブルコントローラー制御フォーム
// ******************************************
namespace D_Meter
{
    public partial class Form_Ctrl : Form
    {
        #region ----- NATIVE -----

        // ***** NATIVE *****
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)] public static extern int PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)] public static extern int SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
        // ***** Native API *****
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)] public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        #endregion
        /// <summary>
        /// Serial wrapper created in Form_Ctrl_Load after the worker thread and timer start. It is
        /// used from the UI thread (handshake, write, exit) and from the worker thread (read and
        /// delete sequences).
        /// </summary>
        Class_Com m_cCom;

        // ******************************************
        // Windowメッセージ受信
        // *****************************************
        protected override void WndProc(ref Message m)
        {
            // 閉じる指示は無視する
            if( m.Msg == Class_Def.WM_SYSCOMMAND )
            {
                // 閉じる指示(SC_CLOSE)?
                if( m.WParam.ToInt32() == Class_Def.SC_CLOSE )
                    return;
            }

            // アプリケーションで使用するWindowメッセージ
            if( (m.Msg >= Class_Def.WM_USER) && (m.Msg <= Class_Def.MES_RANG_MAX_C) )
            {
                // Messages in the application range are handled only here and never reach
                // base.WndProc. The read, delete and status handlers send their replies to the
                // window handle that arrives in LParam.
                switch( m.Msg )
                {
                    // ***** SendMessageWの発行を受けたらData Readシーケンス開始
                    case Class_Def.REQ_DATA_READ_C:     // データリード要求
                        // Only checks the port, records the requester and sets the start step. The
                        // serial read runs later on the worker thread, and its results arrive as
                        // RES_DATA_READ_C and RES_PROGRESS_C posts.
                        PROC_Req_Data_Read(m);
                        break;

                    case Class_Def.REQ_DATA_DELETE_C:     // データ消去要求
                        PROC_Req_Data_Delete(m);
                        // A delete request that arrives through SendMessage hands 100 back to the
                        // sender as the call's result. The actual outcome comes later as
                        // RES_DATA_DELETE_C.
                        m.Result = (System.IntPtr)100;
                        break;

                    // ***** ステータスリード処理
                    case Class_Def.REQ_CTRL_STS_C:     // ステータス要求
                        // Answers at once with the current m_StepNo, so a requester can poll
                        // whether a sequence is still running.
                        PROC_Req_Status_Read(m);
                        break;

                    case Class_Def.REQ_CLASS_EXIT_C:     // 終了要求
                        // Blocks the UI thread until the worker thread reports FINISH_C, then
                        // closes the port and this form.
                        PROC_Req_Exit(m);
                        break;

                    case Class_Def.REQ_DATA_WRITE_C:     // データライト要求
                        // The whole write exchange, including dialogs and a receive loop that can
                        // wait up to the 5-second timer, runs here on the UI thread.
                        PROC_Req_Data_Write();
                        break;
                    default:
                        // A message number inside the range that has no case shows an error box
                        // with the number as four hex digits.
                        Class_Functions.MyErrMesBox("Form_Ctrl:WndProc: Illegal MsgNo Receve: 0x",m.Msg.ToString("x4"));
                        break;
                }
                // Returning here keeps application messages away from default window processing.
                return;
            }
            else
            {
                // DefWndProcを呼び出す
                base.WndProc(ref m);
            }

            return;
        }
        /// <summary>
        /// Created in Form_Ctrl_Load without setting IsBackground, so it is a foreground thread and
        /// keeps looping until PROC_Req_Exit clears m_ThRunFlg.
        /// </summary>
        private Thread m_WorkSd;
        /// <summary>
        /// Current sequence step, shared by both threads. The UI thread sets start steps and reads
        /// the value for busy checks and status replies; the worker advances it or returns it to
        /// STEP_WAIT_C. Writes go through Interlocked.Exchange.
        /// </summary>
        private int m_StepNo = Class_Def.STEP_WAIT_C;

        // ***** リードバッファ *****
        // STX..ETX 
        public byte[] m_RdData = new byte[Class_Def.BUFF_MAX_SIZE_C];

        // ***** COM受信バッファ *****
        private byte[] m_TmpRdData = new byte[Class_Def.RECV_BUF_SIZE_C];

        // ***** PickUpDataにてデータ抽出 *****
        private int m_RdPtr = 0;
        /// <summary>
        /// Set when PickUpData meets STX. Until it is set, bytes other than STX and ETX are
        /// ignored. DataReadCmdSend clears it before each read.
        /// </summary>
        private byte m_StxDetectFlg = Class_Def.FALSE_C;
        /// <summary>
        /// Three-state handshake with the worker. The worker sets TRUE_C when it starts,
        /// PROC_Req_Exit sets FALSE_C to stop it, and the worker sets FINISH_C once it has left its
        /// loop.
        /// </summary>
        private byte m_ThRunFlg = Class_Def.FALSE_C;

        // ***** 各種時間用タイマー (updateはTick毎に実施) *****
        private long[] m_CtlTimer = new long[Class_Def.TIMER_MAX_C];
        /// <summary>
        /// Raises Elapsed on a thread-pool thread, not the UI thread, so OnElapsedTimersTimer and
        /// the timer accessors touch m_CtlTimer through Interlocked.
        /// </summary>
        private System.Timers.Timer m_SystemTimer = new System.Timers.Timer();

        // ***** データ取得要求元 *****
        private IntPtr m_Read_hWnd_Save= default(IntPtr);
        /// <summary>
        /// Reply window for the delete sequence, taken from the request's LParam. Like
        /// m_Read_hWnd_Save, it is overwritten only when a request is accepted in STEP_WAIT_C.
        /// </summary>
        private IntPtr m_Del_hWnd_Save = default(IntPtr);

        /// <summary>
        /// The write request scans this array in index order, and the index of the first checked
        /// box becomes the block number sent to the device.
        /// </summary>
        private System.Windows.Forms.CheckBox[] ChkBoxArray = new System.Windows.Forms.CheckBox[Class_Def.MEM_MAX_BLK_C];          // チェックボックス


        #region ----- 外部参照用関数 -----
        // ******************************************
        //  仮想WindowCreateParams
        // ******************************************
        protected override System.Windows.Forms.CreateParams CreateParams
        {
            [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand,Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
            get {
                // Form表示を最小化にする
                CreateParams srtcPara = base.CreateParams;

                // 仮想的なWindow属性セット
                srtcPara.ExStyle = (int)Class_Functions.WinExValType.WS_EX_TOOLWINDOW;
                // ExStyle and Style are replaced outright instead of combined with
                // base.CreateParams, so none of the form's default styles remain. unchecked is
                // needed because the literal is larger than int.MaxValue.
                srtcPara.Style = unchecked((int)0x90090000);

                // WindowのサイズをZEROにする
                srtcPara.Width = 0;
                // With zero width and height the window has no visible area and serves only as a
                // message target.
                srtcPara.Height = 0;

                return srtcPara;
            }
        }

        // ***** From 引っ張ってくる *****
        private Form_Main m_FrmMain;

        #endregion
 

        // ******************************************
        //  From_Main LoadEvent
        // ******************************************
        private void Form_Ctrl_Load(object sender, EventArgs e)
        {
            // ***** ステータス初期化 *****
            Interlocked.Exchange(ref m_StepNo, Class_Def.STEP_WAIT_C);

            // ***** シーケンス制御用スレッド起動 *****
            m_WorkSd = new Thread(new ThreadStart(this.WorkThread));
            // The worker starts before m_cCom exists at the line below. This is harmless because
            // m_StepNo was just set to STEP_WAIT_C, and the worker does nothing in that step until
            // a request arrives.
            m_WorkSd.Start();
 
            // ***** システムタイマー初期化 *****
            m_SystemTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnElapsedTimersTimer);
            // Each tick takes one off every nonzero slot, so a slot set to N runs out after about
            // N × 100 ms.
            m_SystemTimer.Interval = 100; // 100mSec
            m_SystemTimer.Start(); // 開始

            m_cCom = new Class_Com();

            // When no port passes the handshake, the user is told and the main form gets
            // REQ_CLASS_ERROR_C with ERR_PORT_USED_C. This form stays running, and a later
            // read request retries the search.
            if( AutoComOpen() == 0 )
            {
                string DlgText = "接続が確認できませんでした。\n\r" +
                                 "D-Meterの電源が入っていないことを確認し、\n\r" +
                                 "USBケーブルを差し込み直してください。\n\r\n\r" +
                                 "Connection failed.\n\r" +
                                 "Please make sure to turn off the D-Meter\n\r" +
                                 "and reconnect the USB cable.";

                // The modal box holds Form_Ctrl_Load until the user dismisses it. Only then is the
                // main form notified.
                System.Windows.Forms.MessageBox.Show(DlgText,
                                                     "接続エラー",
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);
                // エラー通知
                IntPtr hWnd = m_FrmMain.Handle;
                uint Msg = Class_Def.REQ_CLASS_ERROR_C;
                uint wParam = Class_Def.ERR_PORT_USED_C;
                // Passes this form's handle as lParam so the main form can tell which window
                // reported the error.
                uint lParam = (uint)this.Handle;
                // If the post fails, a second error box is shown. That is the only sign of the
                // failure, because the form keeps running.
                if( Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK )
                {
                    Class_Functions.MyErrMesBox("エラー送信でエラーが発生しました。", "[Retry Error]");
                    return;
                }


            }

        }

        // ******************************************
        // COMポート自動検索
        // ******************************************
        private int AutoComOpen()
        {
            int Index;
            string ComName;
            int i;
            int k = -1;
            int d = -1;
            string[] DevNameBt = null;
            string[] UsedComName = null;
            
            int ComCnt = 0;

            // Candidates are tried in this order: the port saved from the last successful open,
            // then the first device whose name contains SILICON_LAB_NAME_C, then every other COM
            // device except the two just chosen. The first port that passes ManualComOpen stays
            // open.
            try
            {
                // ***** デバイスハードウエア名取得 *****
                if( (DevNameBt = GetDeviceNames()) == null )
                {
                    // GetDeviceNames returns null when no COM-named device is found or WMI throws,
                    // so nothing is opened.
                    return 0;
                }

                // ***** 記憶領域確保 *****
                UsedComName = new string[(DevNameBt.Length + 2)];
                // Length+2 slots always cover the worst case. For example, with 3 devices where
                // device 0 is the SILICON_LAB_NAME_C match and no device holds the saved port
                // name: slot 0 gets the saved name, slot 1 device 0, slots 2–3 devices 1–2, and
                // slot 4 stays empty.
                for( i = 0; i < UsedComName.Length; i++ )
                {
                    // Slots that are never filled stay null. The try loop below still passes them
                    // to ManualComOpen.
                    UsedComName[i] = null;
                }

                ComCnt = 0;

                // ***** 前回つながっていたCOM PortNameｦ *****
                UsedComName[ComCnt++] = Class_Functions.m_PortName;

                // Takes only the first matching device that yields a port name. k records its
                // index so the general loop does not add that device again.
                for( i = 0; i < DevNameBt.Length; i++ )
                {
                    Index = DevNameBt[i].IndexOf(Class_Def.SILICON_LAB_NAME_C);
                    if( Index >= 0 )
                    {
                        if( (ComName = GetComName(DevNameBt[i])) != null )
                        {
                            UsedComName[ComCnt++] = ComName;
                            k = i;
                            break;
                        }
                    }
                }

                // ***** 前回つながっていたCOM PortNameｦ *****
                for( i = 0; i < DevNameBt.Length; i++ )
                {
                    // Unlike the search above, a match at position 0 does not count. d marks the
                    // first device whose name contains the saved port name after its start, so
                    // that port, already in slot 0, is not added a second time.
                    Index = DevNameBt[i].IndexOf(UsedComName[0]);
                    if( Index > 0 )
                    {
                        d = i;
                        break;
                    }
                }

                // ***** ComNameを取ってくる *****
                for( i = 0; i < DevNameBt.Length; i++ )
                {
                    // Skips the two devices already placed in slots 0 and 1, leaving the remaining
                    // ports in WMI enumeration order.
                    if( i == k || i == d )
                    {
                        continue;
                    }

                    if( (ComName = GetComName(DevNameBt[i])) != null )
                    {
                        UsedComName[ComCnt++] = ComName;
                    }
                }

                // ***** 順番に確認 *****
                for( i = 0; i < UsedComName.Length; i++ )
                {
                    // COM Open
                    if( ManualComOpen(UsedComName[i]) == 1 )
                    {
                        // The accepted port stays open in m_cCom. ManualComOpen has already stored
                        // its name for the next search.
                        return 1;
                    }
                }

                return 0;

            }
            catch( System.Exception Err )
            {
                // On any exception the port being checked is closed and the search reports
                // failure.
                Class_Functions.DebugOut("例外発生 ", Err.Message);
                // ***** 確認中のポートをClose *****
                m_cCom.ComClose();
            }

            return 0;
        }

        // ******************************************
        // COMポート手動Open
        // ******************************************
        private int ManualComOpen(string _ComName)
        {
            // The port is kept only if it both opens and answers the certificate handshake.
            // Otherwise it is closed so the next candidate can use m_cCom.
            if( m_cCom.ComOpen(_ComName) == Class_Def.OPEN_C )
            {
                // (ここからJIGチェック)
                if( CertificateCheck() == 0 )
                {
                    m_cCom.ComClose();
                }
                else
                {
                    // Stored in shared Class_Functions.m_PortName, which AutoComOpen puts first on
                    // the next search.
                    Class_Functions.m_PortName = _ComName;
                    return 1;
                }
            }

            return 0;
        }


        // ******************************************
        // JIGチェック
        // ******************************************
        private int CertificateCheck()
        {
            int Num;
            int RxCnt = 0;
            int j;
            byte[] RxBf = new byte[20];

            // Reads and discards whatever is already waiting so that old bytes are not taken for
            // the handshake reply.
            m_cCom.ComRecv(m_TmpRdData);

            byte[] SndBf = new byte[3];

            // ***** コマンド作成 *****
            SndBf[0] = Class_Def.STX_C;
            SndBf[1] = Class_Def.CMD_CERTIFICATE_C;
            SndBf[2] = Class_Def.ETX_C;

            // ***** 送信 *****
            if( m_cCom.ComSend(SndBf, SndBf.Length) == 0 )
            {
                // A failed send fails the check at once, without waiting on the timer.
                return 0;
            }

            // The loop below polls ComRecv with no sleep until the reply matches or this 2-second
            // slot reaches zero.
            TimerSet(Class_Def.TM_CERTIFICATE_INDX_C, Class_Def.TM_VAL_2SEC);

            while( true )
            {
                if( TimerRead(Class_Def.TM_CERTIFICATE_INDX_C) == 0 )
                {
                    break;
                }

                // ***** COM Port受信 *****
                if( (Num = m_cCom.ComRecv(m_TmpRdData)) > 0 )
                {
                    // ***** 受信データ保存 *****
                    for( j = 0; (j < Num) && (RxCnt < RxBf.Length); j++ )
                    {
                        // Bytes are appended across receives, so a reply split over several reads
                        // is still assembled. At most 20 bytes are kept.
                        RxBf[RxCnt++] = m_TmpRdData[j];
                    }
                    // Only the first four bytes collected are compared. Bytes that arrive after a
                    // different reply do not shift the check, and those past RxBf's end are dropped.
                    if( RxCnt >= 4 )
                    {
                        if( RxBf[0] == Class_Def.STX_C && RxBf[1] == Class_Def.RECV_CERTIFICATE1_C && RxBf[2] == Class_Def.RECV_CERTIFICATE2_C && RxBf[3] == Class_Def.ETX_C )
                        {
                            return 1;
                        }
                    }


                }
            }
            return 0;
        }


        // ******************************************
        //  ポート名検索
        // ******************************************
        private String GetComName(String _str)
        {
            int i;
            int Index;
            string ComName = null;
            string Wk;

            try
            {
                // ***** COMｦ表検索 *****
                if( (Index = _str.IndexOf("(COM")) > 0 )
                {
                    // Copies up to six characters after "(" and stops at ")". For example, "Serial
                    // Port (COM12)" gives C,O,M,1,2, then ")" at i=6, so the result is "COM12". A
                    // name with no "(COM" after position 0 gives null. A name that ends before ")"
                    // makes Substring throw, which also gives null.
                    for( i = 1; i < 7; i++ )
                    {
                        Wk = _str.Substring((Index + i), 1);
                        if( Wk == ")" )
                        {
                            break;
                        }
                        else
                        {
                            ComName += Wk;
                        }
                    }
                }

            }
            catch( System.Exception Err )
            {
                ComName = null;
                Class_Functions.DebugOut("例外発生 ", Err.Message);
            }
            return ComName;
        }

        public Form_Ctrl(Form_Main _fm)
        {
            InitializeComponent();
            // Kept so that Form_Ctrl_Load can post REQ_CLASS_ERROR_C to the main form's handle.
            m_FrmMain = _fm;
        }

        ~Form_Ctrl()
        {
        }


        // ******************************************
        // 画面終了要求
        // ******************************************
        private void PROC_Req_Exit(System.Windows.Forms.Message _m)
        {
            // ***** システムタイマー停止 *****
            m_SystemTimer.Stop();

            // ***** タイマーイベント解除 *****
            m_SystemTimer.Elapsed -= new System.Timers.ElapsedEventHandler(OnElapsedTimersTimer);

            // ***** ワークスレッド終了 *****
            if( m_ThRunFlg == Class_Def.TRUE_C )
            {
                // ***** ワークスレッド終了 *****
                m_ThRunFlg = Class_Def.FALSE_C;
                // The worker sets FINISH_C only after it finishes its current step and its 300 ms
                // sleep, so this loop on the UI thread can wait through a whole read or delete
                // step.
                while( m_ThRunFlg != Class_Def.FINISH_C )
                {
                    Thread.Sleep(300);
                }
            }

            // ***** COMポートClose *****
            if( m_cCom != null )
            {
                // Closes the underlying port object directly, and only when the wrapper reports it
                // open.
                if(m_cCom.m_PortEnable == Class_Def.OPEN_C)
                {
                    m_cCom.m_ComPort.Close();
                }
            }

            // ***** 終了 *****
            this.Close();
        }


        // ******************************************
        // manager用
        // ******************************************
        private void PROC_Req_Data_Read(Message _m)
        {
            uint Msg, wParam, lParam;
            IntPtr hWnd;
            try
            {
                #region 通信ポートを確認
                // ****************************************
                // 通信ポートを確認
                // ****************************************
                if (m_cCom.m_PortEnable == Class_Def.CLOSE_C)
                {
                    // With the port closed, the full port search runs again here on the UI thread.
                    // That can take up to 2 seconds of handshake per candidate before the
                    // requester gets ERR_PORT_NOT_OPEN_C.
                    if( AutoComOpen() == 0 )
                    {
                        // ***** 受信した時のために返信 *****
                        hWnd = _m.LParam;
                        Msg = Class_Def.RES_DATA_READ_C;
                        wParam = Class_Def.ERR_PORT_NOT_OPEN_C;
                        // The port-not-open reply carries this form's handle in lParam, while the
                        // busy reply below sends 0.
                        lParam = (uint)this.Handle;
                        if (Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK)
                        {
                            Class_Functions.MyErrMesBox("データリード応答送信(Port Not Open)でエラーが発生しました。", "[Retry Error]");
                            return;
                        }
                        return;
                    }
                }
                #endregion
                #region Sequence Process
                // ****************************************
                // Sequence Process
                // ****************************************
                if (m_StepNo != Class_Def.STEP_WAIT_C)
                {
                    // ***** Seqシーケンス走行中は洗濯出来ませんを返す *****
                    hWnd = _m.LParam;
                    // A request that arrives while any step other than STEP_WAIT_C is active gets
                    // ERR_BUSY_C. The saved handle is left as it is, so the running sequence keeps
                    // reporting to its original requester.
                    Msg = Class_Def.RES_DATA_READ_C;
                    wParam = Class_Def.ERR_BUSY_C;
                    lParam = 0;
                    if (Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK)
                    {
                        Class_Functions.MyErrMesBox("データリード応答送信(Seq. Busy)でエラーが発生しました。", "[Retry Error]");
                        return;
                    }
                }
                else
                {
                    // ***** ResponceWindowsを保存 *****
                    m_Read_hWnd_Save = _m.LParam;

                    // ************************
                    // ***** Start Sequence 
                    // ************************
                    Interlocked.Exchange(ref m_StepNo, Class_Def.STEP_DATA_READ_SND_C);
                }

                #endregion
            }
            catch (System.Exception Err)
            {
                // Exceptions are only logged, and in that case the requester gets no reply.
                Class_Functions.DebugOut("例外発生 ", Err.Message);
            }
            finally
            {
            }
            return;
        }

        // ******************************************
        // データ消去依頼
        // ******************************************
        private void PROC_Req_Data_Delete(System.Windows.Forms.Message _m)
        {
            uint Msg, wParam, lParam;
            IntPtr hWnd;

            try
            {
                // ****************************************
                // Sequence Process
                // ****************************************
                if (m_StepNo != Class_Def.STEP_WAIT_C)
                {
                    // ***** Seqシーケンス走行中は洗濯出来ませんを返す *****
                    hWnd = _m.LParam;
                    // As with reads, a busy sequence refuses the request and leaves
                    // m_Del_hWnd_Save unchanged. The accepted path only stores the handle and sets
                    // STEP_DATA_DELT_SND_C, and the worker carries out the deletion.
                    Msg = Class_Def.RES_DATA_DELETE_C;
                    wParam = Class_Def.ERR_BUSY_C;
                    lParam = (uint)this.Handle;
                    if (Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK)
                    {
                        Class_Functions.MyErrMesBox("データ消去応答送信(Seq. Busy)でエラーが発生しました。", "[Retry Error]");
                        return;
                    }
                }
                else
                {
                    // ***** ResponceWindowsを保存 *****
                    m_Del_hWnd_Save = _m.LParam;

                    // ************************
                    // ***** Start Sequence 
                    // ************************
                    Interlocked.Exchange(ref m_StepNo, Class_Def.STEP_DATA_DELT_SND_C);
                }
            }
            catch (System.Exception Err)
            {
                // Exceptions are only logged. The requester gets no RES_DATA_DELETE_C for this
                // request.
                Class_Functions.DebugOut("例外発生 ", Err.Message);
            }
            finally
            {
            }
            return;

        }

        // ******************************************
        // Status要求
        // ******************************************
        private void PROC_Req_Status_Read(System.Windows.Forms.Message _m)
        {
            try
            {
                // ***** Sequence実行状態をレスポンス *****
                IntPtr hWnd = _m.LParam;
                uint Msg = Class_Def.RES_CTRL_STS_C;
                // The raw step value is read without Interlocked and sent as wParam, so the
                // requester sees the Class_Def.STEP_* number.
                uint wParam = (uint)m_StepNo;
                uint lParam = (uint)this.Handle;
                if (Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK)
                {
                    Class_Functions.MyErrMesBox("ステータス応答送信でエラーが発生しました。", "[Retry Error]");
                    return;
                }
            }
            catch (System.Exception Err)
            {
                Class_Functions.DebugOut("例外発生 ", Err.Message);
            }
            finally
            {
            }
            return;
        }
        // ******************************************
        // チェック状態調査
        // ******************************************
        private void ChkBoxSet()
        {
        }

        // ******************************************
        // データライト処理
        // ******************************************
        private void PROC_Req_Data_Write()
        {
            byte[] RxBf = new byte[10];
            int i, j;
            int RxCnt = 0;

            try
            {
                // ********************
                //  COM送信処理
                // ********************
                // ***** チェック状態調査 *****
                ChkBoxSet();

                // ***** 書き込みをするブロックを確認		*****
                for (i = 0; i < Class_Def.MEM_MAX_BLK_C; i++)
                {
                    // Only the first checked box counts, and later checked boxes are ignored.
                    // Choosing No in the confirmation ends the write before anything is sent.
                    if (ChkBoxArray[i].Checked == true)
                    {
                        if (MessageBox.Show("ブロック" + i.ToString() + " を書き込みます", "",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
                            return;
                        break;
                    }
                }
                // The loop reaches MEM_MAX_BLK_C only when no box is checked.
                if (i == Class_Def.MEM_MAX_BLK_C)
                {
                    MessageBox.Show("チェックがありません。");
                    return;
                }
                // ***** Seqシーケンス走行中はポートを使わない *****
                if (m_StepNo != Class_Def.STEP_WAIT_C)
                {
                    // The worker may be using the same port during a sequence, so the write is
                    // refused then.
                    MessageBox.Show("失敗しました");
                    return;
                }
                // ***** 受信バッファ先Clear *****
                m_cCom.ComRecv(m_TmpRdData);

                // A four-byte command: STX, CMD_WRITE_C, block number, ETX.
                byte[] SndBf = new byte[4];

                // ***** コマンド作成 *****
                SndBf[0] = Class_Def.STX_C;
                SndBf[1] = Class_Def.CMD_WRITE_C;
                // ***** ブロック番号 *****
                SndBf[2] = (byte)i;
                SndBf[3] = Class_Def.ETX_C;

                if (m_cCom.ComSend(SndBf, SndBf.Length) == 0)
                {
                    // A failed send ends the write with no result box shown.
                    return;
                }

                // 参考に推測値50Tick(100mSec単位)でTimerｦ掛ける
                TimerSet(Class_Def.TM_INDX_RECV_C, Class_Def.TM_VAL_5SEC);

                int _ret;
                // Polls ComRecv with no sleep on the UI thread. The form handles no other messages
                // until the device answers or the 5-second slot reaches zero.
                while (true)
                {
                    // ***** リードタイマー待ち *****
                    if (TimerRead(Class_Def.TM_INDX_RECV_C) == 0)
                    {
                        _ret = 0;
                        break;
                    }

                    // ***** COM Port受信 *****
                    if ((_ret = m_cCom.ComRecv(m_TmpRdData)) > 0)
                    {
                        for (j = 0; j < _ret; j++)
                        {
                            RxBf[RxCnt++] = m_TmpRdData[j];
                        }
                        // Only the first four bytes received are compared, against STX 'N' 'G' ETX
                        // and STX 'O' 'K' ETX. Any other reply keeps the loop waiting until the
                        // timer runs out, which is reported as a failure.
                        if (RxCnt >= 4)
                        {
                            // ***** NG *****
                            if (RxBf[0] == Class_Def.STX_C && RxBf[1] == 'N' && RxBf[2] == 'G' && RxBf[3] == Class_Def.ETX_C)
                            {
                                _ret = 0;
                                break;
                            }
                            // ***** OK *****
                            if (RxBf[0] == Class_Def.STX_C && RxBf[1] == 'O' && RxBf[2] == 'K' && RxBf[3] == Class_Def.ETX_C)
                            {
                                _ret = 1;
                                break;
                            }
                        }
                    }
                }
                // *****　結果表示 *****
                if (_ret == 0)
                    MessageBox.Show("失敗しました");
                else
                    MessageBox.Show("成功しました");
            }
            catch (System.Exception Err)
            {
                Class_Functions.DebugOut("例外発生 ", Err.Message);
                return;
            }
            finally
            {
            }
            return;
        }

        #region ----- Work Control Thread -----

        // ******************************************
        //  Data Read Sequence(Work Thread)
        // ******************************************
        private void WorkThread()
        {
            byte ret = 0;

            // Marks the thread as running. PROC_Req_Exit waits only if this flag is TRUE_C.
            m_ThRunFlg = Class_Def.TRUE_C;
            // ***** (ここまでWork thread Init) *****
            while( m_ThRunFlg == Class_Def.TRUE_C)
            {
                // Each pass runs at most one step and then sleeps 300 ms, so a read makes one
                // ComRecv call per pass.
                switch (m_StepNo)
                {
                    // ******************************************
                    // Data Read開始
                    // ******************************************
                    case Class_Def.STEP_DATA_READ_SND_C:
                        // On a successful send the thread moves on to collecting data. On failure
                        // it returns to waiting, and DataReadCmdSend has already told the
                        // requester.
                        if (DataReadCmdSend() == Class_Def.TRUE_C)
                        {
                            Interlocked.Exchange(ref m_StepNo, Class_Def.STEP_DATA_READ_EXE_C);
                        }
                        else
                        {
                            Interlocked.Exchange(ref m_StepNo, Class_Def.STEP_WAIT_C);
                        }
                        break;
                    // ******************************************
                    // Data Read取得
                    // ******************************************
                    case Class_Def.STEP_DATA_READ_EXE_C:
                        // RES_CONT_C keeps the step unchanged so the next pass receives more data.
                        // Completion and every failure both return to STEP_WAIT_C.
                        if ((ret = DataReadExe()) == Class_Def.RES_OK_C)
                        {
                            Interlocked.Exchange(ref m_StepNo, Class_Def.STEP_WAIT_C);
                        }
                        else if (ret == Class_Def.RES_CONT_C)
                        {
                            // continue Data Read
                        }
                        else
                        {
                            Interlocked.Exchange(ref m_StepNo, Class_Def.STEP_WAIT_C);
                        }

                        break;
                    // ******************************************
                    // Data Delete開始
                    // ******************************************
                    case Class_Def.STEP_DATA_DELT_SND_C:
                        // The whole multi-block delete, including replies to the requester, runs
                        // within this one pass. The step then goes back to STEP_WAIT_C whatever
                        // the result.
                        if (DataDeleteCmdSend() == Class_Def.TRUE_C)
                        {
                        }
                        Interlocked.Exchange(ref m_StepNo, Class_Def.STEP_WAIT_C);
                        break;
                    // ******************************************
                    // Data Delete
                    // ******************************************
                    case Class_Def.STEP_DATA_DEL_EXE_C:

                        Interlocked.Exchange(ref m_StepNo, Class_Def.STEP_WAIT_C);
                        break;
                    // ******************************************
                    //  待機
                    // ******************************************
                    case Class_Def.STEP_WAIT_C:
                        // ***** なにもしない *****
                        break;
                    // ******************************************
                    //  起動からの初回動作
                    // ******************************************
                    case Class_Def.STEP_DATA_READ_RES_C:
                        // ***** なにもしない *****
                        break;
                    default:
                        break;
                }
                // ***** 300mSec周期で処理 *****
                Thread.Sleep(300);
            }
            // ***** (ここからWork thread Term) *****
            // ***** 終了フラグをセットしてスレッド終了 *****
            m_ThRunFlg = Class_Def.FINISH_C;
            // The thread ends after setting FINISH_C, which releases the wait loop in
            // PROC_Req_Exit.
            return;
        }

        // ******************************************
        //  Data Read要求シーケンス
        // ******************************************
        private byte DataReadCmdSend()
        {
            uint Msg, wParam;
            uint lParam;
            IntPtr hWnd;
            byte Rtn = Class_Def.TRUE_C;

            try
            {
                // ********************
                //  COM送信処理
                // ********************
                // ***** 受信バッファ先Clear *****
                m_cCom.ComRecv(m_TmpRdData);

                // Resets the frame parser (write position, STX flag and m_RdData) so the new read
                // starts with an empty frame.
                m_RdPtr = 0;
                m_StxDetectFlg = Class_Def.FALSE_C;
                for (int i = 0; i < Class_Def.BUFF_MAX_SIZE_C; i++)
                {
                    m_RdData[i] = 0;
                }

                byte[] SndBf = new byte[3];

                // ***** コマンド作成 *****
                SndBf[0] = Class_Def.STX_C;
                // A three-byte command: STX, CMD_READ_DATA_C, ETX.
                SndBf[1] = Class_Def.CMD_READ_DATA_C;
                SndBf[2] = Class_Def.ETX_C;

                // On success the receive slot is set to TM_VAL_5SEC for DataReadExe. On failure
                // the saved requester gets ERR_PORT_WRITE_ERR_C, and FALSE_C sends the worker back
                // to STEP_WAIT_C.
                if (m_cCom.ComSend(SndBf, SndBf.Length) == 0)
                {
                    // ***** 受信した時のために返信 *****
                    hWnd = m_Read_hWnd_Save;
                    Msg = Class_Def.RES_DATA_READ_C;
                    wParam = Class_Def.ERR_PORT_WRITE_ERR_C;
                    lParam = 0;
                    Rtn = Class_Def.FALSE_C;
                    if (Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK)
                    {
                        Class_Functions.MyErrMesBox("データリード応答送信(Port Send)でエラーが発生しました。", "[Retry Error]");
                        return Rtn;
                    }
                }
                else
                {
                    // ***** 戻ってくるまで時間が不明の為テキトウな値指定(50Tick) *****
                    TimerSet(Class_Def.TM_INDX_RECV_C, Class_Def.TM_VAL_5SEC);
                }

            }
            catch (System.Exception Err)
            {
                Class_Functions.DebugOut("例外発生 ", Err.Message);
                Rtn = Class_Def.FALSE_C;
            }
            finally
            {
            }
            return Rtn;
        }

        // ******************************************
        //  Data Read取得終了確認
        // ******************************************
        private byte DataReadExe()
        {
            uint Msg, wParam;
            uint lParam;
            IntPtr hWnd;
            byte Rtn = Class_Def.RES_CONT_C;
            int num = 0;

            try
            {
                // ***** リードタイマー待ち *****
                if (TimerRead(Class_Def.TM_INDX_RECV_C) != 0)
                {

                    // Clears the receive buffer before each read, so only the first num bytes hold
                    // new data.
                    for (int i = 0; i < Class_Def.RECV_BUF_SIZE_C; i++)
                    {
                        m_TmpRdData[i] = 0;
                    }

                    // ***** COM Port受信処理 *****
                    if ((num = m_cCom.ComRecv(m_TmpRdData)) != 0)
                    {
                        // ***** 次のリードタイミングをセット *****
                        TimerSet(Class_Def.TM_INDX_RECV_C, Class_Def.TM_VAL_5SEC);

                        // Each non-empty receive resets the slot to TM_VAL_5SEC. The timeout
                        // therefore measures silence between chunks, not the total read time.
                        Rtn = PickUpData(num);
                    }
                    // ***** ProgressBar進捗通知 *****
                    hWnd = m_Read_hWnd_Save;
                    Msg = Class_Def.RES_PROGRESS_C;
                    // Integer division comes first. For example, m_RdPtr 1234 gives 12 × 2 = 24.
                    // From m_RdPtr 5000 upward the value is capped at 100. Progress is posted on
                    // every pass, even when nothing new arrived.
                    wParam = (uint)(m_RdPtr / 100 * 2);
                    if (wParam >= 100)
                        wParam = 100;
                    lParam = 0;
                    if (Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK)
                    {
                        Class_Functions.MyErrMesBox("プログレスバー要求送信でエラーが発生しました。", "[Retry Error]");
                    }


                    // Once PickUpData has seen ETX, the requester is sent 100% progress and then
                    // RES_OK_C. The completed frame stays in the public m_RdData.
                    if (Rtn == Class_Def.RES_OK_C)
                    {
                        // ***** ProgressBar進捗通知 *****
                        hWnd = m_Read_hWnd_Save;
                        Msg = Class_Def.RES_PROGRESS_C;
                        wParam = 100;
                        lParam = 0;
                        if (Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK)
                        {
                            Class_Functions.MyErrMesBox("プログレスバー要求送信でエラーが発生しました。", "[Retry Error]");
                        }


                        // ***** ファイル読み込み要求 *****
                        hWnd = m_Read_hWnd_Save;
                        Msg = Class_Def.RES_DATA_READ_C;
                        wParam = Class_Def.RES_OK_C;
                        lParam = 0;
                        if (Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK)
                        {
                            Class_Functions.MyErrMesBox("ファイル書き込み要求送信でエラーが発生しました。", "[Retry Error]");
                            return Rtn;
                        }
                    }

                }
                else
                {
                    // The slot reached zero without ETX. RES_NG_C sends the worker back to
                    // STEP_WAIT_C, and the requester gets ERR_TIMEOUT_C.
                    Rtn = Class_Def.RES_NG_C;
                    // ***** 受信した時のために返信 *****
                    hWnd = m_Read_hWnd_Save;
                    Msg = Class_Def.RES_DATA_READ_C;
                    wParam = Class_Def.ERR_TIMEOUT_C;
                    lParam = 0;
                    if (Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK)
                    {
                        Class_Functions.MyErrMesBox("ファイル書き込み要求送信でエラーが発生しました。", "[Retry Error]");
                        return Rtn;
                    }

                }
            }
            catch (System.Exception Err)
            {
                Class_Functions.DebugOut("例外発生 ", Err.Message);
                // Exceptions end the read with RES_NG_C but post nothing to the requester.
                Rtn = Class_Def.RES_NG_C;
            }
            finally
            {
            }
            return Rtn;
        }


        // ******************************************
        //  マイコン受信データ処理
        // ******************************************
        private byte PickUpData(int _num)
        {
            // The count is limited to 8191 before scanning m_TmpRdData.
            if (_num > 8191)
            {
                _num = 8191;
            }

            // STX starts the frame again at position 0, dropping any partial frame. ETX is stored
            // and ends the frame at once, and later bytes in this chunk are dropped. For example,
            // chunk x,STX,a,b,ETX,y gives m_RdData STX,a,b,ETX with m_RdPtr 4, and y is lost.
            for (int i = 0; i < _num; i++)
            {
                // ***** STX検出可能 *****
                if (m_TmpRdData[i] == Class_Def.STX_C)
                {
                    m_StxDetectFlg = Class_Def.TRUE_C;
                    m_RdPtr = 0;
                    m_RdData[m_RdPtr++] = m_TmpRdData[i];
                    continue;
                }
                // ETX is stored even when no STX has been seen. After the reset in DataReadCmdSend
                // it then lands at position 0.
                if (m_TmpRdData[i] == Class_Def.ETX_C)
                {
                    m_RdData[m_RdPtr++] = m_TmpRdData[i];
                    return Class_Def.RES_OK_C;
                }
                if (m_StxDetectFlg == Class_Def.TRUE_C) m_RdData[m_RdPtr++] = m_TmpRdData[i];
            }
            // The frame is not complete yet. m_RdPtr and m_StxDetectFlg carry over, so one frame
            // can span many receives.
            return Class_Def.RES_CONT_C;
        }
        // ******************************************
        //  Data Delete要求シーケンス
        // ******************************************
        private byte DataDeleteCmdSend()
        {
            uint Msg, wParam;
            uint lParam;
            byte i;
            IntPtr hWnd;
            byte Rtn = Class_Def.TRUE_C;
            int rtn, j;
            byte[] RxBf = new byte[20];
            byte[] SndBf = new byte[4];

            try
            {
                // ********************
                //  COM送信処理
                // ********************

                // ***** チェック状態調査 *****
                ChkBoxSet();
                // ***** 受信バッファ先Clear *****
                m_cCom.ComRecv(m_TmpRdData);

                // ***** コマンド作成 *****
                SndBf[0] = Class_Def.STX_C;
                SndBf[1] = Class_Def.CMD_DELETE_C;
                SndBf[2] = 0;
                SndBf[3] = Class_Def.ETX_C;
                // Sends one delete command per block, from 0 up to MEM_MAX_BLK_C − 1. Each block
                // must be acknowledged before the next one is sent.
                i = 0;
                for (; ; )
                {
                    // ***** ブロックの番号 *****
                    SndBf[2] = i;

                    // ********************
                    //  Loop process
                    // ********************
                    if (m_cCom.ComSend(SndBf, SndBf.Length) == 0)
                    {
                        // ***** 受信した時のために返信 *****
                        hWnd = m_Del_hWnd_Save;
                        Msg = Class_Def.RES_DATA_DELETE_C;
                        wParam = Class_Def.ERR_PORT_WRITE_ERR_C;
                        lParam = 0;
                        Rtn = Class_Def.FALSE_C;
                        if (Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK)
                        {
                            Class_Functions.MyErrMesBox("データ消去応答送信でエラーが発生しました。", "[Retry Error]");
                        }
                        // After this break Rtn is FALSE_C, so the final branch also posts
                        // ERR_NG_C. The requester receives ERR_PORT_WRITE_ERR_C and then ERR_NG_C.
                        break;

                    }
                    else
                    {
                        // 参考に推測値50Tick(100mSec単位)でTimerｦ掛ける
                        TimerSet(Class_Def.TM_INDX_RECV_C, Class_Def.TM_VAL_5SEC);

                        // The reply buffer is filled again from index 0 for each block. As in the
                        // write path, only its first four bytes are compared.
                        j = 0;

                        // Busy-polls without sleeping on the worker thread until OK, NG, or the
                        // 5-second slot reaches zero. Both NG and a timeout leave Rtn as FALSE_C.
                        for (; ; )
                        {
                            // ***** リードタイマー待ち *****
                            if (TimerRead(Class_Def.TM_INDX_RECV_C) == 0)
                            {
                                Rtn = Class_Def.FALSE_C;
                                break;
                            }

                            // ***** COM Port受信 *****
                            if ((rtn = m_cCom.ComRecv(m_TmpRdData)) > 0)
                            {
                                for (int k = 0; k < rtn; k++)
                                {
                                    RxBf[j++] = m_TmpRdData[k];
                                }
                                if (j >= 4)
                                {
                                    // ***** NG *****
                                    if (RxBf[0] == Class_Def.STX_C && RxBf[1] == 'N' && RxBf[2] == 'G' && RxBf[3] == Class_Def.ETX_C)
                                    {
                                        Rtn = Class_Def.FALSE_C;
                                        break;
                                    }
                                    // ***** OK *****
                                    if (RxBf[0] == Class_Def.STX_C && RxBf[1] == 'O' && RxBf[2] == 'K' && RxBf[3] == Class_Def.ETX_C)
                                    {
                                        Rtn = Class_Def.TRUE_C;
                                        break;
                                    }
                                }
                            }
                        }

                        // The first block that fails stops the sequence, and later blocks are not
                        // sent.
                        if (Rtn == Class_Def.FALSE_C)
                            break;
                    }
                    i++;
                    // The byte counter stops the loop after the last block is acknowledged.
                    if (i >= Class_Def.MEM_MAX_BLK_C)
                    {
                        break;
                    }
                }
                // ***** もし無事クリアして来たらOKを送信する *****
                if (Rtn == Class_Def.TRUE_C)
                {
                    // ***** 受信した時のために返信 *****
                    hWnd = m_Del_hWnd_Save;
                    Msg = Class_Def.RES_DATA_DELETE_C;
                    // Every block acknowledged OK, so the requester gets RES_OK_C.
                    wParam = Class_Def.RES_OK_C;
                    lParam = 0;
                    Rtn = Class_Def.TRUE_C;
                    if (Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK)
                    {
                        Class_Functions.MyErrMesBox("データ消去応答送信でエラーが発生しました。", "[Retry Error]");
                        Rtn = Class_Def.FALSE_C;
                    }
                }
                else
                {
                    // ***** 受信した時のために返信 *****
                    hWnd = m_Del_hWnd_Save;
                    Msg = Class_Def.RES_DATA_DELETE_C;
                    // For the failure reply Rtn is reset to TRUE_C, so the return value shows only
                    // whether the reply was posted, not whether the deletion worked. The worker
                    // ignores the value either way.
                    wParam = Class_Def.ERR_NG_C;
                    lParam = 0;
                    Rtn = Class_Def.TRUE_C;
                    if (Class_Functions.MyPostMes(hWnd, Msg, wParam, lParam) != Class_Functions.RC_POST_OK)
                    {
                        Class_Functions.MyErrMesBox("データ消去応答送信でエラーが発生しました。", "[Retry Error]");
                        Rtn = Class_Def.FALSE_C;
                    }
                }
            }
            catch (System.Exception Err)
            {
                // On an exception ERR_NG_C is posted directly, and the result of that post is not
                // checked.
                Class_Functions.DebugOut("例外発生 ", Err.Message);
                Rtn = Class_Def.FALSE_C;
                // ***** 受信した時のために返信 *****
                Class_Functions.MyPostMes(m_Del_hWnd_Save, Class_Def.RES_DATA_DELETE_C, Class_Def.ERR_NG_C, 0);
            }
            finally
            {
            }
            return Rtn;
        }

        // ******************************************
        //  システムタイマーにセットするタイマー時間
        // ******************************************
        bool TimerSet(int _index, long _Time)
        {
            // Only the upper bound is checked. The exchange is atomic, so the timer thread never
            // sees a half-written 64-bit value.
            if (_index >= Class_Def.TIMER_MAX_C)
            {
                return false;
            }
            Interlocked.Exchange(ref m_CtlTimer[_index], _Time);
            return true;
        }
        // ******************************************
        //  システムタイマーの残り時間読み出し
        // ******************************************
        long TimerRead(int _index)
        {
            // An index out of range reads as 0, which callers treat as an expired timeout.
            if (_index >= Class_Def.TIMER_MAX_C)
            {
                return 0;
            }
            // Interlocked.Read gives an atomic 64-bit read even in a 32-bit process, where a plain
            // long read can tear.
            return Interlocked.Read(ref m_CtlTimer[_index]);
        }


        // ******************************************
        //  システムタイマーTick
        // ******************************************
        private void OnElapsedTimersTimer(Object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                for (int i = 0; i < Class_Def.TIMER_MAX_C; i++)
                {
                    // Slots at zero stay at zero, so 0 means expired or never set. Waiting loops
                    // end when they see it.
                    if (m_CtlTimer[i] != 0)
                    {
                        Interlocked.Decrement(ref m_CtlTimer[i]);
                    }
                }
            }
            catch (System.Exception Err)
            {
                // Exceptions are only logged, so a later tick keeps counting down.
                Class_Functions.DebugOut("例外発生 ", Err.Message);
            }
            return;
        }
        #endregion
        // ******************************************
        //  COMデバイス名取得
        // ******************************************
        private static string[] GetDeviceNames()
        {
            try
            {
                ArrayList devices = new ArrayList();

                // Matches "COM" followed by one to three digits, the first not zero, anywhere in
                // the device name.
                Regex regex = new Regex(@"(COM[1-9][0-9]?[0-9]?)");

                // ***** 全部調べる(HubもついてるしControllerが何個あるか分からないので、windowを丸ごと調べる) *****
                using (ManagementClass allDevices = new ManagementClass(@"Win32_PnPEntity"))
                using (ManagementObjectCollection devs = allDevices.GetInstances())
                foreach (ManagementObject device in devs)
                using (device)
                {
                    // Devices without a Name property are skipped.
                    object val = device.GetPropertyValue("Name");
                    if (val == null)
                    {
                        continue;
                    }

                    // ***** NameプロパティｦStringにcast *****
                    string name = val.ToString();

                    // ***** COMのNameを持つものである事を確認（Bluetoothとか他の物はここでFalse *****
                    if (!regex.IsMatch(name))
                    {
                        continue;
                    }

                    // ***** みつかったのでList[index]に入れる *****
                    devices.Add(name);
                }
                // ***** Device名を返答 *****
                if (devices.Count > 0)
                {
                    // Copies the names into an array in WMI enumeration order. AutoComOpen tries
                    // the leftover ports in this order.
                    string[] ret = new string[devices.Count];
                    int index = 0;
                    foreach (object _c in devices)
                    {
                        ret[index++] = _c.ToString();
                    }
                    return ret;
                }
            }
            catch (System.Exception Err)
            {
                Class_Functions.DebugOut("例外発生 ", Err.Message);
            }
            // Returns null when no name matched or WMI threw, and AutoComOpen treats that as no
            // ports.
            return null;
        }

        // ******************************************
        //  Test用  毎回0x20でClrが戻ってくるから
        // ******************************************
        private int TestDataMake()
        {
            // Builds a fake read frame in m_TmpRdData: STX, then 300 groups each of ",R", ",Y" and
            // ",O" followed by three ASCII digits, then "," and ETX. It returns 1 + 900 × 5 + 2 =
            // 4503, a count that can be passed to PickUpData.
            ushort data;
            System.Random rnd = new System.Random();
            m_TmpRdData[0] = Class_Def.STX_C;
            int i, j = 1;

            for (i = 0; i < 300; i++)
            {
                m_TmpRdData[j++] = (byte)',';
                m_TmpRdData[j++] = (byte)'R';
                // Next(3) gives 0–2 and Next(9) gives 0–8, since the upper bound is exclusive.
                // Each group is therefore a digit 0–2 followed by two digits 0–8.
                data = (ushort)rnd.Next(3);
                m_TmpRdData[j++] = (byte)(0x30 + data);
                data = (ushort)rnd.Next(9);
                m_TmpRdData[j++] = (byte)(0x30 + data);
                data = (ushort)rnd.Next(9);
                m_TmpRdData[j++] = (byte)(0x30 + data);
            }
            for (i = 0; i < 300; i++)
            {
                m_TmpRdData[j++] = (byte)',';
                m_TmpRdData[j++] = (byte)'Y';
                data = (ushort)rnd.Next(3);
                m_TmpRdData[j++] = (byte)(0x30 + data);
                data = (ushort)rnd.Next(9);
                m_TmpRdData[j++] = (byte)(0x30 + data);
                data = (ushort)rnd.Next(9);
                m_TmpRdData[j++] = (byte)(0x30 + data);
            }
            for (i = 0; i < 300; i++)
            {
                m_TmpRdData[j++] = (byte)',';
                m_TmpRdData[j++] = (byte)'O';
                data = (ushort)rnd.Next(3);
                m_TmpRdData[j++] = (byte)(0x30 + data);
                data = (ushort)rnd.Next(9);
                m_TmpRdData[j++] = (byte)(0x30 + data);
                data = (ushort)rnd.Next(9);
                m_TmpRdData[j++] = (byte)(0x30 + data);
            }
            m_TmpRdData[j++] = (byte)',';
            m_TmpRdData[j++] = Class_Def.ETX_C;
            return j;
        }

    }
}
