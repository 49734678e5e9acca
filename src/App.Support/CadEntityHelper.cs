using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace App.Support
{
    public static class CadEntityHelper
    {
        /// <summary>
        /// La tabla de símbolos que guarda los registros de ese tipo (se admite también el tipo de la tabla)
        /// </summary>
        public static ObjectId GetTableIdForType(Type tipo, Database db)
        {
            if (tipo == typeof(BlockTableRecord) || tipo == typeof(BlockTable))
                return db.BlockTableId;
            if (tipo == typeof(LayerTableRecord) || tipo == typeof(LayerTable))
                return db.LayerTableId;
            throw new ArgumentException("No hay tabla de símbolos para " + tipo.Name);
        }

        /// <summary>
        /// Añade la entidad al espacio actual en una transacción propia
        /// </summary>
        public static ObjectId AppendEntityInTransaction(Entity ent, Database db)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                ObjectId id = AppendEntityToSpace(ent, db, tr);
                tr.Commit();
                return id;
            }
        }

        /// <summary>
        /// Añade la entidad al espacio actual en la transacción dada
        /// </summary>
        public static ObjectId AppendEntityToSpace(Entity ent, Database db, Transaction tr)
        {
            BlockTableRecord espacio = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
            ObjectId id = espacio.AppendEntity(ent);
            tr.AddNewlyCreatedDBObject(ent, true);
            return id;
        }
    }
}
