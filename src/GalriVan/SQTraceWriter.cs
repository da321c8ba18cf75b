namespace GalriVan
{
    /// <summary>Receives a trace message; newLine tells whether it ends a line.</summary>
    public delegate void SQTraceWriter(string text, bool newLine);
}
