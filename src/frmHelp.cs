/*
 * A fixed help dialog whose controls InitializeComponent builds.
 */
using System.Windows.Forms;

namespace FA_Analysis_Tool
{
    public partial class frmHelp : Form
    {
        public frmHelp()
        {
            InitializeComponent();
        }
    }
}
