/*
 * Each test runs against its own in-process KactusServicio host, opened on a free loopback port,
 * with a KGnPoaut client pointed at it. The helpers Ingresar, Escribir and Leer wrap login,
 * apply-updates and get-records, and assert that each call succeeds. Every test logs in before any
 * other call, because the server faults on sessions that have not logged in. The server keeps its
 * provider rows and Salidas in static fields. Those survive from test to test within the process,
 * so each test writes to a provider name of its own.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using KactusServer;
using KGnPoautBD;
using Xunit;

public class KGnPoautTests : IDisposable
{
    readonly int puerto;
    ServiceHost host;
    /// <summary>
    /// The field initializer runs before the constructor body, so the client already exists when
    /// Set_Appserver is called.
    /// </summary>
    readonly KGnPoaut kgn = new KGnPoaut();
    object owner = null;

    public KGnPoautTests()
    {
        // Binding to port 0 lets the OS pick a free port; the listener is stopped so the host can
        // take that port.
        TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
        libre.Stop();
        host = KactusServicio.Abrir(puerto);
        kgn.Set_Appserver("localhost", puerto.ToString());
    }

    /// <summary>
    /// xUnit calls this after each test; Abort tears the host down at once instead of waiting for
    /// open sessions to close.
    /// </summary>
    public void Dispose()
    {
        kgn.Dispose();
        host.Abort();
    }

    object Ingresar(string usuario)
    {
        object datosOut;
        string error;
        Assert.Equal(0, kgn.ProgramLogin(new object[] { usuario }, out datosOut, out error));
        return datosOut;
    }

    void Escribir(string proveedor, string filas)
    {
        int errores;
        // The server returns null here, and this assertion shows that the client turns it into
        // DBNull.Value.
        Assert.Equal(DBNull.Value, kgn.AS_ApplyUpdates(proveedor, Encoding.UTF8.GetBytes(filas), 0, out errores, ref owner));
        Assert.Equal(0, errores);
    }

    string Leer(string proveedor)
    {
        object parametros = DBNull.Value;
        int recsOut;
        object filas = kgn.AS_GetRecords(proveedor, -1, out recsOut, 0, null, ref parametros, ref owner);
        // Parameters sent as DBNull come back as empty text.
        Assert.Equal("", parametros);
        return Encoding.UTF8.GetString((byte[])filas);
    }

    [Fact]
    public void ProgramLogin_ingresa_o_rechaza_usuario_vacio()
    {
        Assert.Equal(new object[] { "ana" }, Ingresar("ana"));
        object datosOut;
        string error;
        Assert.Equal(1, kgn.ProgramLogin(new object[] { "" }, out datosOut, out error));
        Assert.Equal("Usuario requerido", error);
    }

    [Fact]
    public void Lectura_por_IAppServer()
    {
        Ingresar("ana");
        Escribir("dsLectura", "1;Ana\n2;Luis");
        // Split is used for membership because providers written by other tests are also listed.
        Assert.Contains("dsLectura", ((string)kgn.AS_GetProviderNames()).Split(','));
        object parametros = "x";
        int recsOut;
        // Count 1 takes only the first of the rows ["1;Ana","2;Luis"], so RecsOut is 1 and the
        // payload is "1;Ana".
        object filas = kgn.AS_GetRecords("dsLectura", 1, out recsOut, 0, "", ref parametros, ref owner);
        Assert.Equal(1, recsOut);
        Assert.Equal("1;Ana", Encoding.UTF8.GetString((byte[])filas));
        // The server answers AS_GetParams with the row count, 2.
        Assert.Equal(2, kgn.AS_GetParams("dsLectura", ref owner));
    }

    [Fact]
    public void Escritura_por_IAppServer()
    {
        Ingresar("ana");
        Escribir("dsEscritura", "1;Ana\n2;Luis");
        // RowRequest returns the first row that starts with "2".
        Assert.Equal("2;Luis", kgn.AS_RowRequest("dsEscritura", "2", 0, ref owner));
        // DataRequest counts the rows that contain "Luis", which gives 1.
        Assert.Equal(1, kgn.AS_DataRequest("dsEscritura", new object[] { "Luis" }));
        object parametros = null;
        // DELETE empties the rows and writes the removed count into parametros, so GetParams then
        // gives 0.
        kgn.AS_Execute("dsEscritura", "DELETE", ref parametros, ref owner);
        Assert.Equal(2, parametros);
        Assert.Equal(0, kgn.AS_GetParams("dsEscritura", ref owner));
    }

    [Fact]
    public void Generic_lleva_usuario_y_empresa()
    {
        Ingresar("ana");
        kgn.AsignaEmpresa(new object[] { "E01" });
        object datosOut;
        Assert.Equal(1, kgn.Generic(new object[] { "x" }, out datosOut));
        // The server prepends the session's user and company to the input array.
        Assert.Equal(new object[] { "ana", "E01", "x" }, datosOut);
    }

    [Fact]
    public void BuscarFechaServidor_da_la_fecha_del_servidor()
    {
        Ingresar("ana");
        // Client and server share the machine clock, so a one-minute window covers transfer time.
        Assert.InRange(kgn.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidas_y_BuscarPathProgramaArreglo()
    {
        Ingresar("ana");
        kgn.ActualizarSalidas("NOM001");
        // Salidas is static on the server class, so the test can read it in-process.
        Assert.Contains("NOM001", KactusServicio.Salidas);
        object rutas;
        kgn.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "", "A", "ana", out rutas);
        Assert.Equal(new object[] { Environment.CurrentDirectory + "/NOM001.exe", Environment.CurrentDirectory + "/NOM002.exe" }, rutas);
    }

    [Fact]
    public void GenerarRMT_devuelve_la_cantidad()
    {
        Ingresar("ana");
        Assert.Equal(3, kgn.GenerarRMT(new object[] { "a", "b", "c" }));
    }

    [Fact]
    public void EjecutarSQL_select_o_sentencia_no_soportada()
    {
        Ingresar("ana");
        Escribir("dsSql", "1;Ana");
        object datosOut;
        string error;
        // "SELECT * FROM " is 14 characters, so Substring(14) yields "dsSql"; any other text gives
        // 1 and an error.
        Assert.Equal(0, kgn.EjecutarSQL(new object[] { "SELECT * FROM dsSql" }, out datosOut, out error));
        Assert.Equal(new object[] { "1;Ana" }, datosOut);
        Assert.Equal(1, kgn.EjecutarSQL(new object[] { "DROP dsSql" }, out datosOut, out error));
        Assert.Equal("Sentencia no soportada: DROP dsSql", error);
    }

    [Fact]
    public void Falla_del_servidor_llega_como_COMException()
    {
        // Before login the server throws a FaultException, which reaches the caller as a
        // COMException with the same message.
        Assert.Equal("Sesion sin ingreso", Assert.Throws<COMException>(() => kgn.AS_GetProviderNames()).Message);
        Ingresar("ana");
        Assert.Equal("Proveedor desconocido: dsNinguno", Assert.Throws<COMException>(() => Leer("dsNinguno")).Message);
    }

    [Fact]
    public void Sesion_perdida_reabre_canal_y_repite_ingreso()
    {
        Ingresar("luis");
        Escribir("dsSesion", "1;Luis");
        // Restarting the host on the same port loses the per-session user, while the static rows
        // survive. The read still works, which shows the client reopened the channel and logged in
        // again as "luis". Generic confirms this by returning "luis" as its first element.
        host.Abort();
        host = KactusServicio.Abrir(puerto);
        Assert.Equal("1;Luis", Leer("dsSesion"));
        object datosOut;
        kgn.Generic(new object[0], out datosOut);
        Assert.Equal("luis", ((object[])datosOut)[0]);
    }

    [Fact]
    public void DBNull_del_cliente_llega_como_texto_vacio()
    {
        Ingresar("ana");
        Escribir("dsNulo", "1;Ana\n2;Luis");
        Assert.Equal("1;Ana\n2;Luis", Leer("dsNulo"));
        // Both rows count because DBNull arrives as empty text, and every row contains the empty
        // string.
        Assert.Equal(2, kgn.AS_DataRequest("dsNulo", DBNull.Value));
        object datosOut;
        Assert.Equal(1, kgn.Generic(DBNull.Value, out datosOut));
        // One input element, the empty text, lands at index 2, after the user and the company.
        Assert.Equal("", ((object[])datosOut)[2]);
    }

    [Fact]
    public void Dispose_cierra_el_canal()
    {
        Ingresar("ana");
        kgn.Dispose();
        // After Dispose, calls fail with a COMException whose message names
        // ObjectDisposedException.
        Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => kgn.AS_GetProviderNames()).Message);
    }
}
