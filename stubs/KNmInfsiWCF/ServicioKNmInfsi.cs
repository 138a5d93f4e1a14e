// Stand-in for the application server's service class behind IKNmInfsiWCF. It has no database:
// each session keeps its login and company, the MIDAS providers' packets live in memory, and every
// answer is computed from what the call sends.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using KNmInfsiBD.ServiceReference;

namespace KNmInfsiWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServicioKNmInfsi : IAppServiceContract
    {
        // Un paquete de datos por proveedor, compartido por todas las sesiones.
        static Dictionary<string, byte[]> g_proveedores = new Dictionary<string, byte[]>();

        string g_usuario;
        string g_empresa;

        private void ValidarLogin(string pStOperacion)
        {
            if (string.IsNullOrEmpty(g_usuario))
            {
                throw new FaultException("Sesion sin login: " + pStOperacion + " no se ejecuta");
            }
        }

        #region Metodos Midas

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidarLogin("AS_ApplyUpdates");
            lock (g_proveedores)
            {
                g_proveedores[ProviderName] = (byte[])Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            ValidarLogin("AS_GetRecords");
            byte[] iPaquete;
            lock (g_proveedores)
            {
                g_proveedores.TryGetValue(ProviderName, out iPaquete);
            }
            RecsOut = iPaquete == null ? 0 : 1;
            return iPaquete;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidarLogin("AS_DataRequest");
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            ValidarLogin("AS_GetProviderNames");
            lock (g_proveedores)
            {
                return string.Join(",", g_proveedores.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            ValidarLogin("AS_GetParams");
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            ValidarLogin("AS_RowRequest");
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            ValidarLogin("AS_Execute");
            Console.WriteLine("AS_Execute " + ProviderName + ": " + CommandText);
        }

        #endregion Metodos Midas

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pDataOUT = null;
                pStError = "Usuario no informado";
                return 1;
            }
            g_usuario = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { g_usuario, DateTime.Now };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarLogin("Generic");
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            ValidarLogin("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarLogin("ActualizarSalidas");
            Console.WriteLine("ActualizarSalidas " + pStCodProg + " usuario " + g_usuario);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarLogin("BuscarPathProgramaArreglo");
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarLogin("GenerarRMT");
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarLogin("AsignaEmpresa");
            g_empresa = Convert.ToString(pDataIN[0]);
            Console.WriteLine("AsignaEmpresa " + g_empresa);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidarLogin("EjecutarSQL");
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
