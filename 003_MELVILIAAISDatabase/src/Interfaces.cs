/*
 * Small contracts for entities exposing an int Id, a string NumberIndex or an IsProtected flag.
 */
using System;

namespace MELVILIA.AIS.Database
{
    public interface IBaseEntity
    {
        int Id { get; set; }
    }

    public interface INumberIndex
    {
        String NumberIndex { get; set; }
    }

    public interface IProtected
    {
        bool IsProtected { get; set; }
    }
}
