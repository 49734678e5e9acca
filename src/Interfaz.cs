using Autodisco = Autodesk.AutoCAD;
using Autodis = Autodesk.AutoCAD.DatabaseServices;
using Autodistance = Autodesk.AutoCAD.Geometry;
using Autodism = Autodesk.AutoCAD.Runtime;
using Autodice = Autodesk.AutoCAD.EditorInput;

namespace Hélices
{
  /// <summary>
  /// Métodos varios relacionados con la interfaz de usuario
  /// </summary>
  public sealed class Interfaz
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public Interfaz()
    {
    }

    /// <summary>
    /// Escribe un mensaje en la línea de comandos
    /// </summary>
    /// <param name="msj">Lo que desees escribir en la línea de comandos</param>
    public static void MostrarEnLíneaComando(string msj)
    {
      Autodice.Editor ed = Autodisco.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
      ed.WriteMessage(msj);
    }

    /// <summary>
    /// Convierte un punto en una cadena, con las unidades actuales del sistema y con una precisión a gusto
    /// </summary>
    /// <param name="pt">Punto a convertir</param>
    /// <param name="unidad">Unidad de trabajo</param>
    /// <param name="prec">Precisión a aplicar</param>
    /// <returns></returns>
    public static string PuntoEnCadena(Autodistance.Point3d pt, Autodism.DistanceUnitFormat unidad, int prec)
    {
      string x = Autodism.Converter.DistanceToString(pt.X, unidad, prec);
      string y = Autodism.Converter.DistanceToString(pt.Y, unidad, prec);
      string z = Autodism.Converter.DistanceToString(pt.Z, unidad, prec);
      return "(" + x + ", " + y + ", " + z + ")";
    }

    /// <summary>
    /// Convierte un punto en una cadena, con las unidades actuales y precisión del sistema
    /// </summary>
    /// <param name="pt">Punto a convertir</param>
    /// <returns></returns>
    public static string PuntoEnCadena(Autodistance.Point3d pt)
    {
      return PuntoEnCadena(pt, (Autodism.DistanceUnitFormat)(-1), -1);
    }

    /// <summary>
    /// Convierte un punto en una cadena, con las unidades actuales del sistema y con una precisión a gusto
    /// </summary>
    /// <param name="pt">Punto a convertir</param>
    /// <param name="unidad">Unidad de trabajo</param>
    /// <param name="prec">Precisión a aplicar</param>
    /// <returns></returns>
    public static string PuntoEnCadena(Autodistance.Point2d pt, Autodism.DistanceUnitFormat unidad, int prec)
    {
      string x = Autodism.Converter.DistanceToString(pt.X, unidad, prec);
      string y = Autodism.Converter.DistanceToString(pt.Y, unidad, prec);
      return "(" + x + ", " + y + ")";
    }

    /// <summary>
    /// Convierte un punto en una cadena, con las unidades actuales y precisión del sistema
    /// </summary>
    /// <param name="pt">Punto a convertir</param>
    /// <returns></returns>
    public static string PuntoEnCadena(Autodistance.Point2d pt)
    {
      return PuntoEnCadena(pt, (Autodism.DistanceUnitFormat)(-1), -1);
    }

    /// <summary>
    /// Convierte un vector en una cadena, con las unidades actuales del sistema y con una precisión a gusto
    /// </summary>
    /// <param name="v">Vector a convertir</param>
    /// <param name="unidad">Unidad de trabajo</param>
    /// <param name="prec">Precisión a aplicar</param>
    /// <returns></returns>
    public static string VectorEnCadena(Autodistance.Vector3d v, Autodism.DistanceUnitFormat unidad, int prec)
    {
      string x = Autodism.Converter.DistanceToString(v.X, unidad, prec);
      string y = Autodism.Converter.DistanceToString(v.Y, unidad, prec);
      string z = Autodism.Converter.DistanceToString(v.Z, unidad, prec);
      return "(" + x + ", " + y + ", " + z + ")";
    }

    /// <summary>
    /// Convierte un vector en una cadena, con las unidades actuales y precisión del sistema
    /// </summary>
    /// <param name="v">Vector a convertir</param>
    /// <returns></returns>
    public static string VectorEnCadena(Autodistance.Vector3d v)
    {
      return VectorEnCadena(v, (Autodism.DistanceUnitFormat)(-1), -1);
    }

    /// <summary>
    /// Convierte un vector en una cadena, con las unidades actuales del sistema y con una precisión a gusto
    /// </summary>
    /// <param name="v">Vector a convertir</param>
    /// <param name="unidad">Unidad de trabajo</param>
    /// <param name="prec">Precisión a aplicar</param>
    /// <returns></returns>
    public static string VectorEnCadena(Autodistance.Vector2d v, Autodism.DistanceUnitFormat unidad, int prec)
    {
      string x = Autodism.Converter.DistanceToString(v.X, unidad, prec);
      string y = Autodism.Converter.DistanceToString(v.Y, unidad, prec);
      return "(" + x + ", " + y + ")";
    }

