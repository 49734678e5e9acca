// Sustituto (stand-in) de la API .NET de AutoCAD: espacio de nombres Autodesk.AutoCAD.EditorInput.
// No es AutoCAD: la línea de comandos es la consola; solo los miembros que usa el plug-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus { None = 5000, OK = 5100, Keyword = -5005, Cancel = -5002, Error = -5001 }

    public enum SamplerStatus { OK, NoChange, Cancel }

    public enum CursorType { NoSpecialCursor, Crosshair, RectangularCursor, RubberBand }

    [Flags]
    public enum UserInputControls { Default = 0, NullResponseAccepted = 8 }

    public sealed class KeywordCollection
    {
        private readonly List<string> mPalabras = new List<string>();
        public string Default { get; set; }
        public void Add(string palabra) { mPalabras.Add(palabra); }
        public void Clear() { mPalabras.Clear(); }

        // La palabra clave que empieza por lo escrito, o null
        internal string Buscar(string texto)
        {
            // Matching ignores case and accepts any prefix, unlike AutoCAD, where the keyword's
            // capital letters set the shortest accepted abbreviation.
            return mPalabras.FirstOrDefault(p => p.StartsWith(texto, StringComparison.OrdinalIgnoreCase));
        }
    }

    public abstract class PromptOptions
    {
        protected PromptOptions(string mensaje) { Message = mensaje; Keywords = new KeywordCollection(); }
        public string Message { get; set; }
        public KeywordCollection Keywords { get; private set; }
        public bool AllowNone { get; set; }
    }

    public sealed class PromptPointOptions : PromptOptions { public PromptPointOptions(string mensaje) : base(mensaje) { } }

    public sealed class PromptKeywordOptions : PromptOptions { public PromptKeywordOptions(string mensaje) : base(mensaje) { } }

    public sealed class PromptDistanceOptions : PromptOptions
    {
        public PromptDistanceOptions(string mensaje) : base(mensaje) { AllowZero = true; }
        public bool AllowNegative { get; set; }
        public bool AllowZero { get; set; }
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus estado, string texto) { Status = estado; StringResult = texto; }
        public PromptStatus Status { get; private set; }
        public string StringResult { get; private set; }
    }

    public sealed class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus estado, string texto, double valor) : base(estado, texto) { Value = valor; }
        public double Value { get; private set; }
    }

    public sealed class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus estado, Point3d valor) : base(estado, null) { Value = valor; }
        public Point3d Value { get; private set; }
    }

    public sealed class SelectionSet
    {
        private readonly ObjectId[] mIds;
        internal SelectionSet(ObjectId[] ids) { mIds = ids; }
        public ObjectId[] GetObjectIds() { return mIds; }
    }

    public sealed class PromptSelectionResult : PromptResult
    {
        internal PromptSelectionResult(PromptStatus estado, SelectionSet valor) : base(estado, null) { Value = valor; }
        public SelectionSet Value { get; private set; }
    }

    public sealed class JigPromptAngleOptions
    {
        public JigPromptAngleOptions(string mensaje) { Message = mensaje; }
        public string Message { get; set; }
        public double DefaultValue { get; set; }
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public CursorType Cursor { get; set; }
        public UserInputControls UserInputControls { get; set; }
    }

    public sealed class JigPrompts
    {
        /// <summary>
        /// Lee un ángulo en grados y lo da en radianes; vacío toma el valor por defecto si se admite
        /// </summary>
        public PromptDoubleResult AcquireAngle(JigPromptAngleOptions opciones)
        {
            while (true)
            {
                string línea = Editor.Solicitar(opciones.Message);
                double grados;
                if (línea == null)
                    return new PromptDoubleResult(PromptStatus.Cancel, null, 0.0);
                if (línea.Length == 0 && (opciones.UserInputControls & UserInputControls.NullResponseAccepted) != 0)
                    return new PromptDoubleResult(PromptStatus.OK, null, opciones.DefaultValue);
                // The text is always taken as degrees in invariant culture, and BasePoint and
                // Cursor are ignored. AutoCAD uses the drawing's angle units and can also take the
                // angle from the cursor.
                if (double.TryParse(línea, NumberStyles.Float, CultureInfo.InvariantCulture, out grados))
                    return new PromptDoubleResult(PromptStatus.OK, null, grados * Math.PI / 180.0);
                Console.Write("\nSe requiere un ángulo en grados.");
            }
        }
    }

    public abstract class EntityJig
    {
        protected EntityJig(Entity entidad) { Entity = entidad; }
        protected Entity Entity { get; private set; }
        protected internal abstract SamplerStatus Sampler(JigPrompts prompts);
        protected internal abstract bool Update();
    }

    public sealed class Editor
    {
        private readonly Database mBd;
        internal Editor(Database bd) { mBd = bd; }

        // Escribe la solicitud y lee una línea de la consola; null al acabarse la entrada. Antes, como la línea de
        // comandos de AutoCAD, atiende los mensajes pendientes de las ventanas: un cuadro oculto deja la pantalla
        internal static string Solicitar(string mensaje)
        {
            System.Windows.Forms.Application.DoEvents();
            Console.Write(mensaje);
            string línea = Console.ReadLine();
            return línea == null ? null : línea.Trim();
        }

        public void WriteMessage(string mensaje, params object[] argumentos)
        {
            Console.Write(argumentos.Length == 0 ? mensaje : string.Format(mensaje, argumentos));
        }

        public Matrix3d CurrentUserCoordinateSystem
        {
            get
            {
                Point3d origen = mBd.TileMode ? mBd.Ucsorg : mBd.Pucsorg;
                Vector3d ejeX = mBd.TileMode ? mBd.Ucsxdir : mBd.Pucsxdir;
                Vector3d ejeY = mBd.TileMode ? mBd.Ucsydir : mBd.Pucsydir;
                return Matrix3d.AlignCoordinateSystem(Point3d.Origin, new Vector3d(1, 0, 0), new Vector3d(0, 1, 0), new Vector3d(0, 0, 1),
                    origen, ejeX, ejeY, ejeX.CrossProduct(ejeY));
            }
            set
            {
                CoordinateSystem3d sc = value.CoordinateSystem3d;
                if (mBd.TileMode)
                {
                    mBd.Ucsorg = sc.Origin; mBd.Ucsxdir = sc.Xaxis; mBd.Ucsydir = sc.Yaxis;
                }
                else
                {
                    mBd.Pucsorg = sc.Origin; mBd.Pucsxdir = sc.Xaxis; mBd.Pucsydir = sc.Yaxis;
                }
            }
        }

        // Sin ventanas gráficas de espacio modelo: en una presentación, la actual es la del espacio papel
        public ObjectId CurrentViewportObjectId { get { return mBd.TileMode ? ObjectId.Null : mBd.PaperSpaceVportId; } }

        public PromptPointResult GetPoint(PromptPointOptions opciones)
        {
            while (true)
            {
                string línea = Solicitar(opciones.Message);
                if (línea == null)
                    return new PromptPointResult(PromptStatus.Cancel, Point3d.Origin);
                if (línea.Length == 0 && opciones.AllowNone)
                    return new PromptPointResult(PromptStatus.None, Point3d.Origin);
                // Only bare comma-separated coordinates are accepted, so relative (@) and polar
                // input, which AutoCAD takes, is rejected here.
                double[] v = Números(línea);
                if (v != null && (v.Length == 2 || v.Length == 3))
                    return new PromptPointResult(PromptStatus.OK, new Point3d(v[0], v[1], v.Length == 3 ? v[2] : 0.0));
                Console.Write("\nPunto no válido: escriba x,y[,z].");
            }
        }

        public PromptDoubleResult GetDistance(PromptDistanceOptions opciones)
        {
            while (true)
            {
                string línea = Solicitar(opciones.Message);
                if (línea == null)
                    return new PromptDoubleResult(PromptStatus.Cancel, null, 0.0);
                if (línea.Length == 0)
                {
                    if (opciones.AllowNone)
                        return new PromptDoubleResult(PromptStatus.None, null, 0.0);
                    continue;
                }
                string clave = opciones.Keywords.Buscar(línea);
                if (clave != null)
                    return new PromptDoubleResult(PromptStatus.Keyword, clave, 0.0);
                // A distance here is one typed number only, while AutoCAD can also take it from
                // two picked points.
                double[] v = Números(línea);
                if (v == null || v.Length != 1)
                    Console.Write("\nSe requiere una distancia numérica o una palabra clave.");
                else if (v[0] == 0.0 && !opciones.AllowZero)
                    Console.Write("\nEl valor debe ser distinto de cero.");
                else if (v[0] < 0.0 && !opciones.AllowNegative)
                    Console.Write("\nEl valor debe ser positivo.");
                else
                    return new PromptDoubleResult(PromptStatus.OK, null, v[0]);
            }
        }

        public PromptResult GetKeywords(PromptKeywordOptions opciones)
        {
            while (true)
            {
                string línea = Solicitar(opciones.Message);
                if (línea == null)
                    return new PromptResult(PromptStatus.Cancel, null);
                string clave = línea.Length == 0 ? opciones.Keywords.Default : opciones.Keywords.Buscar(línea);
                if (clave != null)
                    return new PromptResult(PromptStatus.OK, clave);
                Console.Write("\nPalabra clave no válida.");
            }
        }

        /// <summary>
        /// Designa objetos por sus rótulos (hexadecimales), separados por espacios o comas
        /// </summary>
        public PromptSelectionResult GetSelection()
        {
            // Objects are named by typed hexadecimal handles instead of being picked on screen,
            // and erased or non-entity handles are reported and skipped.
            string línea = Solicitar("\nDesignar objetos (rótulos): ");
            if (línea == null)
                return new PromptSelectionResult(PromptStatus.Cancel, null);
            List<ObjectId> ids = new List<ObjectId>();
            foreach (string rótulo in línea.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long valor;
                DBObject obj;
                if (long.TryParse(rótulo, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out valor) &&
                    mBd.Objetos.TryGetValue(valor, out obj) && obj is Entity && !obj.IsErased)
                    ids.Add(obj.ObjectId);
                else
                    Console.Write("\nNo se encuentra el objeto " + rótulo + ".");
            }
            if (ids.Count == 0)
                return new PromptSelectionResult(PromptStatus.Error, null);
            return new PromptSelectionResult(PromptStatus.OK, new SelectionSet(ids.ToArray()));
        }

        /// <summary>
        /// The sampler and Update each run once, whereas AutoCAD keeps sampling as the cursor moves
        /// until the input is accepted or cancelled.
        /// </summary>
        public PromptResult Drag(EntityJig jig)
        {
            SamplerStatus estado = jig.Sampler(new JigPrompts());
            if (estado == SamplerStatus.Cancel)
                return new PromptResult(PromptStatus.Cancel, null);
            if (estado == SamplerStatus.OK)
                jig.Update();
            return new PromptResult(PromptStatus.OK, null);
        }

        private static double[] Números(string texto)
        {
            string[] partes = texto.Split(',');
            double[] valores = new double[partes.Length];
            for (int i = 0; i < partes.Length; i++)
                if (!double.TryParse(partes[i], NumberStyles.Float, CultureInfo.InvariantCulture, out valores[i]))
                    return null;
            return valores;
        }
    }
}
