namespace Advise.Common
{
    /// <summary>
    /// Product information kept in the Windows registry.
    /// </summary>
    public static class Registry
    {
        /// <summary>
        /// SerialNumber under HKEY_LOCAL_MACHINE\SOFTWARE\Advise, or null when it is absent.
        /// </summary>
        public static string SerialNumber
        {
            get { return Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Advise", "SerialNumber", null) as string; }
        }
    }
}
