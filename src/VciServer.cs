namespace Belrilor.Vci3
{
    /// <summary>
    /// Provides access to the server's driver and device administration.
    /// </summary>
    public sealed partial class VciServer
    {
        /// <summary>
        /// The only instance, created when the type is initialized; the private constructor keeps
        /// callers from making others.
        /// </summary>
        private static VciServer g_pServer = new VciServer();
        private static bool g_fInitialized = false;

        private VciServer()
        {
        }

        /// <summary>
        /// Gets the <see cref="IVciDriverManager"/> instance.
        /// </summary>
        /// <returns>The <see cref="IVciDriverManager"/> instance.</returns>
        public static IVciDriverManager GetDriverManager()
        {
            // make sure everything's in place...
            if (g_fInitialized == false)
            {
                // Initialize runs lazily before the first manager is created.
                g_pServer.Initialize();
            }

            // Every call returns a new wrapper instance, not a shared one.
            return (new VciDriverManager());
        }

        /// <summary>
        /// Gets the <see cref="IVciDeviceManager"/> instance.
        /// </summary>
        /// <returns>The <see cref="IVciDeviceManager"/> instance.</returns>
        public static IVciDeviceManager GetDeviceManager()
        {
            // make sure everything's in place...
            if (g_fInitialized == false)
            {
                g_pServer.Initialize();
            }

            // Every call returns a new wrapper instance, not a shared one.
            return (new VciDeviceManager());
        }

        /// <summary>
        /// Initializes the native server.
        /// </summary>
        private void Initialize()
        {
            System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(VciServerNative.Initialize());
            g_fInitialized = true;
        }

    }
}
