using AcAp = Autodesk.AutoCAD.ApplicationServices;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcEd = Autodesk.AutoCAD.EditorInput;

namespace Hélices
{
  /// <summary>
  /// Facilita el manejo de transacciones
  /// </summary>
  public sealed class Transacción : System.IDisposable
  {
    /// <summary>
    /// Objetos de las transacciones
    /// </summary>
    private AcDb.Database m_db;
    private AcDb.Transaction m_trans;

    /// <summary>
    /// Constructor para la base de datos activa
    /// </summary>
    public Transacción()
    {
      m_db = AcAp.Application.DocumentManager.MdiActiveDocument.Database;
    }

    /// <summary>
    /// Constructor para una base de datos específica
    /// </summary>
    /// <param name="db">Base de datos a asociar</param>
    public Transacción(AcDb.Database db)
    {
      m_db = db;
    }

    /// <summary>
    /// Destructor
    /// </summary>
    ~Transacción()
    {
      // The transaction is a managed object, so the finalizer does nothing with it.
      Dispose(false);
    }

    /// <summary>
    /// Implementación de IDisposable
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    private void Dispose(bool eliminar)
    {
      // m_trans is null after Completar or Abortar. Disposing only affects a transaction still
      // open, and AutoCAD aborts a transaction disposed without a commit.
      if (eliminar && m_trans != null)
        m_trans.Dispose();
    }

    /// <summary>
    /// Métodos para el manejo manual de las transacciones
    /// </summary>
    public void Iniciar()
    {
      // Must be called before trans or any helper below, all of which use m_trans.
      m_trans = m_db.TransactionManager.StartTransaction();
    }

    public void Completar()
    {
      m_trans.Commit();
      m_trans = null;
    }

    public void Abortar()
    {
      m_trans.Abort();
      m_trans = null;
    }

    /// <summary>
    /// Acceso a la transacción interna
    /// </summary>
    public AcDb.Transaction trans { get { return m_trans; } }

    /// <summary>
    /// Acceso a la base de datos asociada
    /// </summary>
    public AcDb.Database bdatos { get { return m_db; } }

    /// <summary>
    /// Comprueba la existencia de un símbolo en una tabla específica
    /// </summary>
    /// <param name="tipoClase">Tipo de la tabla</param>
    /// <param name="nombre">Nombre del símbolo</param>
    /// <returns></returns>
    public bool ExisteSímboloEnTabla(System.Type tipoClase, string nombre)
    {
      // ObjectId de la tabla
      AcDb.ObjectId objIdTabla = App.Support.CadEntityHelper.GetTableIdForType(tipoClase, m_db);
      // Referencia a la tabla
      AcDb.SymbolTable tabla = (AcDb.SymbolTable)m_trans.GetObject(objIdTabla, AcDb.OpenMode.ForRead);
      return tabla.Has(nombre);
    }

    /// <summary>
    /// Añade un nuevo registro de símbolos a la tabla correspondiente
    /// </summary>
    /// <param name="nuevoReg">El nuevo registro a añadir</param>
    public void AñadirNuevoRegSímbolo(AcDb.SymbolTableRecord nuevoReg)
    {
      // The table is chosen from the record's runtime type, so the record decides where it is
      // added.
      AcDb.ObjectId objIdTabla = App.Support.CadEntityHelper.GetTableIdForType(nuevoReg.GetType(), m_db);
      AcDb.SymbolTable tbl = (AcDb.SymbolTable)m_trans.GetObject(objIdTabla, AcDb.OpenMode.ForWrite);
      tbl.Add(nuevoReg);
      m_trans.AddNewlyCreatedDBObject(nuevoReg, true);
    }

    /// <summary>
    /// Si el registro de bloques con el nombre especificado ya existe como símbolo, lo borra y lo recrea.
    /// Si no existe, lo crea.
    /// Devuelve el registro de bloques resultante.
    /// </summary>
    /// <param name="nombre">Nombre del bloque</param>
    /// <returns></returns>
    public AcDb.BlockTableRecord DefinirNuevoBloque(string nombre)
    {
      AcDb.BlockTableRecord bloque = null;

      // Acceso a la tabla de bloques
      AcDb.BlockTable tablaBloq = (AcDb.BlockTable)m_trans.GetObject(m_db.BlockTableId, AcDb.OpenMode.ForWrite);
      
      // An existing block keeps its record and ObjectId and only its contents are erased, so
      // references to it stay attached. Either way the record returned is open for write.
      if (tablaBloq.Has(nombre))
      {
        // Si el bloque ya existe, se borra
        bloque = (AcDb.BlockTableRecord)m_trans.GetObject(tablaBloq[nombre], AcDb.OpenMode.ForWrite);
        AcDb.DBObject objAnidado = null;
        foreach (AcDb.ObjectId idEnt in bloque)
        {
          objAnidado = m_trans.GetObject(idEnt, AcDb.OpenMode.ForWrite);
          if (objAnidado != null)
            objAnidado.Erase(true);
        }
      }
      else
      {
        // Si no, se crea
        bloque = new AcDb.BlockTableRecord();
        bloque.Name = nombre;
        tablaBloq.Add(bloque);
        m_trans.AddNewlyCreatedDBObject(bloque, true);
      }
      return bloque;
    }

