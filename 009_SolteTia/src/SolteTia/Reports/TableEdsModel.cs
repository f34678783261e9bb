/*
 * Holds two strings, EdsDate and CertInfo, set by the constructor and changeable afterwards.
 */
namespace SolteTia.Reports
{
    public class TableEdsModel
    {
        public TableEdsModel(string edsDate, string certInfo)
        {
            EdsDate = edsDate;
            CertInfo = certInfo;
        }

        public string EdsDate { get; set; }

        public string CertInfo { get; set; }
    }
}
