/*
 * Registers the HELICE+ command, which stops on AutoCAD versions below 18.1 and otherwise opens
 * the helix dialog modally, drawing the helix only when the dialog closes with OK. The active
 * drawing's Dimzin is set to 0 while the dialog and drawing run, then put back.
 */
using System;

using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;
using System.Windows.Forms.ComponentModel;


using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Hélices
{
    public sealed class Comandos
    {
        [CommandMethod("LorviTia", "HELICE+", CommandFlags.Modal)]
        static public void Hélice()
        {
            int VersiónMayor = Application.Version.Major;
            if (VersiónMayor < 18 || (VersiónMayor == 18 && Application.Version.Minor < 1))
            {
                // Majors below 18 get a plain Windows Forms message box; only version 18.0 reaches
                // the Autodesk task dialog below.
                if (Application.Version.Major < 18)
                {
                    MessageBox.Show("Se requiere como mínimo la versión de AutoCAD 2014.x64",
                        Properties.Resources.ProductName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Autodesk.Windows.TaskDialog TD = new Autodesk.Windows.TaskDialog();
                TD.WindowTitle = Properties.Resources.ProductName;
                TD.MainInstruction = "Se requiere como mínimo la versión de AutoCAD 2014.x64";
                TD.MainIcon = Autodesk.Windows.TaskDialogIcon.Error;
                TD.AllowDialogCancellation = true;
                TD.DefaultButton = 1;
                TD.Show(Application.MainWindow.Handle);
                return;
            }

	Database DWG = Application.DocumentManager.MdiActiveDocument.Database;
	// Kept so the drawing's own Dimzin value can be restored once the dialog and drawing finish.
	int Dimzin = DWG.Dimzin;
	DWG.Dimzin = 0;
	DlgHélices Hé = new DlgHélices();
            DialogResult? Resultado = Application.ShowModalDialog(Application.MainWindow.Handle, Hé, true);
            // A null result or any result other than OK, such as Cancel, skips drawing.
            if (Resultado == DialogResult.OK)
                Hé.DibujarHélice();
            DWG.Dimzin = Dimzin;
        }


    }

    /// <summary>
    /// Option sets for clockwise or counterclockwise turning, which dimension is given, and the
    /// helix shape.
    /// </summary>
    public enum Sentido { Horario, Antihorario };
    public enum Dimensión { Paso, Altura };
    public enum Tipo { Cilíndrica, Cónica, Esférica };
}
