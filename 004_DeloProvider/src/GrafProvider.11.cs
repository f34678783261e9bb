namespace DeloProvider
{
    public sealed partial class GrafProvider
    {
    }
}
