// Stand-in for the Kactus application server, a whole host program (sign-in, database, providers)
// that can't be had here. It serves the session contract IKBiTracaWCF over net.tcp and answers
// every call from what the call received, with no database and no fixed data.
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KBiTracaBD.ServiceReference;

namespace KBiTracaWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IKBiTracaWCF
    {
        private string g_usuario;
        private string g_empresa;

        public static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8523;
            Abrir(typeof(Servidor), puerto);
            Console.WriteLine("KBiTracaWCF escuchando en net.tcp://localhost:" + puerto + "/KBiTracaWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Abrir(Type pTipo, int pPuerto)
        {
            ServiceHost host = new ServiceHost(pTipo);
            host.AddServiceEndpoint(typeof(IKBiTracaWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://localhost:" + pPuerto + "/KBiTracaWCF");
            host.Open();
            return host;
        }

        private void Sesion()
        {
            if (g_usuario == null)
                throw new FaultException("Sesion no iniciada");
        }

        private string Respuesta(params object[] pDatos)
        {
            Sesion();
            return string.Join("|", new object[] { g_usuario, g_empresa }.Concat(pDatos).Select(Texto));
        }

        private static string Texto(object pDato)
        {
            object[] arreglo = pDato as object[];
            return arreglo == null ? Convert.ToString(pDato) : string.Join(",", arreglo.Select(Texto));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string usuario = Convert.ToString(pDataIN[0]);
            if (usuario == "")
            {
                pDataOUT = new object[0];
                pStError = "Usuario no valido";
                return 1;
            }
            g_usuario = usuario;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        /// <summary>
        /// Applies nothing and reports zero errors whatever the delta, whereas a MIDAS provider's
        /// AS_ApplyUpdates writes the delta through the provider and counts the records it could
        /// not apply.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Sesion();
            ErrorCount = 0;
            return null;
        }

        /// <summary>
        /// Returns the joined text of its arguments and sets RecsOut to the number of Params, where
        /// MIDAS AS_GetRecords returns a data packet and RecsOut counts the records in it.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return Respuesta(ProviderName, Count, Options, CommandText, Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Respuesta(ProviderName, Data);
        }

        /// <summary>
        /// Gives user and company joined by a bar rather than the provider names that MIDAS
        /// AS_GetProviderNames lists.
        /// </summary>
        public object AS_GetProviderNames()
        {
            return Respuesta();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Respuesta(ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Respuesta(ProviderName, Row, RequestType);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Console.WriteLine(Respuesta("AS_Execute", ProviderName, CommandText, Params));
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Sesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Console.WriteLine(Respuesta("ActualizarSalidas", pStCodProg));
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Sesion();
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Sesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Sesion();
            g_empresa = Convert.ToString(pDataIN[0]);
            Console.WriteLine(Respuesta("AsignaEmpresa", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Sesion();
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
