/*
 * Shows one CEF browser control that fills the form and opens a fixed local page when the form is
 * built.
 */
using System.Windows.Forms;
using Xilium.CefGlue.WindowsForms;

namespace Cef3Process
{
    public partial class BrowserForm : Form
    {
        private CefWebBrowser web_view;

        public BrowserForm()
        {
            InitializeComponent();

            web_view = new CefWebBrowser();
            web_view.StartUrl = @"http://localhost:4088/class-room.html#uid=7";
            // Fill docking keeps the browser sized to the form's client area.
            web_view.Dock = System.Windows.Forms.DockStyle.Fill;

            this.Controls.Add(this.web_view);
        }
    }
}
