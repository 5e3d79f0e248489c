// Stand-in for the Kactus application server: serves the contract IKGnPoautWCF on net.tcp
// from a small in-memory state (providers with their rows, and per session the user and the company).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using KGnPoautBD.ServiceReference;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KactusServicio : IKGnPoautWCF
    {
        static readonly Dictionary<string, List<string>> Proveedores = new Dictionary<string, List<string>>();
        public static readonly List<string> Salidas = new List<string>();
        string usuario;
        string empresa;

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(KactusServicio));
            host.AddServiceEndpoint(typeof(IKGnPoautWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + puerto + "/IKGnPoautWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Abrir(int.Parse(args[0]));
            Console.WriteLine("Escuchando en net.tcp://localhost:" + args[0] + "/IKGnPoautWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        void Ingreso()
        {
            if (usuario == null) throw new FaultException("Sesion sin ingreso");
        }

        List<string> Proveedor(string nombre)
        {
            Ingreso();
            List<string> filas;
            if (!Proveedores.TryGetValue(nombre, out filas)) throw new FaultException("Proveedor desconocido: " + nombre);
            return filas;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Ingreso();
            if (!Proveedores.ContainsKey(ProviderName)) Proveedores[ProviderName] = new List<string>();
            Proveedores[ProviderName].AddRange(Encoding.UTF8.GetString((byte[])Delta).Split('\n'));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            List<string> filas = Proveedor(ProviderName);
            string[] enviadas = filas.Take(Count == -1 ? filas.Count : Count).ToArray();
            RecsOut = enviadas.Length;
            return Encoding.UTF8.GetBytes(string.Join("\n", enviadas));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Proveedor(ProviderName).Count(f => f.Contains((string)Data[0]));
        }

        public object AS_GetProviderNames()
        {
            Ingreso();
            return string.Join(",", Proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Proveedor(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Proveedor(ProviderName).FirstOrDefault(f => f.StartsWith((string)Row));
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            List<string> filas = Proveedor(ProviderName);
            if (CommandText != "DELETE") throw new FaultException("Comando no soportado: " + CommandText);
            Params = filas.Count;
            filas.Clear();
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[0];
            pStError = "";
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Usuario requerido";
                return 1;
            }
            usuario = (string)pDataIN[0];
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Ingreso();
            pDataOUT = new object[] { usuario, empresa }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Ingreso();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Ingreso();
            Salidas.Add(pStCodProg);
            Console.WriteLine("Salida: " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Ingreso();
            pDataOUT = pArrPrograma.Select(p => (object)Path.Combine(Environment.CurrentDirectory, p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Ingreso();
            Console.WriteLine("RMT: " + string.Join(", ", pDataIN));
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Ingreso();
            empresa = (string)pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Ingreso();
            string texto = (string)pDataIN[0];
            pStError = "";
            List<string> filas;
            if (texto.StartsWith("SELECT * FROM ") && Proveedores.TryGetValue(texto.Substring(14), out filas))
            {
                pDataOUT = filas.ToArray<object>();
                return 0;
            }
            pDataOUT = new object[0];
            pStError = "Sentencia no soportada: " + texto;
            return 1;
        }
    }
}
