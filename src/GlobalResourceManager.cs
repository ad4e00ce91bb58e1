/*
 * Turns on visual styles and GDI text rendering, which must be set before any window is created.
 */
using System.Windows.Forms;

namespace GG2014
{
    public static class GlobalResourceManager
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