    /// <summary>
    /// Convierte un vector en una cadena, con las unidades actuales y precisión del sistema
    /// </summary>
    /// <param name="v">Vector a convertir</param>
    /// <returns></returns>
    public static string VectorEnCadena(Autodistance.Vector2d v)
    {
      return VectorEnCadena(v, (Autodism.DistanceUnitFormat)(-1), -1);
    }

    /// <summary>
    /// Obtiene el nombre de la clase de un RXObject
    /// Devuelve el nombre de la clase o, si el RXObject es null, "<Ninguna clase>"
    /// </summary>
    /// <param name="obj">RXObject a evaluar</param>
    /// <returns></returns>
    public static string ObjEnCadenaClaseRx(Autodism.RXObject obj)
    {
      if (obj == null)
        return "<Ninguna clase>";
      Autodism.RXClass nombreClase = obj.GetRXClass();
      if (nombreClase == null)
        return "<Ninguna clase>";
      return nombreClase.Name;
    }

    /// <summary>
    /// Obtiene el nombre de la clase y el rótulo del objeto (campo Handle)
    /// </summary>
    /// <param name="obj">El objeto a evaluar</param>
    /// <returns></returns>
    public static string ObjEnCadenaClaseRxYRótulo(Autodis.DBObject obj)
    {
      return ObjEnCadenaClaseRx(obj) + "(" + obj.Handle.ToString() + ")";
    }


    /// <summary>
    /// Obtiene el nombre de la clase y el rótulo del objeto seleccionado (campo Handle)
    /// </summary>
    /// <param name="idObj">ObjectId del objeto a evaluar</param>
    /// <returns></returns>
    public static string ObjEnCadenaClaseRxYRótulo(Autodis.ObjectId idObj)
    {
      string cadena = "<Ninguna clase>";
      if (!idObj.IsNull)
      {
        Autodis.TransactionManager tm = idObj.Database.TransactionManager;
        using (Autodis.Transaction trans = tm.StartTransaction())
        {
          Autodis.DBObject obj = trans.GetObject(idObj, Autodis.OpenMode.ForRead, true);
          cadena = ObjEnCadenaClaseRxYRótulo(obj);
          trans.Commit();
        }
      }
      return cadena;
    }

    /// <summary>
    /// Devuelve una representación en cadena de un índice del color
    /// </summary>
    /// <param name="color">Índice del color</param>
    /// <param name="incluirEstándar">Indica si se mencionarán los colores estándar por su nombre en inglés</param>
    /// <returns></returns>
    public static string ÍndiceDeColorEnCadena(int color, bool incluirEstándar)
    {
      color = System.Math.Abs(color);
      if (color == 0)
        return "ByBlock";
      else if (color == 256)
        return "ByLayer";
      else if (incluirEstándar)
      {
        if (color == 1)
          return "1(red)";
        else if (color == 2)
          return "2(yellow)";
        else if (color == 3)
          return "3(green)";
        else if (color == 4)
          return "4(cyan)";
        else if (color == 5)
          return "5(blue)";
        else if (color == 6)
          return "6(magenta)";
        else if (color == 7)
          return "7(white)";
        else
          return color.ToString();
      }
      return color.ToString();
    }

    /// <summary>
    /// Obtiene el nombre de archivo de una base de datos concreta
    /// </summary>
    /// <param name="db">Base de datos</param>
    /// <returns></returns>
    public static string BaseDatosEnCadena(Autodis.Database db)
    {
      if (db == null)
        return "<Sin Database>";
      return db.Filename;
    }

    /// <summary>
    /// Solicita un valor del tipo Sí/No
    /// </summary>
    /// <param name="msj">Texto para la solicitud</param>
    /// <param name="pordef">Valor por defecto</param>
    /// <param name="respuesta">Respuesta que se ha dado</param>
    /// <returns></returns>
    public static Autodice.PromptStatus SolicitarSíNo(string msj, bool pordef, out bool respuesta)
    {
      Autodice.Editor ed = Autodisco.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
      respuesta = false;
      string cadRespuesta = pordef ? "Si" : "No";
      Autodice.PromptKeywordOptions promptOp = new Autodice.PromptKeywordOptions(msj);
      promptOp.Keywords.Add("Si");
      promptOp.Keywords.Add("No");
      promptOp.Keywords.Default = cadRespuesta;
      Autodice.PromptResult pr = ed.GetKeywords(promptOp);
      if (pr.Status == Autodice.PromptStatus.OK && pr.StringResult == "Si")
        respuesta = true;

      return pr.Status;
    }

    /// <summary>
    /// Consigue el conjunto de selección del usuario, evitando al abortada
    /// </summary>
    /// <param name="conjSel">Conjunto de selección</param>
    /// <returns></returns>
    public static bool ObtenerConjSelUsuario(out Autodis.ObjectIdCollection conjSel)
    {
      conjSel = null;
      Autodice.Editor ed = Autodisco.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
      Autodice.PromptSelectionResult resul = ed.GetSelection();
      if (resul.Status != Autodice.PromptStatus.OK)
        return false;
      conjSel = new Autodis.ObjectIdCollection(resul.Value.GetObjectIds());
      return true;
    }
  }
}
