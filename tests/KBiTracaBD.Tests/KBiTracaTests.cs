/*
 * Runs KBiTracaBD.KBiTraca against an in-process Servidor that echoes call arguments as
 * bar-separated text after the user and company, so assertions show what the client sent and how
 * it converted replies. Each test gets its own host on port 8590 and its own client, both closed
 * in Dispose. ServidorLento replaces the host on that port with one whose saves outlast a 500 ms
 * client timeout. Other tests cover faults arriving as COMException, automatic re-login after a
 * server restart and a disposed client staying closed.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using KBiTracaBD.ServiceReference;
using KBiTracaBD;
using KBiTracaWCF;
using Xunit;

namespace KBiTracaBD.Tests
{
    // Servidor whose saves answer after the client's shortened timeout, once they are applied.
    public class ServidorLento : Servidor, IKBiTracaWCF
    {
        /// <summary>
        /// Static because WCF, not the test, creates the service instances, so the test can only
        /// read the count through the type; it persists across tests, hence the reset in
        /// LoginEnServidorLento.
        /// </summary>
        public static int g_aplicados;

        /// <summary>
        /// WCF reaches these new methods only because the class lists IKBiTracaWCF again, remapping
        /// the interface; counting before the 1500 ms sleep records the save although the reply
        /// misses the client's 500 ms timeout.
        /// </summary>
        public new object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Interlocked.Increment(ref g_aplicados);
            Thread.Sleep(1500);
            return base.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
        }

        public new int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Interlocked.Increment(ref g_aplicados);
            Thread.Sleep(1500);
            return base.EjecutarSQL(pDataIN, out pDataOUT, out pStError);
        }
    }

    public class KBiTracaTests : IDisposable
    {
        private const int Puerto = 8590;
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets a fresh host and session; tests
        /// in one class run one at a time, so the fixed port is not contended.
        /// </summary>
        private ServiceHost g_host = Servidor.Abrir(typeof(Servidor), Puerto);
        private KBiTraca g_kbitraca = new KBiTraca();

        public KBiTracaTests()
        {
            g_kbitraca.Set_Appserver("localhost", Puerto.ToString());
        }

        public void Dispose()
        {
            g_kbitraca.Dispose();
            g_host.Close();
        }

        private int Login(string pStUsuario, out object pDataOUT, out string pStError)
        {
            return g_kbitraca.ProgramLogin(new object[] { pStUsuario }, out pDataOUT, out pStError);
        }

        private void Login()
        {
            object dataOut;
            string txtError;
            Assert.Equal(0, Login("ana", out dataOut, out txtError));
        }

        private void LoginEnServidorLento()
        {
            g_host.Close();
            // The new host has no session, so the client is repointed and logs in before the
            // counter is reset.
            g_host = Servidor.Abrir(typeof(ServidorLento), Puerto);
            g_kbitraca.Set_Appserver("localhost", Puerto.ToString());
            Login();
            ServidorLento.g_aplicados = 0;
            // Shortens only the timeout of the client's private com channel, and only after Login,
            // so just the later calls the server sleeps 1500 ms on will time out.
            object com = typeof(KBiTraca).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(g_kbitraca);
            ((IContextChannel)com).OperationTimeout = TimeSpan.FromMilliseconds(500);
        }

        [Fact]
        public void ProgramLogin_AceptaUsuarioYRechazaVacio()
        {
            object dataOut;
            string txtError;
            Assert.Equal(1, Login("", out dataOut, out txtError));
            Assert.Equal("Usuario no valido", txtError);
            Assert.Equal(0, Login("ana", out dataOut, out txtError));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
        }

        [Fact]
        public void Lectura_ConvierteParametrosEnArreglos()
        {
            Login();
            int recsOut;
            object param = DBNull.Value;
            object ownerData = "o";
            // Trace: ana, empty company, dsp, -1, 0, null CommandText as empty, then DBNull sent
            // as a one-element array with empty text, hence RecsOut 1; param returns as an empty
            // string.
            Assert.Equal("ana||dsp|-1|0||", g_kbitraca.AS_GetRecords("dsp", -1, out recsOut, 0, null, ref param, ref ownerData));
            Assert.Equal(1, recsOut);
            Assert.Equal("", param);
            param = 7;
            Assert.Equal("ana||dsp|5|0|sel|7", g_kbitraca.AS_GetRecords("dsp", 5, out recsOut, 0, "sel", ref param, ref ownerData));
            Assert.Equal("", param);
            Assert.Equal("o", ownerData);
            Assert.Equal("ana||dsp|", g_kbitraca.AS_DataRequest("dsp", DBNull.Value));
            Assert.Equal("ana||dsp|a,b", g_kbitraca.AS_DataRequest("dsp", new object[] { "a", "b" }));
            Assert.Equal("ana|", g_kbitraca.AS_GetProviderNames());
            Assert.Equal("ana||dsp", g_kbitraca.AS_GetParams("dsp", ref ownerData));
            Assert.Equal("ana||dsp|r|2", g_kbitraca.AS_RowRequest("dsp", "r", 2, ref ownerData));
        }

        [Fact]
        public void Guardado_AplicaYEjecuta()
        {
            Login();
            int errorCount;
            object ownerData = "o";
            object param = "p";
            // The server's null result reaches the caller as DBNull.Value.
            Assert.Equal(DBNull.Value, g_kbitraca.AS_ApplyUpdates("dsp", "delta", -1, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            g_kbitraca.AS_Execute("dsp", "update", ref param, ref ownerData);
            Assert.Equal("o", ownerData);
            LoginEnServidorLento();
            // Times out after 500 ms; the count of 1 shows the save reached the server once and
            // was not resent.
            Assert.Throws<COMException>(() => g_kbitraca.AS_ApplyUpdates("dsp", "delta", -1, out errorCount, ref ownerData));
            Assert.Equal(1, ServidorLento.g_aplicados);
        }

        [Fact]
        public void Generic_EnviaDBNullComoVacio()
        {
            Login();
            object dataOut;
            // DBNull goes out as an array holding one empty string, echoed back with length 1.
            Assert.Equal(1, g_kbitraca.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void EjecutarSQL_DevuelveDatosYError()
        {
            Login();
            object dataOut;
            string stError;
            Assert.Equal(0, g_kbitraca.EjecutarSQL(new object[] { "select 1" }, out dataOut, out stError));
            Assert.Equal(new object[] { "select 1" }, (object[])dataOut);
            Assert.Equal("", stError);
            LoginEnServidorLento();
            Assert.Throws<COMException>(() => g_kbitraca.EjecutarSQL(new object[] { "insert" }, out dataOut, out stError));
            Assert.Equal(1, ServidorLento.g_aplicados);
        }

        [Fact]
        public void BuscarFechaServidor_DevuelveFechaDelServidor()
        {
            Login();
            // One minute either side, since the server runs on this machine's clock.
            Assert.InRange(g_kbitraca.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void Programas_ActualizaYBuscaPath()
        {
            Login();
            object dataOut;
            g_kbitraca.ActualizarSalidas("PRG1");
            g_kbitraca.BuscarPathProgramaArreglo(new object[] { "PRG1", "PRG2" }, "", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "PRG1", "PRG2" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT_DevuelveRespuestaDelServidor()
        {
            Login();
            Assert.Equal(2, g_kbitraca.GenerarRMT(new object[] { "a", "b" }));
        }

        [Fact]
        public void AsignaEmpresa_QuedaEnLaSesion()
        {
            Login();
            g_kbitraca.AsignaEmpresa(new object[] { "E01" });
            Assert.Equal("ana|E01", g_kbitraca.AS_GetProviderNames());
        }

        [Fact]
        public void SesionCaida_ConectaYEntraDeNuevo()
        {
            Login();
            g_host.Close();
            // The restarted server has no session, so a reply still starting with ana shows the
            // client logged in again by itself.
            g_host = Servidor.Abrir(typeof(Servidor), Puerto);
            int recsOut;
            object param = "x";
            object ownerData = "";
            Assert.Equal("ana||dsp|1|0||x", g_kbitraca.AS_GetRecords("dsp", 1, out recsOut, 0, "", ref param, ref ownerData));
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMException()
        {
            // Without login the server throws FaultException; its message arrives unchanged inside
            // a COMException.
            Assert.Equal("Sesion no iniciada", Assert.Throws<COMException>(() => g_kbitraca.AS_GetProviderNames()).Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            Login();
            g_kbitraca.Dispose();
            // After Dispose the call fails rather than reconnecting as it does after a server
            // restart.
            Assert.Throws<COMException>(() => g_kbitraca.BuscarFechaServidor());
        }
    }
}
