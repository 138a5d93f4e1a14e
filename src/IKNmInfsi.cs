/*
 * Declares the COM-visible operations a client calls on the app server bridge: choosing the
 * server, logging in, and sending object-array parameters to generic, SQL and lookup requests.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmInfsiBD
{
    #region FTPInterface

    [Guid("8D68F0B5-E4C6-44FD-86BA-9BAD3DFA2E15"),ComVisible(true)]
    public interface IKNmInfsi
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
        /// <summary>
        /// Parameters typed object cross COM as variants, and the implementation casts them to
        /// object arrays.
        /// </summary>
        int ProgramLogin(object p_data_in, out object  p_data_out, out string p_txtError);
        int Generic(object  pDataIN, out object  pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
    #endregion
}
