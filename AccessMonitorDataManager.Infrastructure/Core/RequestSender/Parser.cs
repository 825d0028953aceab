namespace AccessMonitorDataManager.Infrastructure.Core.RequestSender
{
    /// <summary>
    /// Base of the response parsers. Parse gives a Response without error for the derived parser
    /// to fill with its result.
    /// </summary>
    public abstract class Parser<T>
    {
        public virtual Response<T> Parse(string data)
        {
            return new Response<T>();
        }
    }
}
