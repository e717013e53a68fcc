/*
 * Gathers the constants the program shares: window message numbers, port states, step, result and
 * error codes, buffer sizes, timer values, serial settings and protocol bytes. Form_Main,
 * Class_Com and Class_IniFile read them directly, so one change here affects every place that uses
 * the value.
 */
namespace D_Meter
{
    class Class_Def
    {
        /// <summary>
        /// Form_Main.WndProc claims every message from MES_RANG_MIN_C to MES_RANG_MAX_C inclusive
        /// and keeps it from the base window procedure. All REQ_/RES_ numbers below fall inside
        /// this range.
        /// </summary>
        public const int MES_RANG_MIN_C = 0x0400;
        public const int MES_RANG_MAX_C = 0x0500;

        /// <summary>
        /// 0x0400 is the Windows WM_USER base for private messages, so these numbers stay clear of
        /// system messages.
        /// </summary>
        public const int WM_USER = 0x0400;
        public const int REQ_DATA_READ_C = 0x0400;
        public const int RES_DATA_READ_C = 0x0401;
        public const int REQ_FILE_WRITE_C = 0x0402;
        public const int RES_FILE_WRITE_C = 0x0403;
        public const int REQ_DATA_WRITE_C = 0x0404;
        public const int RES_PROGRESS_C = 0x0405;

        public const int REQ_DATA_DELETE_C = 0x0450;
        public const int RES_DATA_DELETE_C = 0x0451;
        public const int REQ_CTRL_STS_C = 0x0470;
        public const int RES_CTRL_STS_C = 0x0471;
        /// <summary>
        /// Form_Main sends REQ_CLASS_EXIT_C to Form_Ctrl and Form_File with its own handle in
        /// lParam. REQ_CLASS_ERROR_C is the only number Form_Main.WndProc acts on, and it responds
        /// by shutting down.
        /// </summary>
        public const int REQ_CLASS_EXIT_C = 0x0472;
        public const int REQ_CLASS_ERROR_C = 0x0473;

        /// <summary>
        /// ComOpen returns OPEN_C on success and 0 otherwise, which equals CLOSE_C.
        /// Class_Com.m_PortEnable holds one of these two values.
        /// </summary>
        public const byte CLOSE_C = 0;
        public const byte OPEN_C = 1;

        //システムコマンド（×ボタン）
        public const int WM_SYSCOMMAND = 0x0112;
        /// <summary>
        /// These are the standard Windows values the title-bar close button sends: WM_SYSCOMMAND
        /// with wParam SC_CLOSE. Form_Main.WndProc intercepts this pair.
        /// </summary>
        public const int SC_CLOSE = 0xF060;

        //"System.ini"
        public const string SYSTEM_FILE_NAME_C = "System.ini";
        /// <summary>
        /// The device description that AutoComOpen tries first; it is not read from System.ini.
        /// </summary>
        public const string SILICON_LAB_NAME_C = "Silicon Labs CP210x";
        /// <summary>
        /// Section and key names for System.ini, read by loadIniFile and written by Form_Main and
        /// Form_Read.
        /// </summary>
        public const string PATH_SECTION_NAME_C = "DATA_FILE_PATH";
        public const string PATH_KEY_NAME_C = "PATH";
        public const string COM_SECTION_NAME_C = "COM";
        public const string COM_KEY_NAME_C = "NAME";

        //D_MeterCtrl

        //ステップ
        /// <summary>
        /// Step numbers must stay distinct from each other and from STEP_WAIT_C (99).
        /// </summary>
        public const byte STEP_DATA_READ_SND_C = 0x000;         //データ読み込みコマンド送信
        public const byte STEP_DATA_READ_EXE_C = 0x001;         //受信処理実行
        public const byte STEP_DATA_READ_RES_C = 0x002;         //上位へ応答待ち
        public const byte STEP_DATA_DELT_SND_C = 0x003;         //消去コマンド送信
        public const byte STEP_DATA_DEL_EXE_C = 0x004;
        public const byte STEP_DATA_DEL_RES_C = 0x005;
        public const byte STEP_PORT_OPEN_C = 0x006;
        public const byte STEP_PORT_CLOSE_C = 0x007;

        public const byte STEP_WAIT_C = 99;

