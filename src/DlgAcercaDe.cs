/*
 * Builds a fixed-size About box entirely in code. It has a label with the product name from
 * Resources and the running assembly's version, and one Aceptar button that closes the dialog with
 * OK.
 */
using System.Reflection;
using System.Windows.Forms;

namespace Hélices
{
    /// <summary>
    /// Cuadro "Acerca de": nombre y versión del producto
    /// </summary>
    public sealed class DlgAcercaDe : Form
    {
        private Label lbProducto;
        private Button btnAceptar;

        public DlgAcercaDe()
        {
            this.lbProducto = new System.Windows.Forms.Label();
            this.btnAceptar = new System.Windows.Forms.Button();
            // Layout is suspended while the controls are set up and resumed at the end, so the
            // form lays itself out once rather than after each property change.
            this.SuspendLayout();
            // 
            // lbProducto
            // 
            this.lbProducto.Location = new System.Drawing.Point(12, 12);
            this.lbProducto.Name = "lbProducto";
            this.lbProducto.Size = new System.Drawing.Size(260, 40);
            this.lbProducto.Text = Properties.Resources.ProductName + "\nVersión " + Assembly.GetExecutingAssembly().GetName().Version;
            // 
            // btnAceptar
            // 
            this.btnAceptar.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnAceptar.Location = new System.Drawing.Point(192, 60);
            this.btnAceptar.Name = "btnAceptar";
            this.btnAceptar.Size = new System.Drawing.Size(80, 23);
            this.btnAceptar.Text = "Aceptar";
            // 
            // DlgAcercaDe
            // 
            this.AcceptButton = this.btnAceptar;
            // The same button is both accept and cancel, so Enter and Escape both close the
            // dialog, and each returns DialogResult.OK.
            this.CancelButton = this.btnAceptar;
            this.ClientSize = new System.Drawing.Size(284, 95);
            this.Controls.Add(this.lbProducto);
            this.Controls.Add(this.btnAceptar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgAcercaDe";
            this.ShowInTaskbar = false;
            // CenterParent centres the box over its owner when it is shown with ShowDialog.
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Acerca de " + Properties.Resources.ProductName;
            this.ResumeLayout(false);
        }
    }
}
