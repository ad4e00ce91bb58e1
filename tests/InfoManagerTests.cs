/*
 * Tests InfoManager, through the instance from GetInstance, against an in-process LogonServer. It
 * checks login error messages, the LoginOK count, the shown form, and pushed information reaching
 * the form's list box. It then checks SaveFilePath normalisation and the FileIndex counter.
 */
using System.Threading;
using System.Windows.Forms;
using ESPlus;
using ESPlus.Rapid;
using Xunit;

namespace GG2014.Tests
{
    public class InfoManagerTests
    {
        [Fact]
        public void LoginShowsMainWindowWithPushedInformation()
        {
            // Port 0 lets the system choose a free port, which is read back through server.Port.
            LogonServer server = new LogonServer(0);
            // Logging bob on first makes the later login as bob hit the already-logged-on case.
            RapidEngineFactory.CreatePassiveEngine().Initialize("bob", string.Empty, "127.0.0.1", server.Port, null);
            InfoManager manager = InfoManager.GetInstance();
            int loginOK = 0;
            manager.LoginOK += delegate { loginOK++; };
            // Nothing listens on loopback port 1, so the connection itself fails.
            Assert.StartsWith("连接服务器失败。", this.Login("alice", 1));
            Assert.Equal("已经在其它地方登陆！", this.Login("bob", server.Port));
            Assert.Equal("登录失败！", this.Login(string.Empty, server.Port));
            Assert.Equal(string.Empty, this.Login("alice", server.Port));
            Assert.Equal(1, loginOK);
            manager.ShowForm();
            Form form = Application.OpenForms[0];
            Assert.True(form.Visible);
            Assert.Contains("alice", form.Text);
            server.Push("bob", "alice", 3, "你好");
            ListBox history = (ListBox)form.Controls[0];
            // Pushed text arrives on a background thread and is queued with BeginInvoke, so the
            // test pumps messages for up to 50 × 100 ms, about five seconds.
            for (int i = 0; i < 50 && history.Items.Count == 0; i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            Assert.Equal("bob：你好", history.Items[0]);
            // Once logged in, another Login returns empty even toward the unlistened port.
            Assert.Equal(string.Empty, this.Login("alice", 1));
        }

        [Fact]
        public void SaveFilePathEndsWithBackslash()
        {
            InfoManager manager = InfoManager.GetInstance();
            manager.SaveFilePath = "bills";
            Assert.Equal("bills\\", manager.SaveFilePath);
            manager.SaveFilePath = "bills\\";
            Assert.Equal("bills\\", manager.SaveFilePath);
        }

        [Fact]
        public void FileIndexRestartsForEachBillCodeSource()
        {
            InfoManager manager = InfoManager.GetInstance();
            manager.GetBillCode = delegate { return "A"; };
            // The first read after a new GetBillCode delegate gives 1 and the next 2; a delegate
            // returning another code restarts the count at 1.
            Assert.Equal(1, manager.FileIndex);
            Assert.Equal(2, manager.FileIndex);
            manager.GetBillCode = delegate { return "B"; };
            Assert.Equal(1, manager.FileIndex);
        }

        private string Login(string userID, int port)
        {
            return InfoManager.GetInstance().Login(userID, string.Empty, "127.0.0.1", port, "127.0.0.1", 0);
        }
    }
}
