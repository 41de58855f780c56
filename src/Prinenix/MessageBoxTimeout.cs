using System.Windows.Forms;

namespace Prinenix
{
    /// <summary>
    /// A message box that closes by itself when the time is up, unless the user closed it first.
    /// </summary>
    internal static class MessageBoxTimeout
    {
        public static DialogResult Show(int milliseconds, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options)
        {
            using (Timer timer = new Timer())
            {
                timer.Interval = milliseconds;
                timer.Tick += delegate
                {
                    timer.Stop();
                    // The open box is a form whose Text is the caption.
                    foreach (Form form in Application.OpenForms)
                    {
                        if (form.Text == caption)
                        {
                            form.Close();
                            break;
                        }
                    }
                };
                timer.Start();
                return MessageBox.Show(text, caption, buttons, icon, defaultButton, options);
            }
        }
    }
}
