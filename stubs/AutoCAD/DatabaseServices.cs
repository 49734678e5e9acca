// Sustituto (stand-in) de la API .NET de AutoCAD: espacio de nombres Autodesk.AutoCAD.DatabaseServices.
// No es AutoCAD: el dibujo se guarda en memoria, con solo los miembros que usa el plug-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead, ForWrite, ForNotify }

    public struct Handle
    {
        private readonly long mValor;
        public Handle(long valor) { mValor = valor; }
        public long Value { get { return mValor; } }
        public override string ToString() { return mValor.ToString("X"); }
    }

    public struct ObjectId
    {
        internal readonly DBObject Objeto;
        internal ObjectId(DBObject objeto) { Objeto = objeto; }

        public static ObjectId Null { get { return new ObjectId(); } }
        public bool IsNull { get { return Objeto == null; } }
        public Database Database { get { return IsNull ? null : Objeto.Database; } }

        public static bool operator ==(ObjectId a, ObjectId b) { return a.Objeto == b.Objeto; }
        public static bool operator !=(ObjectId a, ObjectId b) { return a.Objeto != b.Objeto; }
        public override bool Equals(object obj) { return obj is ObjectId && this == (ObjectId)obj; }
        public override int GetHashCode() { return IsNull ? 0 : Objeto.GetHashCode(); }
    }

    public class ObjectIdCollection : Collection<ObjectId>
    {
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) : base(new List<ObjectId>(ids)) { }
    }

    /// <summary>
    /// A pair here holds only the copy's id and the cloned flag, while AutoCAD's IdPair also gives
    /// the source id as Key.
    /// </summary>
    public sealed class IdPair
    {
        internal IdPair(ObjectId valor, bool clonado) { Value = valor; IsCloned = clonado; }
        public ObjectId Value { get; private set; }
        public bool IsCloned { get; private set; }
    }

    public sealed class IdMapping : IEnumerable<IdPair>
    {
        internal readonly List<IdPair> Pares = new List<IdPair>();
        public IEnumerator<IdPair> GetEnumerator() { return Pares.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class DBObject : RXObject, IDisposable
    {
        // Lista del propietario (tabla o bloque) que guarda este objeto
        internal IList<ObjectId> ListaPropietario;

        public Database Database { get; internal set; }
        public ObjectId ObjectId { get; internal set; }
        public Handle Handle { get; internal set; }
        public bool IsErased { get; private set; }

        public void Erase(bool borrar) { IsErased = borrar; }
        /// <summary>
        /// Disposing does nothing in this stub. In AutoCAD it closes an object opened outside a
        /// transaction or frees one that was never added to a database.
        /// </summary>
        public void Dispose() { }

        public override object Clone()
        {
            DBObject copia = (DBObject)base.Clone();
            copia.Database = null;
            copia.ObjectId = ObjectId.Null;
            copia.Handle = new Handle();
            copia.ListaPropietario = null;
            copia.IsErased = false;
            return copia;
        }

        // Deshace el alta del objeto en su base de datos (transacción abortada)
        internal void Quitar()
        {
            if (ListaPropietario != null)
                ListaPropietario.Remove(ObjectId);
            IsErased = true;
        }
    }

    internal sealed class Viewport : DBObject { }

    public abstract class Entity : DBObject
    {
        public ObjectId LayerId { get; set; }
        public int ColorIndex { get; set; } = 256;

        /// <summary>
        /// Only the layer and color are set here, and the layer comes from the active document.
        /// AutoCAD also sets linetype, linetype scale, lineweight and other defaults.
        /// </summary>
        public void SetDatabaseDefaults()
        {
            LayerId = Application.DocumentManager.MdiActiveDocument.Database.CapaActual;
            ColorIndex = 256;
        }

        public abstract void TransformBy(Matrix3d transformación);

        // Geometría en texto, para el listado del arranque
        internal abstract string Describir();
    }

    public class Spline : Entity
    {
        internal Point3dCollection PuntosAjuste = new Point3dCollection();

        /// <summary>
        /// The tangents, order and fit tolerance are ignored and only the fit points are kept, so
        /// no curve is computed, unlike AutoCAD.
        /// </summary>
        public Spline(Point3dCollection puntosAjuste, Vector3d tangenteInicial, Vector3d tangenteFinal, int orden, double toleranciaAjuste)
        {
            foreach (Point3d pt in puntosAjuste)
                PuntosAjuste.Add(pt);
        }

        public override void TransformBy(Matrix3d transformación)
        {
            for (int i = 0; i < PuntosAjuste.Count; i++)
                PuntosAjuste[i] = PuntosAjuste[i].TransformBy(transformación);
        }

        public override object Clone()
        {
            Spline copia = (Spline)base.Clone();
            copia.PuntosAjuste = new Point3dCollection();
            foreach (Point3d pt in PuntosAjuste)
                copia.PuntosAjuste.Add(pt);
            return copia;
        }

        internal override string Describir()
        {
            return PuntosAjuste.Count + " puntos de ajuste: " + string.Join(" ", PuntosAjuste.Select(p => p.ToString()));
        }
    }

    public class DBPoint : Entity
    {
        public DBPoint(Point3d posición) { Position = posición; }
        public Point3d Position { get; set; }
        public override void TransformBy(Matrix3d transformación) { Position = Position.TransformBy(transformación); }
        internal override string Describir() { return "posición " + Position; }
    }

    public class Ray : Entity
    {
        private Vector3d mDirección = new Vector3d(1, 0, 0);
        public Point3d BasePoint { get; set; }
        public Vector3d UnitDir { get { return mDirección; } set { mDirección = value.GetNormal(); } }

        public override void TransformBy(Matrix3d transformación)
        {
            BasePoint = BasePoint.TransformBy(transformación);
            UnitDir = UnitDir.TransformBy(transformación);
        }

        internal override string Describir() { return "punto base " + BasePoint + " dirección " + UnitDir; }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        public bool IsLocked { get; set; }
    }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        internal readonly List<ObjectId> Entidades = new List<ObjectId>();

        public bool IsLayout { get { return Name.StartsWith("*Model_Space", StringComparison.OrdinalIgnoreCase) || Name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase); } }
        public bool IsAnonymous { get { return Name.StartsWith("*") && !IsLayout; } }
        public bool IsDependent { get { return Name.Contains("|"); } }
        public bool IsFromExternalReference { get; set; }
        public bool IsFromOverlayReference { get; set; }

        public ObjectId AppendEntity(Entity entidad)
        {
            if (entidad.LayerId.IsNull)
                entidad.LayerId = Database.CapaActual;
            return Database.Agregar(entidad, Entidades);
        }

        public IEnumerator<ObjectId> GetEnumerator() { return Entidades.Where(id => !id.Objeto.IsErased).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        internal readonly List<ObjectId> Registros = new List<ObjectId>();
        private int mAnónimos;

        public bool Has(string nombre) { return !Buscar(nombre).IsNull; }

        public ObjectId this[string nombre]
        {
            get
            {
                ObjectId id = Buscar(nombre);
                if (id.IsNull)
                    throw new KeyNotFoundException(nombre);
                return id;
            }
        }

        /// <summary>
        /// A name already in the table is added again here, while AutoCAD rejects a duplicate name
        /// with an exception.
        /// </summary>
        public ObjectId Add(SymbolTableRecord registro)
        {
            // Los nombres "*U" son de bloques anónimos: se numeran
            if (registro.Name == "*U")
                registro.Name = "*U" + (++mAnónimos);
            return Database.Agregar(registro, Registros);
        }

        private ObjectId Buscar(string nombre)
        {
            return this.FirstOrDefault(id => string.Equals(((SymbolTableRecord)id.Objeto).Name, nombre, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<ObjectId> GetEnumerator() { return Registros.Where(id => !id.Objeto.IsErased).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class BlockTable : SymbolTable { }

    public sealed class LayerTable : SymbolTable { }

    public sealed class Transaction : IDisposable
    {
        private readonly List<DBObject> mNuevos = new List<DBObject>();
        private bool mTerminada;

        public DBObject GetObject(ObjectId id, OpenMode modo) { return GetObject(id, modo, false); }

        /// <summary>
        /// The open mode is ignored, so changing an object opened for read does not fail here,
        /// unlike AutoCAD, which throws eNotOpenForWrite.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode modo, bool abrirBorrado)
        {
            if (id.Objeto.IsErased && !abrirBorrado)
                throw new InvalidOperationException("eWasErased");
            return id.Objeto;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool añadir)
        {
            if (añadir)
                mNuevos.Add(obj);
            else
                mNuevos.Remove(obj);
        }

        public void Commit() { mTerminada = true; }

        /// <summary>
        /// Aborting here only detaches objects that were added in this transaction. Changes to
        /// existing objects stay, whereas AutoCAD rolls them back too.
        /// </summary>
        public void Abort()
        {
            if (!mTerminada)
                mNuevos.ForEach(obj => obj.Quitar());
            mTerminada = true;
        }

        public void Dispose() { Abort(); }
    }

    public sealed class TransactionManager
    {
        public Transaction StartTransaction() { return new Transaction(); }
    }

    public sealed class Database
    {
        private long mSemillaRótulos;
        internal readonly Dictionary<long, DBObject> Objetos = new Dictionary<long, DBObject>();
        internal readonly ObjectId CapaActual;
        internal readonly ObjectId EspacioModeloId, EspacioPapelId;

        // Variables de la vista actual (las del sistema que lee Application.GetSystemVariable)
        internal readonly Dictionary<string, object> VariablesVista = new Dictionary<string, object>
        {
            { "VIEWCTR", new Point3d(6.0, 4.5, 0.0) }, { "VIEWSIZE", 9.0 }, { "SCREENSIZE", new Point2d(1600.0, 1200.0) },
            { "TARGET", Point3d.Origin }, { "VIEWDIR", new Point3d(0.0, 0.0, 1.0) }, { "VIEWTWIST", 0.0 }
        };

        internal Database()
        {
            TransactionManager = new TransactionManager();
            BlockTable bloques = new BlockTable();
            LayerTable capas = new LayerTable();
            BlockTableId = Agregar(bloques, null);
            LayerTableId = Agregar(capas, null);
            EspacioModeloId = bloques.Add(new BlockTableRecord { Name = "*Model_Space" });
            EspacioPapelId = bloques.Add(new BlockTableRecord { Name = "*Paper_Space" });
            CapaActual = capas.Add(new LayerTableRecord { Name = "0" });
            PaperSpaceVportId = Agregar(new Viewport(), null);
            Luprec = 4;
            TileMode = true;
            Ucsxdir = Pucsxdir = new Vector3d(1.0, 0.0, 0.0);
            Ucsydir = Pucsydir = new Vector3d(0.0, 1.0, 0.0);
            Filename = "Dibujo1.dwg";
        }

        internal ObjectId Agregar(DBObject obj, IList<ObjectId> propietario)
        {
            obj.Database = this;
            obj.Handle = new Handle(++mSemillaRótulos);
            obj.ObjectId = new ObjectId(obj);
            obj.ListaPropietario = propietario;
            Objetos[obj.Handle.Value] = obj;
            if (propietario != null)
                propietario.Add(obj.ObjectId);
            return obj.ObjectId;
        }

        public TransactionManager TransactionManager { get; private set; }
        public ObjectId BlockTableId { get; private set; }
        public ObjectId LayerTableId { get; private set; }
        public ObjectId PaperSpaceVportId { get; private set; }
        public ObjectId CurrentSpaceId { get { return TileMode ? EspacioModeloId : EspacioPapelId; } }
        public string Filename { get; private set; }
        public int Luprec { get; set; }
        public int Dimzin { get; set; }
        public int Pdmode { get; set; }
        public bool TileMode { get; set; }
        public Point3d Ucsorg { get; internal set; }
        public Vector3d Ucsxdir { get; internal set; }
        public Vector3d Ucsydir { get; internal set; }
        public Point3d Pucsorg { get; internal set; }
        public Vector3d Pucsxdir { get; internal set; }
        public Vector3d Pucsydir { get; internal set; }

        /// <summary>
        /// Copia las entidades en el bloque propietario y anota cada copia
        /// </summary>
        public void DeepCloneObjects(ObjectIdCollection ids, ObjectId idPropietario, IdMapping mapa, bool diferirTraducción)
        {
            // The deferral flag is ignored and the copies are added at once. The mapping gets only
            // the new ids, not the source ids that AutoCAD records.
            BlockTableRecord propietario = (BlockTableRecord)idPropietario.Objeto;
            foreach (ObjectId id in ids)
                mapa.Pares.Add(new IdPair(propietario.AppendEntity((Entity)id.Objeto.Clone()), true));
        }
    }
}
