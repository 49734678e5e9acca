// Arranque del sustituto (stand-in) de AutoCAD: hace solo la parte de AutoCAD. Carga el plug-in (como NETLOAD),
// ejecuta los comandos que se escriben en la consola y, al acabarse la entrada, lista el espacio modelo.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD
{
    internal static class Programa
    {
        private static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Uso: mono acad.exe <plug-in.dll>");
                return 2;
            }

            Dictionary<string, MethodInfo> comandos = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
            // Only static methods are collected here, and a later method with the same global name
            // replaces the earlier one. AutoCAD also runs instance command methods.
            foreach (Type tipo in Assembly.LoadFrom(args[0]).GetTypes())
                foreach (MethodInfo método in tipo.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                {
                    CommandMethodAttribute atributo = método.GetCustomAttribute<CommandMethodAttribute>();
                    if (atributo != null)
                        comandos[atributo.GlobalName] = método;
                }

            while (true)
            {
                System.Windows.Forms.Application.DoEvents();
                Console.Write("\nComando: ");
                string línea = Console.ReadLine();
                if (línea == null)
                    break;
                MethodInfo comando;
                línea = línea.Trim();
                if (línea.Length == 0)
                    continue;
                if (!comandos.TryGetValue(línea, out comando))
                    Console.Write("Comando desconocido \"" + línea + "\".");
                else
                {
                    try { comando.Invoke(null, null); }
                    catch (TargetInvocationException e) { Console.Write("\nError en " + línea + ": " + e.InnerException); }
                }
            }

            Database bd = Application.DocumentManager.MdiActiveDocument.Database;
            Console.WriteLine("\nEspacio modelo:");
            foreach (ObjectId id in (BlockTableRecord)bd.EspacioModeloId.Objeto)
            {
                Entity entidad = (Entity)id.Objeto;
                Console.WriteLine("{0} rótulo {1} capa {2}: {3}", entidad.GetRXClass().Name, entidad.Handle,
                    ((SymbolTableRecord)entidad.LayerId.Objeto).Name, entidad.Describir());
            }
            return 0;
        }
    }
}
