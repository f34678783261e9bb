using System;

namespace DeloProvider
{
    /// <summary>
    /// Файл, прикреплённый к РК, с подписями.
    /// </summary>
    public sealed class RcFileInfo
    {
        /// <summary>
        /// Values come from EApi (Files) or from GraphQL JSON (refFiles), so each is converted here.
        /// </summary>
        internal RcFileInfo(object isn, object descript, object insDate, object ext, object size)
        {
            Isn = Convert.ToInt32(isn);
            Descript = Convert.ToString(descript);
            InsDate = Convert.ToDateTime(insDate);
            Ext = Convert.ToString(ext);
            Size = Convert.ToInt64(size);
        }

        public int Isn { get; }
        public string Descript { get; }
        public DateTime InsDate { get; }
        public string Ext { get; }
        public long Size { get; }
        public RkFileSign[] Sigs { get; internal set; }
    }
}
