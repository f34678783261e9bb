/*
 * Root entity that supplies the integer key Id shared by every mapped type.
 */
using System.ComponentModel.DataAnnotations;

namespace MELVILIA.AIS.Database
{
    public abstract class BaseEntity : EFBaseNotifyPropertyChangedInstance, IBaseEntity
    {
        [Key]
        public int Id { get; set; }
    }
}
