using AcAp = Autodesk.AutoCAD.ApplicationServices;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcGe = Autodesk.AutoCAD.Geometry;
using AcRx = Autodesk.AutoCAD.Runtime;
using AcEd = Autodesk.AutoCAD.EditorInput;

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
      // This requires an active document, and the message appears only on that document's command
      // line.
      AcEd.Editor ed = AcAp.Application.DocumentManager.MdiActiveDocument.Editor;
      ed.WriteMessage(msj);
    }

    /// <summary>
    /// Convierte un punto en una cadena, con las unidades actuales del sistema y con una precisión a gusto
    /// </summary>
    /// <param name="pt">Punto a convertir</param>
    /// <param name="unidad">Unidad de trabajo</param>
    /// <param name="prec">Precisión a aplicar</param>
    /// <returns></returns>
    public static string PuntoEnCadena(AcGe.Point3d pt, AcRx.DistanceUnitFormat unidad, int prec)
    {
      string x = AcRx.Converter.DistanceToString(pt.X, unidad, prec);
      string y = AcRx.Converter.DistanceToString(pt.Y, unidad, prec);
      string z = AcRx.Converter.DistanceToString(pt.Z, unidad, prec);
      // Output looks like "(1.0000, 2.0000, 3.0000)", with each coordinate formatted separately.
      return "(" + x + ", " + y + ", " + z + ")";
    }

    /// <summary>
    /// Convierte un punto en una cadena, con las unidades actuales y precisión del sistema
    /// </summary>
    /// <param name="pt">Punto a convertir</param>
    /// <returns></returns>
    public static string PuntoEnCadena(AcGe.Point3d pt)
    {
      // Current units with precision -1 defer to the drawing's own unit and precision settings, as
      // the summary states.
      return PuntoEnCadena(pt, AcRx.DistanceUnitFormat.Current, -1);
    }

    /// <summary>
    /// Convierte un punto en una cadena, con las unidades actuales del sistema y con una precisión a gusto
    /// </summary>
    /// <param name="pt">Punto a convertir</param>
    /// <param name="unidad">Unidad de trabajo</param>
    /// <param name="prec">Precisión a aplicar</param>
    /// <returns></returns>
    public static string PuntoEnCadena(AcGe.Point2d pt, AcRx.DistanceUnitFormat unidad, int prec)
    {
      string x = AcRx.Converter.DistanceToString(pt.X, unidad, prec);
      string y = AcRx.Converter.DistanceToString(pt.Y, unidad, prec);
      return "(" + x + ", " + y + ")";
    }

    /// <summary>
    /// Convierte un punto en una cadena, con las unidades actuales y precisión del sistema
    /// </summary>
    /// <param name="pt">Punto a convertir</param>
    /// <returns></returns>
    public static string PuntoEnCadena(AcGe.Point2d pt)
    {
      return PuntoEnCadena(pt, AcRx.DistanceUnitFormat.Current, -1);
    }

    /// <summary>
    /// Convierte un vector en una cadena, con las unidades actuales del sistema y con una precisión a gusto
    /// </summary>
    /// <param name="v">Vector a convertir</param>
    /// <param name="unidad">Unidad de trabajo</param>
    /// <param name="prec">Precisión a aplicar</param>
    /// <returns></returns>
    public static string VectorEnCadena(AcGe.Vector3d v, AcRx.DistanceUnitFormat unidad, int prec)
    {
      string x = AcRx.Converter.DistanceToString(v.X, unidad, prec);
      string y = AcRx.Converter.DistanceToString(v.Y, unidad, prec);
      string z = AcRx.Converter.DistanceToString(v.Z, unidad, prec);
      return "(" + x + ", " + y + ", " + z + ")";
    }

    /// <summary>
    /// Convierte un vector en una cadena, con las unidades actuales y precisión del sistema
    /// </summary>
    /// <param name="v">Vector a convertir</param>
    /// <returns></returns>
    public static string VectorEnCadena(AcGe.Vector3d v)
    {
      return VectorEnCadena(v, AcRx.DistanceUnitFormat.Current, -1);
    }

    /// <summary>
    /// Convierte un vector en una cadena, con las unidades actuales del sistema y con una precisión a gusto
    /// </summary>
    /// <param name="v">Vector a convertir</param>
    /// <param name="unidad">Unidad de trabajo</param>
    /// <param name="prec">Precisión a aplicar</param>
    /// <returns></returns>
    public static string VectorEnCadena(AcGe.Vector2d v, AcRx.DistanceUnitFormat unidad, int prec)
    {
      string x = AcRx.Converter.DistanceToString(v.X, unidad, prec);
      string y = AcRx.Converter.DistanceToString(v.Y, unidad, prec);
      return "(" + x + ", " + y + ")";
    }

    /// <summary>
    /// Convierte un vector en una cadena, con las unidades actuales y precisión del sistema
    /// </summary>
    /// <param name="v">Vector a convertir</param>
    /// <returns></returns>
    public static string VectorEnCadena(AcGe.Vector2d v)
    {
      return VectorEnCadena(v, AcRx.DistanceUnitFormat.Current, -1);
    }

    /// <summary>
    /// Obtiene el nombre de la clase de un RXObject
    /// Devuelve el nombre de la clase o, si el RXObject es null, "<Ninguna clase>"
    /// </summary>
    /// <param name="obj">RXObject a evaluar</param>
    /// <returns></returns>
    public static string ObjEnCadenaClaseRx(AcRx.RXObject obj)
    {
      if (obj == null)
        return "<Ninguna clase>";
      AcRx.RXClass nombreClase = obj.GetRXClass();
      // GetRXClass can yield null, which gets the same placeholder as a null object.
      if (nombreClase == null)
        return "<Ninguna clase>";
      return nombreClase.Name;
    }

    /// <summary>
    /// Obtiene el nombre de la clase y el rótulo del objeto (campo Handle)
    /// </summary>
    /// <param name="obj">El objeto a evaluar</param>
    /// <returns></returns>
    public static string ObjEnCadenaClaseRxYRótulo(AcDb.DBObject obj)
    {
      // obj must not be null: the class-name helper tolerates null, but Handle is read directly
      // here.
      return ObjEnCadenaClaseRx(obj) + "(" + obj.Handle.ToString() + ")";
    }


    /// <summary>
    /// Obtiene el nombre de la clase y el rótulo del objeto seleccionado (campo Handle)
    /// </summary>
    /// <param name="idObj">ObjectId del objeto a evaluar</param>
    /// <returns></returns>
    public static string ObjEnCadenaClaseRxYRótulo(AcDb.ObjectId idObj)
    {
      // A null id returns this placeholder without starting any transaction.
      string cadena = "<Ninguna clase>";
      if (!idObj.IsNull)
      {
        // The id's own database supplies the transaction manager, so ids from databases other than
        // the active document work as well.
        AcDb.TransactionManager tm = idObj.Database.TransactionManager;
        using (AcDb.Transaction trans = tm.StartTransaction())
        {
          // Passing true for openErased lets an id of an erased object still report its class and
          // handle instead of throwing.
          AcDb.DBObject obj = trans.GetObject(idObj, AcDb.OpenMode.ForRead, true);
          cadena = ObjEnCadenaClaseRxYRótulo(obj);
          // Nothing is modified, so committing only closes the transaction; an uncommitted
          // transaction would be aborted when disposed.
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
      // Negative indices are folded to their absolute value, so -1 gives "1" or "1(red)" just like
      // 1.
      color = System.Math.Abs(color);
      // 0 and 256 are always named, whatever incluirEstándar says, because they are checked first.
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
      // Any index outside 1..7, or any index when incluirEstándar is false, comes out as the bare
      // number, e.g. 42 gives "42".
      return color.ToString();
    }

    /// <summary>
    /// Obtiene el nombre de archivo de una base de datos concreta
    /// </summary>
    /// <param name="db">Base de datos</param>
    /// <returns></returns>
    public static string BaseDatosEnCadena(AcDb.Database db)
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
    public static AcEd.PromptStatus SolicitarSíNo(string msj, bool pordef, out bool respuesta)
    {
      AcEd.Editor ed = AcAp.Application.DocumentManager.MdiActiveDocument.Editor;
      // The out value is assigned before prompting, so a cancelled or failed prompt reports false
      // even when pordef is true.
      respuesta = false;
      string cadRespuesta = pordef ? "Si" : "No";
      AcEd.PromptKeywordOptions promptOp = new AcEd.PromptKeywordOptions(msj);
      promptOp.Keywords.Add("Si");
      promptOp.Keywords.Add("No");
      // Pressing Enter returns this default keyword, and the check below turns it into the
      // matching boolean.
      promptOp.Keywords.Default = cadRespuesta;
      AcEd.PromptResult pr = ed.GetKeywords(promptOp);
      // The comparison must use exactly the same spelling as the keyword added above ("Si",
      // without an accent), or a yes answer would read as false.
      if (pr.Status == AcEd.PromptStatus.OK && pr.StringResult == "Si")
        respuesta = true;

      return pr.Status;
    }

    /// <summary>
    /// Consigue el conjunto de selección del usuario, evitando al abortada
    /// </summary>
    /// <param name="conjSel">Conjunto de selección</param>
    /// <returns></returns>
    public static bool ObtenerConjSelUsuario(out AcDb.ObjectIdCollection conjSel)
    {
      // conjSel stays null whenever false is returned, so callers must check the result before
      // using it.
      conjSel = null;
      AcEd.Editor ed = AcAp.Application.DocumentManager.MdiActiveDocument.Editor;
      AcEd.PromptSelectionResult resul = ed.GetSelection();
      if (resul.Status != AcEd.PromptStatus.OK)
        return false;
      // The ids are copied into a collection owned by the caller, separate from the prompt result.
      conjSel = new AcDb.ObjectIdCollection(resul.Value.GetObjectIds());
      return true;
    }
  }
}
