// Sustituto (stand-in) de la API .NET de AutoCAD: espacio de nombres Autodesk.AutoCAD.Runtime.
// No es AutoCAD: solo los miembros que usa el plug-in.
using System;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.Runtime
{
    public enum CommandFlags { Modal = 0 }

    /// <summary>
    /// Marca un método estático como comando; el arranque (acad.exe) lo ejecuta por su nombre global
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string grupo, string nombreGlobal, CommandFlags opciones) { GlobalName = nombreGlobal; }

        public string GlobalName { get; private set; }
    }

    public enum DistanceUnitFormat { Current = -1, Scientific = 1, Decimal = 2, Engineering = 3, Architectural = 4, Fractional = 5 }

    /// <summary>
    /// Conversión entre distancias y texto; aquí las unidades son siempre decimales
    /// </summary>
    public static class Converter
    {
        public static string DistanceToString(double valor) { return DistanceToString(valor, DistanceUnitFormat.Current, -1); }

        public static string DistanceToString(double valor, DistanceUnitFormat formato, int precisión)
        {
            if (precisión < 0)
                precisión = Application.DocumentManager.MdiActiveDocument.Database.Luprec;
            return valor.ToString("F" + precisión, CultureInfo.InvariantCulture);
        }

        public static double StringToDistance(string texto)
        {
            return double.Parse(texto, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    public sealed class RXClass
    {
        internal RXClass(string nombre) { Name = nombre; }
        public string Name { get; private set; }
    }

    public abstract class RXObject
    {
        /// <summary>
        /// Solo las clases del propio AutoCAD están registradas en tiempo de ejecución; las demás no tienen clase
        /// </summary>
        public RXClass GetRXClass()
        {
            Type tipo = GetType();
            if (tipo.Assembly != typeof(RXObject).Assembly)
                return null;
            return new RXClass("AcDb" + (tipo.Name.StartsWith("DB") ? tipo.Name.Substring(2) : tipo.Name));
        }

        public virtual object Clone() { return MemberwiseClone(); }
    }
}