        //結果
        /// <summary>
        /// Result codes 0 to 2 and error codes from 10 upward do not overlap, so one byte can carry
        /// either.
        /// </summary>
        public const byte RES_NG_C = 0;
        public const byte RES_OK_C = 1;
        public const byte RES_CONT_C = 2;

        //エラー
        public const byte ERR_NG_C = 10;
        public const byte ERR_PORT_NOT_OPEN_C = 11;        //シリアルポートが開いていない
        public const byte ERR_PORT_USED_C = 12;             //シリアルポートを開けない
        public const byte ERR_PORT_WRITE_ERR_C = 13;        //送信失敗
        public const byte ERR_TIMEOUT_C = 14;               //タイムアウト
        public const byte ERR_FORMAT_ERR_C = 15;            //フォーマット不正
        public const byte ERR_BUSY_C = 16;                  //送受信処理中

        public const int RYO_BUF_SIZE_C = 1024;     //16進数で計算 ほぼ4ページ相当(1021+HeaderAndFooter)
        public const int BUFF_MAX_SIZE_C = 8192;    //M1B-CのROM容量
        /// <summary>
        /// ComOpen uses this value as SerialPort.ReadBufferSize.
        /// </summary>
        public const int RECV_BUF_SIZE_C = 8192;    //M1B-CのROM容量

        public const byte FALSE_C = 0x00;
        public const byte TRUE_C = 1;
        /// <summary>
        /// Shares the value 99 with STEP_WAIT_C.
        /// </summary>
        public const byte FINISH_C = 99;

        public const byte TIMER_MAX_C = 10;
        /// <summary>
        /// Both indexes lie below TIMER_MAX_C.
        /// </summary>
        public const byte TM_INDX_RECV_C = 0;
        public const byte TM_CERTIFICATE_INDX_C = 1;

        /// <summary>
        /// All timer values derive from TM_TICK_C through TM_VAL_10SEC (100). That gives 1SEC = 10,
        /// 2SEC = 20, 3SEC = 30, 5SEC = 50, 20SEC = 200 and 30SEC = 300. C# resolves the reference
        /// to the later TM_VAL_10SEC.
        /// </summary>
        public const long TM_TICK_C = 100;                          //必ず必要な時間
        public const long TM_VAL_1SEC = TM_VAL_10SEC/10;            //必ず必要な時間
        public const long TM_VAL_2SEC = TM_VAL_10SEC / 5;
        /// <summary>
        /// Multiplying before dividing keeps integer precision. With a base of 15 this gives
        /// 15*3/10 = 4, while 15/10*3 would give 3.
        /// </summary>
        public const long TM_VAL_3SEC = TM_VAL_10SEC * 3 / 10;
        public const long TM_VAL_5SEC = TM_VAL_10SEC / 2;
        public const long TM_VAL_10SEC = TM_TICK_C;
        public const long TM_VAL_20SEC = TM_VAL_10SEC * 2;
        public const long TM_VAL_30SEC = TM_VAL_10SEC * 3;

        public const int B_9600_C = 9600;
        /// <summary>
        /// ComOpen takes its baud rate and data bits from B_19200_C and BIT8_C.
        /// </summary>
        public const int B_19200_C = 19200;
        public const int BIT8_C = 8;

        public const byte RED_KIND_C = 0;
        public const byte YEL_KIND_C = 1;
        public const byte ORG_KIND_C = 2;

        public const int FORM_TOP_C = 200;
        public const int FORM_HEGHT_C = 580;

        /// <summary>
        /// STX and ETX are the ASCII start-of-text and end-of-text control codes.
        /// </summary>
        public const byte STX_C = 0x02;
        public const byte ETX_C = 0x03;

        public const byte CMD_CERTIFICATE_C = 0x01;
        public const byte CMD_READ_DATA_C = 0x10;
        public const byte CMD_DELETE_C = 0x20;
        public const byte CMD_WRITE_C = 0x30;

        public const byte RECV_CERTIFICATE1_C = 0x55;
        public const byte RECV_CERTIFICATE2_C = 0xAA;
        /// <summary>
        /// These are the ASCII codes of the letters O, K, N and G.
        /// </summary>
        public const byte RECV_O_C = 0x4f;
        public const byte RECV_K_C = 0x4b;
        public const byte RECV_N_C = 0x4e;
        public const byte RECV_G_C = 0x47;

        public const byte MEM_MAX_BLK_C = 10;

        

    }

}
