// Does what the Delphi client does with KBiTracaBD.KBiTraca: connects, logs in and asks the
// application server for its date, its providers and one provider's records.
using System;
using KBiTracaBD;

namespace KBiTracaEjemplo
{
    public static class Programa
    {
        public static int Main(string[] args)
        {
            KBiTraca kbitraca = new KBiTraca();
            // args[0] and args[1] are the server host and port, as the tests pass them, and
            // args[2] is the user; fewer arguments throw IndexOutOfRangeException.
            kbitraca.Set_Appserver(args[0], args[1]);
            object dataOut;
            string txtError;
            // A result of 1 means the login was refused, and txtError says why.
            if (kbitraca.ProgramLogin(new object[] { args[2] }, out dataOut, out txtError) == 1)
            {
                Console.WriteLine(txtError);
                return 1;
            }
            Console.WriteLine("BuscarFechaServidor: " + kbitraca.BuscarFechaServidor());
            Console.WriteLine("AS_GetProviderNames: " + kbitraca.AS_GetProviderNames());
            int recsOut;
            // Passed by ref: the call may hand back another value in param.
            object param = "1";
            object ownerData = "";
            object registros = kbitraca.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, "", ref param, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + registros + " (" + recsOut + ")");
            kbitraca.Dispose();
            return 0;
        }
    }
}
