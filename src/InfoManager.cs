/*
 * Keeps one shared client login state. The singleton builds the passive engine, a network-disk
 * handler and the main form, and joins the last two into one customize handler that the engine
 * gets at login. Login starts the engine against the text server, stores the video server address
 * and marks the user logged in. It then raises LoginOK and wires the disk handler and main form to
 * the engine. A save-folder path, bill-code callbacks and a running file counter are also kept
 * here.
 */
using System;
using ESPlus.Application.CustomizeInfo;
using ESPlus.Rapid;
using JustLib.NetworkDisk.Passive;
using ESPlus.Application.Basic;
using CCWin.SkinControl;
using CCWin;

namespace GG2014
{
    /// <summary>
    /// 登录到服务器。（单件）
    /// </summary>
    public class InfoManager
    {
        public string UserID { get; set; }
        /// <summary>
        /// Created when the class is first used, so every caller of GetInstance shares this one
        /// object.
        /// </summary>
        private static InfoManager instance = new InfoManager();

        public static InfoManager GetInstance()
        {
            return InfoManager.instance;
        }

        public string VUrl { get; set; }

        public IRapidPassiveEngine PassiveEngine { get; private set; }

        public int userState { get; set; }//用户登录状态标志

        public ICustomizeHandler customizeHandler { get; private set; }

        private NDiskPassiveHandler nDiskPassiveHandler;
        private MainForm mainForm;

        public int VPort { get; set; }



        /// <summary>
        /// Any exception during setup is only shown in a message box, so fields set after the
        /// failing step stay null.
        /// </summary>
        private InfoManager()
        {
            this.saveFilePath = string.Empty;

            try
            {
                GlobalResourceManager.Initialize();//全局资源初始化，必须第一个调用。
                ESPlus.GlobalUtil.SetMaxLengthOfUserID(48); //在调用本库中的任何代码之前， 请先调用库和库的正确设置。
                ESPlus.GlobalUtil.SetMaxLengthOfMessage(1024 * 1024 * 10);//最大允许10M消息
                OMCS.GlobalUtil.SetMaxLengthOfUserID(48);

                mainForm = new MainForm();

                this.PassiveEngine = RapidEngineFactory.CreatePassiveEngine();

                this.nDiskPassiveHandler = new NDiskPassiveHandler();

                // Incoming custom messages are offered to both the disk handler and the main form
                // through this one handler.
                this.customizeHandler = new ComplexCustomizeHandler(new IIntegratedCustomizeHandler[] { this.nDiskPassiveHandler, this.mainForm });
                // 0 means not logged in; Login sets it to 1 on success.
                userState = 0;

            }

            catch (Exception ee)
            {
                MessageBoxEx.Show(ee.Message);
            }
        }


        public event EventHandler LoginOK;


        /// <summary>
        /// Returns an empty string on success or when already logged in, otherwise a message for
        /// the user.
        /// </summary>
        public string Login(string UserID, string pwd, string texturl, int textport, string videourl, int videoport)
        {
            // A second call after a successful login returns at once, so the engine is not
            // initialized twice.
            if (this.userState == 1)
            {
                return string.Empty;
            }

            this.UserUnLogin();

            // Each non-success result below maps to its own message; any other result falls
            // through as success.
            LogonResult logonResult = LogonResult.Succeed;

            try
            {
                this.UserID = UserID;
                // Initialize is meant to run once per engine.
                logonResult = this.PassiveEngine.Initialize(UserID, pwd, texturl, textport, this.customizeHandler).LogonResult;//初始化。（一次）
            }
            catch (Exception ee)
            {
                return string.Format("连接服务器失败。{0}", ee.Message);
            }

            if (logonResult == LogonResult.HadLoggedOn)
            {
                return "已经在其它地方登陆！";
            }
            if (logonResult == LogonResult.Failed)
            {
                return "登录失败！";
            }
            if (logonResult == LogonResult.VersionMismatched)
            {
                return "和服务器版本不一致！";
            }

            // The video server address is only stored here and is not checked by this login.
            this.VUrl = videourl;
            this.VPort = videoport;


            // Set before LoginOK is raised, so handlers already see the user as logged in. They
            // run before the disk handler and main form are initialized.
            this.userState = 1;
            if (this.LoginOK != null)
            {
                this.LoginOK(this, EventArgs.Empty);
            }

            //更新网盘处理器的文件输出端。
            this.nDiskPassiveHandler.Initialize(this.PassiveEngine.FileOutter, null);
            //初始化、显示主面板。（一次）
            this.mainForm.Initialize(this.PassiveEngine, CCWin.SkinControl.ChatListSubItem.UserStatus.Online);

            return string.Empty;
        }

        public void ShowForm()
        {
            // The form is null here only if the constructor failed before creating it; the
            // combined handler is then rebuilt around the new form.
            if (mainForm == null)
            {
                mainForm = new MainForm();
                this.customizeHandler = new ComplexCustomizeHandler(new IIntegratedCustomizeHandler[] { this.nDiskPassiveHandler, this.mainForm });
                mainForm.Show();
            }
            else
            {
                mainForm.Show();
            }
        }

        private void UserUnLogin()
        {

        }

        private string saveFilePath;
        public string SaveFilePath
        {
            get { return this.saveFilePath; }

            // The value must not be null, since EndsWith is called on it. For example, C:\bills is
            // stored as C:\bills\, while C:\bills\ stays unchanged.
            set
            {
                this.saveFilePath = value;
                if (!this.saveFilePath.EndsWith("\\"))
                {
                    this.saveFilePath += "\\";
                }
            }
        }


        protected GetBillCodeFanction getBillCode;



        public GetBillCodeFanction GetBillCode
        {
            get
            {
                return this.getBillCode;
            }
            set
            {
                // Setting a new bill-code source restarts the file counter.
                this.fileIndex = 0;
                this.getBillCode = value;
            }
        }

        public SetBillFileFunction SetBillFiles;

        public GetBillCodeFanction GetVideoExtInfo;

        public EventHandler SetVideoExtInfo;

        private int fileIndex;

        public int FileIndex
        {
            get
            {
                // Each read increments the counter and returns the new value, so reads after a
                // reset yield 1, 2, 3 and so on.
                return fileIndex = fileIndex + 1;
            }
        }
    }

    /// <summary>
    /// 获取单据编号
    /// </summary>
    /// <returns>单据编号字符串</returns>
    public delegate string GetBillCodeFanction();
    /// <summary>
    /// 设置单据文件
    /// </summary>
    /// <param name="BillCode">单据编号</param>
    /// <param name="FileName">单据文件名集合</param>
    public delegate void SetBillFileFunction(string BillCode, string[] FileName);

    /// <summary>
    /// 设置历史记录内容
    /// </summary>
    /// <param name="text"></param>
    public delegate void SetHistoryText(string text);

}
