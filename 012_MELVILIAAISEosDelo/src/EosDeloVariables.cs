/*
 * Static, process-wide mutable values set at run time. Each starts at its type's default, except
 * DeloClientFullVersion, which starts empty rather than null.
 */
namespace MELVILIA.AIS.EosDelo
{
    public static class EosDeloVariables
    {
        public static int DeloClientMainVersion { get; set; }

        public static int DeloDbMainVersion { get; set; }

        public static string DeloSrv { get; set; }

        public static string DeloDbs { get; set; }

        public static string DeloClientFullVersion { get; set; } = string.Empty;

        public static string ActiveSedSystemUserName { get; set; }
    }
}
