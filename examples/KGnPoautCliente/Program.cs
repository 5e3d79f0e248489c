// Does the COM client's part: creates KGnPoautBD.KGnPoaut and calls it.
// Uso: KGnPoautCliente.exe host puerto usuario fila...
using System;
using System.Runtime.InteropServices;
using System.Text;
using KGnPoautBD;

class Program
{
    static void Main(string[] args)
    {
        // The class is created directly, and the finally block disposes it on every path: after
        // success, after the early return on a failed login, or after a COMException.
        KGnPoaut kgn = new KGnPoaut();
        try
        {
            kgn.Set_Appserver(args[0], args[1]);
            object datosOut;
            string error;
            // Login comes first because the server refuses other calls from a session that has not
            // logged in; a nonzero result leaves the reason in error.
            int resultado = kgn.ProgramLogin(new object[] { args[2] }, out datosOut, out error);
            Console.WriteLine("ProgramLogin: " + resultado);
            if (resultado != 0)
            {
                Console.WriteLine(error);
                return;
            }
            object owner = null;
            int errores;
            // Arguments from the fourth on are joined with newlines into one UTF-8 payload, so
            // "1;Ana" "2;Luis" is sent as "1;Ana\n2;Luis".
            kgn.AS_ApplyUpdates("dsEmpleados", Encoding.UTF8.GetBytes(string.Join("\n", args, 3, args.Length - 3)), 0, out errores, ref owner);
            Console.WriteLine("AS_ApplyUpdates: " + errores + " errores");
            object parametros = DBNull.Value;
            int recsOut;
            // A count of -1 asks for every row, which comes back as UTF-8 bytes joined with
            // newlines.
            object filas = kgn.AS_GetRecords("dsEmpleados", -1, out recsOut, 0, "", ref parametros, ref owner);
            Console.WriteLine("AS_GetRecords: " + recsOut + " filas");
            Console.WriteLine(Encoding.UTF8.GetString((byte[])filas));
            Console.WriteLine("BuscarFechaServidor: " + kgn.BuscarFechaServidor());
        }
        catch (COMException e)
        {
            Console.WriteLine("COMException: " + e.Message);
        }
        finally
        {
            kgn.Dispose();
        }
    }
}
