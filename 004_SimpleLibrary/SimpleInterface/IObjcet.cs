namespace SimpleInterface
{
    /// <summary>
    /// The plug-in object that a host uses from another application domain.
    /// </summary>
    public interface IObjcet
    {
        string PlugName { get; set; }

        void Put();

        string Put(string plus);
    }
}
