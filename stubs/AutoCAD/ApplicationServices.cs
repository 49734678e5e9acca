// Sustituto (stand-in) de la API .NET de AutoCAD: Autodesk.AutoCAD.ApplicationServices y las ventanas
// (Autodesk.AutoCAD.Windows, Autodesk.Windows, Autodesk.Internal.Windows). No es AutoCAD: un solo documento
// con su dibujo en memoria; los cuadros de diálogo son los reales de Windows Forms.
using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public sealed class Document
    {
        internal Document()
        {
            Database = new Database();
            Editor = new Editor(Database);
        }

        public Database Database { get; private set; }
        public Editor Editor { get; private set; }
    }

    public sealed class DocumentCollection
    {
        internal DocumentCollection() { MdiActiveDocument = new Document(); }
        public Document MdiActiveDocument { get; private set; }
    }

    public static class Application
    {
        private static readonly DocumentCollection mDocumentos = new DocumentCollection();
        private static readonly Windows.Window mVentana = new Windows.Window();

        public static DocumentCollection DocumentManager { get { return mDocumentos; } }

        // La versión que comprueba el plug-in; una prueba puede cambiarla
        public static Version Version { get; internal set; } = new Version(18, 1);

        public static Windows.Window MainWindow { get { return mVentana; } }

        /// <summary>
        /// The owner handle and the persist flag are ignored here. In AutoCAD, persist keeps the
        /// dialog's size and position between showings, which this stub never does.
        /// </summary>
        public static DialogResult ShowModalDialog(IntPtr propietario, Form formulario, bool persistir) { return Mostrar(null, formulario); }

        public static DialogResult ShowModalDialog(IWin32Window propietario, Form formulario) { return Mostrar(propietario, formulario); }

        // Mono cierra el cuadro modal en cuanto un botón le da su DialogResult, antes del manejador Click del cuadro.
        // En AutoCAD el cuadro sigue abierto si ese manejador lo deja en None: aquí se vuelve a mostrar donde estaba
        private static DialogResult Mostrar(IWin32Window propietario, Form formulario)
        {
            bool rechazado = false;
            Action<Control> vigilar = null;
            vigilar = padre =>
            {
                foreach (Control control in padre.Controls)
                {
                    Button botón = control as Button;
                    if (botón != null && botón.DialogResult != DialogResult.None)
                        botón.Click += (s, e) => rechazado = formulario.DialogResult == DialogResult.None;
                    vigilar(control);
                }
            };
            vigilar(formulario);

            DialogResult resultado;
            do
            {
                rechazado = false;
                resultado = formulario.ShowDialog(propietario);
                formulario.StartPosition = FormStartPosition.Manual;
            } while (rechazado);
            return resultado;
        }

        public static object GetSystemVariable(string nombre)
        {
            return mDocumentos.MdiActiveDocument.Database.VariablesVista[nombre.ToUpperInvariant()];
        }
    }
}

namespace Autodesk.AutoCAD.Windows
{
    public sealed class Window
    {
        // No hay ventana principal de AutoCAD
        public IntPtr Handle { get { return IntPtr.Zero; } }
    }
}

namespace Autodesk.Windows
{
    public enum TaskDialogIcon { None, Information, Warning, Error, Shield }

    /// <summary>
    /// El cuadro de tareas se escribe en la consola y responde con el botón por defecto
    /// </summary>
    public sealed class TaskDialog
    {
        public string WindowTitle { get; set; }
        public string MainInstruction { get; set; }
        public TaskDialogIcon MainIcon { get; set; }
        public bool AllowDialogCancellation { get; set; }
        public int DefaultButton { get; set; }

        public int Show(IntPtr propietario)
        {
            Console.Write("\n[" + WindowTitle + "] " + MainInstruction + "\n");
            return DefaultButton;
        }
    }
}

namespace Autodesk.Internal.Windows
{
    public class ControlToolTip : ToolTip { }
}
