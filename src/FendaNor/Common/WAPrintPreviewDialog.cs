/*
 * Defines a print preview dialog with one toolbar button hidden, and a pairing of a name with a
 * PrintType.
 */
using FendaNor.Common;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace FendaNor.Common
{
    public class WAPrintPreviewDialog : PrintPreviewDialog
    {

        /// <summary>
        /// The casts assume Controls[1] is a ToolStrip whose first item is a ToolStripButton.
        /// </summary>
        public WAPrintPreviewDialog() : base()
        {
            ((ToolStripButton)((ToolStrip)Controls[1]).Items[0]).Visible = false;
        }
    }
    public class PrintOption
    {
        public string PrintOptionName { get; set; }
        public PrintType PrintType { get; set; }
    }
}
