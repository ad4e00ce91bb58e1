// Stand-ins for the video (OMCS), network disk (JustLib) and skin (CCWin) libraries, not rebuilt.
using System.Windows.Forms;
using ESPlus.Application.CustomizeInfo;
using ESPlus.Rapid;

namespace OMCS
{
    public static class GlobalUtil
    {
        public static int MaxLengthOfUserID;

        public static void SetMaxLengthOfUserID(int length)
        {
            GlobalUtil.MaxLengthOfUserID = length;
        }
    }
}

namespace JustLib.NetworkDisk.Passive
{
    public class NDiskPassiveHandler : IIntegratedCustomizeHandler
    {
        public IFileOutter FileOutter { get; private set; }

        public void Initialize(IFileOutter fileOutter, object option)
        {
            this.FileOutter = fileOutter;
        }

        public bool CanHandle(int informationType)
        {
            // Declines every type in this stub, unlike JustLib, which claims its own network-disk
            // information types.
            return false;
        }

        public void HandleInformation(string sourceUserID, int informationType, byte[] info)
        {
        }
    }
}

namespace CCWin
{
    public static class MessageBoxEx
    {
        public static void Show(string text)
        {
            MessageBox.Show(text);
        }
    }
}

namespace CCWin.SkinControl
{
    public class ChatListSubItem
    {
        public enum UserStatus
        {
            Online
        }
    }
}
