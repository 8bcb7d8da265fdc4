using System.Runtime.InteropServices;
using Belrilor.Vci3.Bal.Can;

namespace Belrilor.Vci3.Bal.Lin
{
    internal partial class LinControl : LinSocket, ILinControl
    {
        private unsafe global::ILinControl* m_pLinCtl;

        /// <summary>
        /// Cleanup is the only teardown step here; it runs only from Dispose(true).
        /// </summary>
        private void __dtor__LinControl()
        {
            Cleanup();
        }

        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool t)
        {
            if (t)
            {
                try
                {
                    // The finally still releases the base socket if Cleanup throws.
                    __dtor__LinControl();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // When finalizing, Cleanup is skipped and only the base class runs.
                base.Dispose(false);
            }
        }
    }
}
