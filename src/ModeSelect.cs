/*
 * An empty Windows Forms form with no controls or behaviour.
 */
using System.Windows.Forms;

namespace WindowsFormsApplication1
{
    public class ModeSelect : Form
    {
        public ModeSelect()
        {
        }
    }
}
