/*
 * Shows incoming custom information as lines in a list box whose title gives the current user and
 * status. Each payload is decoded as UTF-8 and prefixed with the sender's ID. The line is then
 * queued onto the UI thread with BeginInvoke, so delivery may come from any thread.
 */
using System.Text;
using System.Windows.Forms;
using CCWin.SkinControl;
using ESPlus.Application.CustomizeInfo;
using ESPlus.Rapid;

namespace GG2014
{
    public class MainForm : Form, IIntegratedCustomizeHandler
    {
        private ListBox historyBox = new ListBox();

        public MainForm()
        {
            this.historyBox.Dock = DockStyle.Fill;
            this.Controls.Add(this.historyBox);
            this.CreateHandle();//消息在首次显示前就可能到达
        }

        public void Initialize(IRapidPassiveEngine engine, ChatListSubItem.UserStatus status)
        {
            this.Text = string.Format("{0} - {1}", engine.CurrentUserID, status);
        }

        public bool CanHandle(int informationType)
        {
            // Accepts every information type, so nothing is filtered out here.
            return true;
        }

        public void HandleInformation(string sourceUserID, int informationType, byte[] info)
        {
            string text = sourceUserID + "：" + Encoding.UTF8.GetString(info);
            this.BeginInvoke(new SetHistoryText(this.AddHistory), text);
        }

        private void AddHistory(string text)
        {
            this.historyBox.Items.Add(text);
        }
    }
}