    /// <summary>
    /// Define un nuevo bloque pero sin nombre
    /// Devuelve el registro de bloque resultante
    /// </summary>
    /// <returns></returns>
    public AcDb.BlockTableRecord DefinirBloqueSinNombre()
    {
      AcDb.BlockTableRecord bloque = null;
      // Acceso a la tabla de bloques
      AcDb.BlockTable tablaBloq = (AcDb.BlockTable)m_trans.GetObject(m_db.BlockTableId, AcDb.OpenMode.ForWrite);
      // Creo el bloque
      bloque = new AcDb.BlockTableRecord();
      // The name comes from the string pool.
      bloque.Name = App.Support.StringPool.DecodeString(4159);
      tablaBloq.Add(bloque);
      m_trans.AddNewlyCreatedDBObject(bloque, true);
      return bloque;
    }

    /// <summary>
    /// Convierte el objectId del simbolo en su nombre
    /// </summary>
    /// <param name="id">ObjectId del símbolo a convertir</param>
    /// <returns></returns>
    public string IdSímboloEnNombre(AcDb.ObjectId id)
    {
      string nombre = null;
      AcDb.DBObject obj = m_trans.GetObject(id, AcDb.OpenMode.ForRead);
      AcDb.SymbolTableRecord regSímbolo = obj as AcDb.SymbolTableRecord;
      if (regSímbolo != null)
        nombre = regSímbolo.Name;
      // Null when the id is not a symbol table record.
      return nombre;
    }

    /// <summary>
    /// Comprueba si algún objeto está en una capa bloqueada
    /// </summary>
    /// <param name="ent">Entidad a comprobar</param>
    /// <param name="mensaje">Indica mostrar el mensaje</param>
    /// <returns></returns>
    public bool EstáEnCapaBloqueada(AcDb.Entity ent, bool mensaje)
    {
      AcDb.LayerTableRecord capa = (AcDb.LayerTableRecord)m_trans.GetObject(ent.LayerId, AcDb.OpenMode.ForRead);
      if (mensaje && capa.IsLocked)
      {
        AcEd.Editor ed = AcAp.Application.DocumentManager.MdiActiveDocument.Editor;
        ed.WriteMessage(App.Support.StringPool.DecodeString(4164));
      }
      // The lock state is returned whether or not the message was shown.
      return capa.IsLocked;
    }

    /// <summary>
    /// Recopila los ObjetId de los bloques que hay o no en la tabla
    /// </summary>
    /// <param name="excluirEmEp">Indica no incluir los que están en el EP</param>
    /// <param name="excluirRefX">Indica no incluir las refX</param>
    /// <param name="excluirRefXAnidadas">Indica no incluir las refX anidadas</param>
    /// <param name="excluirSinNombre">Indica no incluir los bloques sin nombre</param>
    /// <returns></returns>
    public AcDb.ObjectIdCollection RecopilarBloques(bool excluirEmEp, bool excluirRefX,
      bool excluirRefXAnidadas, bool excluirSinNombre)
    {
      AcDb.BlockTable tablaBloq = (AcDb.BlockTable)m_trans.GetObject(m_db.BlockTableId, AcDb.OpenMode.ForRead);
      AcDb.ObjectIdCollection coleccBloq = new AcDb.ObjectIdCollection();
      AcDb.BlockTableRecord tablaBloqRegistro = null;
      foreach (AcDb.ObjectId idEnt in tablaBloq)
      {
        tablaBloqRegistro = (AcDb.BlockTableRecord)m_trans.GetObject(idEnt, AcDb.OpenMode.ForRead);
        if (excluirEmEp && tablaBloqRegistro.IsLayout)
          continue;
        // Dependent records are those coming from external references, including nested ones.
        if (excluirRefXAnidadas && tablaBloqRegistro.IsDependent)
          continue;
        if (excluirRefX && (tablaBloqRegistro.IsFromExternalReference || tablaBloqRegistro.IsFromOverlayReference))
          continue;
        // A record is kept only if it passes every requested exclusion.
        if (excluirSinNombre && tablaBloqRegistro.IsAnonymous)
          continue;

        // Se añade si ha pasado todos los controles
        coleccBloq.Add(idEnt);
      }
      return coleccBloq;
    }

    /// <summary>
    /// Recopila los ObjetId de las presentaciones que hay en la tabla
    /// </summary>
    /// <returns></returns>
    public AcDb.ObjectIdCollection RecopilarPresentaciones()
    {
      AcDb.BlockTable tablaBloq = (AcDb.BlockTable)m_trans.GetObject(m_db.BlockTableId, AcDb.OpenMode.ForRead);
      AcDb.ObjectIdCollection coleccBloq = new AcDb.ObjectIdCollection();
      AcDb.BlockTableRecord tablaBloqRegistro = null;
      foreach (AcDb.ObjectId idEnt in tablaBloq)
      {
        tablaBloqRegistro = (AcDb.BlockTableRecord)m_trans.GetObject(idEnt, AcDb.OpenMode.ForRead);
        if (!tablaBloqRegistro.IsLayout)
          continue;

        // Se añade si ha pasado todos los controles
        coleccBloq.Add(idEnt);
      }
      return coleccBloq;
    }
  }
}
