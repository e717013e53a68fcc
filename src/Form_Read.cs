/*
 * Runs a modal save dialog that drives a two-step exchange of window messages with the Form_Ctrl
 * and Form_File passed to the constructor. Bt_Save_Click validates the folder and file name and
 * posts REQ_DATA_READ_C to the Form_Ctrl window with this form's handle. WndProc routes the
 * RES_DATA_READ_C reply to PROC_Res_ReadData, which copies the Form_Ctrl read buffer into the
 * Form_File write buffer and posts REQ_FILE_WRITE_C. The RES_FILE_WRITE_C reply reaches
 * PROC_Res_FileWrite, which remembers the folder and closes the dialog. The input controls are
 * disabled from the read request until its reply, and the system close command is always
 * swallowed, so the dialog closes through DialogResult. GetRYO_data and CalHistogram form a
 * separate path that parses R, Y and O readings from the same read buffer into three 24-bin
 * histograms.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace D_Meter
{
    /// <summary>
    ///                       Form_Read Class
    /// </summary>
    public partial class Form_Read : Form
    {

        #region EXTERN_ROUTINE

        /// <summary>
        /// PostMessage queues the message on the target window's thread and returns at once,
        /// nonzero on success; SendMessage below blocks until the target has processed the message.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "PostMessage",
            CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern System.Int32 PostMessage(
                IntPtr hWnd,			// handle to window
                uint Msg,				// message
                uint wParam,			// first message parameter
                uint lParam				// second message parameter
            );

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage",
            CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern System.Int32 SendMessage(
                IntPtr hWnd,			// handle to window
                uint Msg,				// message
                uint wParam,			// first message parameter
                uint lParam				// second message parameter
            );

        /// <summary>
        /// FindWindow returns the handle of a top-level window matching the class name or title, or
        /// zero when none matches.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "FindWindow", 
            CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(
                string lpClassName,
                string lpWindowName
            );
        #endregion

        /// <summary>
        /// The replies are handled here on the form's own thread, so the handlers below can touch
        /// controls directly.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                // Returning before base.WndProc drops the close command from the system menu and
                // Alt+F4.
                if (m.Msg == Class_Def.WM_SYSCOMMAND && m.WParam.ToInt32() == Class_Def.SC_CLOSE)
                {
                    // 何もしない
                    return;
                }
                else if ((m.Msg >= Class_Def.WM_USER) && (m.Msg < Class_Def.MES_RANG_MAX_C))
                {
                    // Only numbers from WM_USER up to, but not including, MES_RANG_MAX_C reach
                    // this switch; any other message goes straight to base.WndProc.
                    switch (m.Msg)
                    {
                        // This is the reply to the REQ_DATA_READ_C request posted by Bt_Save_Click.
                        case Class_Def.RES_DATA_READ_C:
                            PROC_Res_ReadData(m);
                            break;

                        // This is the reply to the REQ_FILE_WRITE_C request posted by
                        // PROC_Res_ReadData.
                        case Class_Def.RES_FILE_WRITE_C:
                            PROC_Res_FileWrite(m);
                            break;

                        // Control status replies are accepted and ignored here.
                        case Class_Def.RES_CTRL_STS_C:
                            break;

                        case Class_Def.RES_PROGRESS_C:
                            // WParam carries the progress value; a value outside the bar's
                            // Minimum..Maximum (0 to 100 by default) makes the setter throw, which
                            // the catch logs, and base.WndProc is then skipped for this message.
                            this.progressBar1.Value = (int)m.WParam;
                            break;
  
                        default:
                            // An unexpected number in the range is shown as four hex digits after
                            // the literal 0x, e.g. message 0x401 appears as 0x0401.
                            Class_Functions.MyErrMesBox("Form_Read:WndProc: Illegal MsgNo Receve: 0x", m.Msg.ToString("x4"));
                            break;
                    }
                }

                // Handled application messages are still passed on to the base procedure
                // afterwards.
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                // An exception anywhere above skips base.WndProc for that message and is only
                // logged.
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
        }

        /// <summary>
        /// 読込要求の応答PROC
        /// </summary>
        private void PROC_Res_ReadData(Message _m)
        {
            int iRet = 0;
            int iState;

            try
            {
                // Controls are re-enabled before the status is examined, so the user regains the
                // dialog on success or failure, including the OK case, where the file write is
                // requested next without disabling them again.
                BtTxt_Enable();

                // The IntPtr to int cast throws in a 64-bit process if WParam exceeds the Int32
                // range; the catch then logs it.
                iState = (int)_m.WParam;
                // WParam holds the read status; a status matching none of these cases is ignored
                // without a message.
                switch (iState)
                {
                    // On success the target path is stored on the Form_File before the write is
                    // requested, built as in Bt_Save_Click: folder C:\Data and name Run1 give
                    // C:\Data\Run1.txt.
                    case Class_Def.RES_OK_C:
                        // このタイミングでファイル書込み要求
                        m_fFile.m_FcFileName = this.TB_Folder.Text + "\\" + this.Tb_FileName.Text + ".txt";
                        uint wp, lp;

                        // The 8192 readings are copied before the request is posted, so they are
                        // in place when REQ_FILE_WRITE_C is handled. Both buffers need at least 8192
                        // elements, or the catch aborts before anything is posted.
                        for (int iX = 0; iX < Class_Def.BUFF_MAX_SIZE_C; iX++)
                        {
                            m_fFile.m_FcWrData[iX] = m_fCtrl.m_RdData[iX];
                        }

                        wp = 0;
                        // This form's handle travels in lParam. The cast goes through int and throws
                        // OverflowException if the handle does not fit in 32 bits.
                        lp = (uint)this.Handle;

                        // The post only queues the request; the outcome arrives later as
                        // RES_FILE_WRITE_C. If posting fails the user sees an error and the dialog
                        // stays open with controls enabled.
                        iRet = Class_Functions.MyPostMes(m_fFile.Handle, Class_Def.REQ_FILE_WRITE_C, wp, lp);
                        if (iRet != Class_Functions.RC_POST_OK)
                        {
                            Class_Functions.MyErrMesBox("ファイル書き込み要求送信でエラーが発生しました。", "[Retry Error]");
                        }

                        break;

                    case Class_Def.ERR_BUSY_C:
                        Class_Functions.MyErrMesBox("ビジーエラーが発生しました。", "");
                        break;

                    case Class_Def.ERR_NG_C:
                        Class_Functions.MyErrMesBox("実行中にエラーが発生しました。", "");
                        break;

                    case Class_Def.ERR_PORT_NOT_OPEN_C:
                        Class_Functions.MyErrMesBox("オプトリーフが接続されていません。", "");  
                        break;

                    case Class_Def.ERR_PORT_USED_C:
                        Class_Functions.MyErrMesBox("ポートが使用されています。", "");
                        break;

                    case Class_Def.ERR_TIMEOUT_C:
                        Class_Functions.MyErrMesBox("受信タイムアウトエラーが発生しました。", "");
                        break;

                    case Class_Def.ERR_FORMAT_ERR_C:
                        Class_Functions.MyErrMesBox("受信フォーマットエラーが発生しました。", "");
                        break;

                    case Class_Def.ERR_PORT_WRITE_ERR_C:
                        Class_Functions.MyErrMesBox("送信でエラーが発生しました。", "");
                        break;

                    case Class_Def.RES_NG_C:
                        Class_Functions.MyErrMesBox("Form_Read:PROC_Res_ReadData: 不明な応答(0)が発生しました。", "");
                        break;
                }

            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the controls were already re-enabled above.
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {

            }
        }

        /// <summary>
        /// ファイル書込み要求の応答処理
        /// </summary>
        private void PROC_Res_FileWrite(Message _m)
        {
            int iState;
            string sIniFile;


            try
            {

                iState = (int)_m.WParam;

                // The 300 ms pause runs on the UI thread, so the form processes no messages,
                // including progress updates, while it lasts.
                System.Threading.Thread.Sleep(300);

                // Controls are re-enabled on both outcomes, so a failed write leaves the dialog
                // usable for another attempt.
                BtTxt_Enable();
                if (iState == Class_Def.RES_OK_C)
                {
                    //2020.06.25 データ読込み(DATA_ ** .TXT)成功時、システム情報(System.ini)のデータ保存先(PATH)上書き
                    //保存先が以前のパス(Class_Functions.m_Folder)と異なる場合、更新実施
                    if (this.TB_Folder.Text != Class_Functions.m_Folder)
                    {
                        // The ini path uses the process's current working directory, which can
                        // differ from the executable's folder; m_Folder is updated together with
                        // the file so the comparison above sees the new value on a later save.
                        sIniFile = System.Environment.CurrentDirectory + "\\" + Class_Def.SYSTEM_FILE_NAME_C;
                        Class_Functions.m_Folder = this.TB_Folder.Text;
                        // 前回データ読込み時のデータ保存先フォルダを記憶しておく
                        Class_IniFile.WriteString(Class_Def.PATH_SECTION_NAME_C, Class_Def.PATH_KEY_NAME_C, this.TB_Folder.Text, 
                                sIniFile);

                    }
                    
                    Class_Functions.MyStsMesBox2("保存が終了しました。\n\r\n\rCompleted.", "データ読込み");

                    // Setting DialogResult on a modal form closes it; Cancel is the same value
                    // Bt_Exit_Click sets, so the caller cannot tell a completed save from a return
                    // by the result alone.
                    this.DialogResult = DialogResult.Cancel;
                }
                else
                {
                    // On failure the dialog stays open with the entered folder and name intact.
                    Class_Functions.MyErrMesBox("ファイル書き込みエラー", "");
                }
            }
            catch (Exception ex)
            {
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {

            }
        }



        #region BIT_MAP10mDAT
        /// <summary>
        /// Parsed readings per color, filled from index 0 by GetRYO_data; entries past each color's
        /// count are the zeros written at the start of every parse.
        /// </summary>
        private int[] m_RedData = new int[Class_Def.RYO_BUF_SIZE_C];
        private int[] m_YelData = new int[Class_Def.RYO_BUF_SIZE_C];
        private int[] m_OrgData = new int[Class_Def.RYO_BUF_SIZE_C];

        /// <summary>
        /// Returns true when every color with readings was binned, false when parsing or binning
        /// threw or a scale table was rejected.
        /// </summary>
        private bool GetRYO_data()
        {
            int ridx;
            int i;
            int rcnt, ycnt, ocnt;
            bool bRet;
            string strData;
            string[] strRow;
            string sBuf;
            int iBuf;

            try
            {
                rcnt = 0;
                ycnt = 0;
                ocnt = 0;

                // The read buffer is decoded as ASCII and split on commas; e.g.
                // "X,R123,Y045,O200,end" yields five fields.
                strData = Encoding.ASCII.GetString(m_fCtrl.m_RdData);
                strRow = strData.Split(',');

                // Readings and histograms are cleared first because CalHistogram only increments
                // bins and a color with no readings is not binned at all.
                for (i = 0; i < Class_Def.RYO_BUF_SIZE_C; i++)
                {
                    m_RedData[i] = 0;
                    m_YelData[i] = 0;
                    m_OrgData[i] = 0;
                }

                for (i = 0; i < SCALE_C; i++)
                {
                    m_yRedHist[i] = 0;
                    m_yYelHist[i] = 0;
                    m_yOrgHist[i] = 0;
                }


                // The first and last fields are always skipped, so in the example above only R123,
                // Y045 and O200 are examined.
                for (i = 1; i < (strRow.Length - 1); i++)
                {
                    ridx = strRow[i].Length;
                    // Only four-character fields count: a color letter followed by three
                    // characters Int32.TryParse accepts, so R123 stores 123 in the next red slot;
                    // other lengths, other letters and failed parses are dropped.
                    if (ridx == 4)
                    {
                        sBuf = strRow[i].Substring(0, 1);
                        if (sBuf == "R")
                        {
                            strData = strRow[i].Substring(1, 3);
                            bRet = Int32.TryParse(strData, out iBuf);
                            if (bRet == true)
                            {
                                // The counters are not bounded by RYO_BUF_SIZE_C; more readings of
                                // one color than that throw IndexOutOfRangeException, which the
                                // catch turns into a false result.
                                m_RedData[rcnt++] = iBuf;
                            }
                        }                        
                        if (sBuf == "Y")
                        {
                            strData = strRow[i].Substring(1, 3);
                            bRet = Int32.TryParse(strData, out iBuf);
                            if (bRet == true)
                            {
                                m_YelData[ycnt++] = iBuf;
                            }
                        }
                        if (sBuf == "O")
                        {
                            strData = strRow[i].Substring(1, 3);
                            bRet = Int32.TryParse(strData, out iBuf);
                            if (bRet == true)
                            {
                                m_OrgData[ocnt++] = iBuf;
                            }
                        }                        
                    }
                }

                // A color with no readings keeps an all-zero histogram; the first binning failure
                // returns false and the later colors are not binned.
                if (rcnt != 0)
                {
                    bRet = CalHistogram(m_xRedScale,
                                   m_RedData, m_yRedHist, rcnt);
                    if (bRet == false)
                    {
                        return false;
                    }
                }
                if (ycnt != 0)
                {
                    bRet = CalHistogram(m_xYelScale,
                                   m_YelData, m_yYelHist, ycnt);
                    if (bRet == false)
                    {
                        return false;
                    }
                }
                if (ocnt != 0)
                {
                    bRet = CalHistogram(m_xOrgScale,
                                   m_OrgData, m_yOrgHist, ocnt);
                    if (bRet == false)
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Class_Functions.DebugOut("例外発生 ", ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// CalHistogram
        /// </summary>
        private bool CalHistogram(string[] _scale, int[] _intdata, int[] _histbuf, int _size)
        {
            // Converts the SCALE_C scale strings into hundredths, then adds to _histbuf[i] the
            // count of the first _size values of _intdata that fall above edge i-1 and up to edge
            // i; counts add to whatever _histbuf already holds.
            int i, j;
            int pt = 0;
            int n1, n2;
            int[] scale = new int[SCALE_C];
            string buf1, buf2;

            bool bRet1, bRet2;

            try
            {
                for (i = 0; i < SCALE_C; i++)
                {
                    // Each edge must be four characters, a digit, one unchecked separator and two
                    // digits: "1.27" becomes 1*100 + 27 = 127. A table shorter than SCALE_C
                    // throws, which the catch reports as false.
                    if (_scale[i].Length != 4)
                    {
                        return false;
                    }
                    buf1 = _scale[i].Substring(0, 1);
                    buf2 = _scale[i].Substring(2, 2);

                    bRet1 = Int32.TryParse(buf1, out n1);
                    bRet2 = Int32.TryParse(buf2, out n2);
                    if (bRet1 == false || bRet2 == false)
                    {
                        return false;
                    }

                    scale[pt++] = (n1 * 100) + n2;
                }
                // BITMAP DATより分布図作成
                for (i = 0; i < SCALE_C; i++)
                {
                    int n3, n4;
                    n3 = 0;
                    n4 = 0;

                    // Bin 0 uses -1 as its lower edge, so with the first edge 0.45 it takes the
                    // integers 0 through 45.
                    if (i == 0)
                    {
                        n3 = -1;
                        n4 = scale[0];
                    }
                    else
                    {
                        n3 = scale[i - 1];
                        n4 = scale[i];
                    }

                    for (j = 0; j < _size; j++)
                    {
                        // For integer data both tests select values above the lower edge up to and
                        // including the upper edge: red edges 2.12 and 2.13 give a bin holding
                        // only 213, and 127 lands in red bin 10 between 1.14 and 1.27. Values
                        // below 0 or above the last edge, 235, land in no bin.
                        if ((n3 + 1) == n4)
                        {
                            if ((_intdata[j] >= (n3 + 1)) && (_intdata[j] <= n4))
                            {
                                _histbuf[i]++;
                            }
                        }
                        else
                        {
                            if ((_intdata[j] > n3) && (_intdata[j] <= n4))
                            {
                                _histbuf[i]++;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Class_Functions.DebugOut("例外発生 ", ex.Message);
                return false;
            }

            return true;
        }

        #region SCALE

        /// <summary>
        /// Per-color bin edges in ascending order as "d.dd" strings, exactly SCALE_C each; the
        /// first seven and last six edges are the same for all three colors.
        /// </summary>
        private string[] m_xRedScale = { "0.45", "0.47", "0.50", "0.55", "0.60", "0.65", "0.70", "0.79", "1.00", "1.14",
                                     "1.27", "1.42", "1.57", "1.73", "1.87", "2.01", "2.12", "2.13", "2.15", "2.20",
                                     "2.25", "2.30", "2.32", "2.35" };
        private string[] m_xYelScale = {"0.45", "0.47", "0.50", "0.55", "0.60", "0.65", "0.70", "0.78", "0.98", "1.09",
                                    "1.26", "1.38", "1.54", "1.65", "1.81", "2.00", "2.01", "2.10", "2.15", "2.20",
                                    "2.25", "2.30", "2.32", "2.35" };

        private string[] m_xOrgScale = {"0.45", "0.47", "0.50", "0.55", "0.60", "0.65", "0.70", "0.79", "0.95", "1.08",
                                    "1.28", "1.48", "1.60", "1.74", "1.88", "2.01", "2.09", "2.10", "2.15", "2.20",
                                    "2.25", "2.30", "2.32", "2.35" };

        // y軸値 (=X軸値 - 1の分布数)
        private int[] m_yRedHist = new int[SCALE_C];
        /// <summary>
        /// Histogram counts indexed like the scale tables; GetRYO_data zeroes them before each
        /// parse.
        /// </summary>
        private int[] m_yYelHist = new int[SCALE_C];
        private int[] m_yOrgHist = new int[SCALE_C];
        #endregion
        #endregion BITMAP10mDAT


        #region CONSTRUCTOR

        /// <summary>
        /// Number of edges in each scale table and of bins in each histogram.
        /// </summary>
        const int SCALE_C = 24;

        /// <summary>
        /// Set once by the constructor; their window handles receive the posted requests, and their
        /// buffers are the source and destination of the copied readings.
        /// </summary>
        private Form_Ctrl m_fCtrl;
        private Form_File m_fFile;

        Label label1;
        Label label2;
        Label label3;
        public TextBox TB_Folder;
        public TextBox Tb_FileName;
        public TextBox Tb_Comment;
        private ProgressBar progressBar1;
        private Button Bt_Sansyo;
        private Button Bt_Save;
        private Button Bt_Exit;

        /// <summary>
        /// The two forms receive the REQ_DATA_READ_C and REQ_FILE_WRITE_C requests posted from this
        /// dialog.
        /// </summary>
        public Form_Read(Form_Ctrl _fCtrl, Form_File _fFile)
        {
            InitializeComponent();
            m_fCtrl = _fCtrl;
            m_fFile = _fFile;
        }

        /// <summary>
        /// Form Load
        /// </summary>
        private void Form_Read_Load(object sender, EventArgs e)
        {
            try
            {
                // The default name has minute resolution (yyMMddHHmm, ten digits after Data_), so
                // two saves within one minute propose the same name and the second leads to the
                // overwrite question.
                Tb_FileName.Text = "Data_" + DateTime.Now.ToString("yyMMddHHmm");
            }
            catch (Exception ex)
            {
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {

            }
        }

        /// <summary>
        /// Save Button クリック
        /// </summary>
        private void Bt_Save_Click(object sender, EventArgs e)
        {
            // Validates the folder and file name, confirms with the user, creates the folder if
            // asked, then posts the read request. Controls stay disabled until the RES_DATA_READ_C
            // reply re-enables them.
            int inRet = 0;
            uint ucWp, ucLp;

            try
            {
                // 一時保存先
                char[] invalidPathChars = Path.GetInvalidPathChars();
                // ファイル名
                char[] invalidFileChars = Path.GetInvalidFileNameChars();

                // ファイル名チェック（Windows で予約されているファイル名）
                Regex reg = new Regex(@"[\x00-\x1f<>:""/\\|?*]|^(CON|PRN|AUX|NUL|COM[0-9]|LPT[0-9]|CLOCK\$)(\.|$)|[\. ]$", RegexOptions.IgnoreCase);

                // The regex rejects control characters and <>:"/\|?* anywhere, the device names
                // CON, PRN, AUX, NUL, COM0-9, LPT0-9 and CLOCK$ alone or followed by a dot, and
                // any name ending in a dot or space, ignoring case; "nul.txt" and "Run1." are both
                // rejected.
                string strPath    = this.TB_Folder.Text;
                string sFileName = this.Tb_FileName.Text;
                string strFname;
                string sQuestion;

                // ディレクトリチェック
                if (!String.IsNullOrEmpty(strPath))
                {
                    // Counting colons catches a second drive separator: "C:\Data" has one and
                    // passes, "C:\a:b" has two and is rejected.
                    int iColonCnt = (strPath.Split(':').Length - 1);

                    // 途中に「?」や「*」が存在している場合
                    if (((strPath.IndexOfAny(invalidPathChars) >= 0)
                            || (strPath.IndexOf('?') != -1
                            || (strPath.IndexOf('*') != -1)))
                            || (iColonCnt >= 2))
                    {
                        // エラー許可されていない文字列が存在しているとき
                        // パス中にファイル名に使用できない文字が含まれている。
                        MessageBox.Show("保存フォルダの入力に異常があります。", "データ読み込み",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
                else
                {
                    // 保存フォルダ空白
                    MessageBox.Show("保存フォルダが空白です。", "データ読み込み",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // ファイル名チェック（Windows で予約されているファイル名）
                if ((sFileName.IndexOfAny(invalidFileChars) > 0) || (true == reg.IsMatch(sFileName)))
                {
                    // ファイル名に使用できない文字が含まれている。
                    MessageBox.Show("保存ファイル名の入力に異常があります。", "データ読み込み",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // 空白チェック
                if (sFileName.Length == 0)
                {
                    // ファイル名空白
                    MessageBox.Show("保存ファイル名が空白です。", "データ読み込み",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                    // An empty name passes both tests above, since the regex needs at least one
                    // character, and is stopped here.
                    return;
                }

                // フォルダの存在チェック
                if (System.IO.Directory.Exists(strPath) == false)
                {

                    // A missing folder is created only on Yes; No returns silently with the form
                    // unchanged.
                    System.Windows.Forms.DialogResult result = MessageBox.Show("保存フォルダは存在しません、作成しますか？", "データ読み込み",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if (result == DialogResult.Yes)
                    {
                        //指定したパスにフォルダを作成
                        try
                        {
                            System.IO.Directory.CreateDirectory(strPath);
                        }
                        catch (Exception)
                        {
                            // Any CreateDirectory failure, such as a missing drive or no
                            // permission, ends the click with a warning.
                            MessageBox.Show("フォルダの作成に失敗しました。", "データ読み込み",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // ファイル存在チェック
                strFname = strPath + "\\" + sFileName + ".txt";
                // Both branches need a Yes before the read is requested: an existing file asks to
                // overwrite, a new one asks to confirm the full path.
                if (System.IO.File.Exists(strFname) == true)
                {
                    System.Windows.Forms.DialogResult result = MessageBox.Show("保存ファイルは存在します、上書きしてもよろしいですか？", "データ読み込み",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                    if (result == DialogResult.No)
                    {
                        return;
                    }
                }
                else
                {
                    sQuestion = strFname + " にデータを保存します、よろしいですか？\n\r\n\rAre you sure you want to save?";
                    System.Windows.Forms.DialogResult result = MessageBox.Show(sQuestion, "データ読み込み",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                    if (result == DialogResult.No)
                    {
                        return;
                    }
                }

                // 本体読込操作
                ucWp = 0;
                // This form's handle goes in lParam so the reply can come back here as
                // RES_DATA_READ_C.
                ucLp = (uint)this.Handle;

                inRet = Class_Functions.MyPostMes(m_fCtrl.Handle, Class_Def.REQ_DATA_READ_C, ucWp, ucLp);
                // If the post fails the controls stay enabled and nothing is pending, so Save can
                // simply be pressed again.
                if (inRet != Class_Functions.RC_POST_OK)
                {
                    Class_Functions.MyErrMesBox("データリード要求送信でエラーが発生しました。", "[Retry Error]");
                }
                else
                {
                    // Exit is disabled as well and SC_CLOSE is swallowed, so the dialog cannot
                    // close until a RES_DATA_READ_C reply arrives.
                    BtTxt_Disable();
                    // The bar is reset only when a request is actually pending; RES_PROGRESS_C
                    // messages then move it.
                    progressBar1.Value = 0;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the controls stay enabled because BtTxt_Disable runs
                // only after a successful post.
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {

            }
        }
        
        /// <summary>
        /// Sansyo Button クリック
        /// </summary>
        private void Bt_Sansyo_Click(object sender, EventArgs e)
        {
            // The chosen folder replaces the folder text only on OK; cancelling keeps what was
            // typed. The browser starts at C: under a Desktop root.
            try
            {
                // ファイルダイアログを取得します。
                FolderBrowserDialog dialog = new FolderBrowserDialog();

                // ダイアログのデスクリプションを設定します。
                dialog.Description = "フォルダを選択してください。";

                // ルートを指定します。
                dialog.RootFolder = System.Environment.SpecialFolder.Desktop;

                // デフォルトのフォルダを指定します。
                dialog.SelectedPath = "C:";

                // ユーザーが、新しいフォルダを作成できるようにします。
                dialog.ShowNewFolderButton = true;

                // ダイアログを表示します。
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.TB_Folder.Text = dialog.SelectedPath;
                }
                dialog.Dispose();

            }
            catch (Exception ex)
            {
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {

            }
        }

        /// <summary>
        /// Exit Button クリック
        /// </summary>
        private void Bt_Exit_Click(object sender, EventArgs e)
        {
             // Assigning DialogResult closes the modal dialog; this button is disabled while a
             // read request is pending.
             DialogResult = DialogResult.Cancel;
        }

        // パラメータ変更ボタン使用可、不可 制御
        private void BtTxt_Enable()
        {
            // Each control takes the form's own Enabled value rather than a literal true, so they
            // stay disabled if the whole form is disabled.
            Bt_Save.Enabled    = this.Enabled;
            Bt_Exit.Enabled    = this.Enabled;
            Bt_Sansyo.Enabled  = this.Enabled;
            TB_Folder.Enabled  = this.Enabled;
            Tb_FileName.Enabled= this.Enabled;
            Tb_Comment.Enabled  = this.Enabled;
        }

        // パラメータ変更ボタン使用可、不可 制御
        private void BtTxt_Disable()
        {
            // Lists the same six controls as BtTxt_Enable, so a control added to one must be added
            // to the other to be restored after a reply.
            Bt_Save.Enabled    = false;
            Bt_Exit.Enabled    = false;
            Bt_Sansyo.Enabled  = false;
            TB_Folder.Enabled  = false;
            Tb_FileName.Enabled= false;
            Tb_Comment.Enabled = false;
        }
        #endregion CONSTRUCTOR


    }
}
