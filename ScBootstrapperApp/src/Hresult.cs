namespace ScBootstrapperApp
{
    /// <summary>
    /// Reads the HRESULT status codes that the engine passes with its events.
    /// </summary>
    public static class Hresult
    {
        public static bool Succeeded(int status)
        {
            return status >= 0;
        }
    }
}
