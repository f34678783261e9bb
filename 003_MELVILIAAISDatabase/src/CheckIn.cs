/*
 * Keeps a per-target lock table: a CHECKIN row for a target type and target id records which user
 * started an operation on it and when. Callers test whether a target is free with CheckCheckIn,
 * get the holder's name through GetError, claim the target with CreateCheckIn and release it with
 * DeleteCheckIn. Every static helper comes in two forms: one opens and disposes its own
 * MELVILIAContext(0), the other works on a context the caller passes in and keeps open.
 */
using MELVILIA.AIS.Constants;
using SolteTia.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace MELVILIA.AIS.Database
{
    [Table("CHECKIN")]
    public sealed class CheckIn : BaseEntity
    {
        /// <summary>
        /// Тип производимой архвными работниками операции
        /// </summary>
        public OperationType OperationType { get; set; }

        /// <summary>
        /// Дата и время производимой операции.
        /// </summary>
        public DateTime OperationDate { get; set; }

        /// <summary>
        /// Id пользователя производившего оперцию
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// Тип обьекта операции
        /// </summary>
        public CheckInTargetType TargetType { get; set; }

        /// <summary>
        /// Id обьекта операции.
        /// </summary>
        public int TargetTypeID { get; set; }

        /// <summary>
        /// Заполняет обьект по указанным параметрам и СurrentUser
        /// </summary>
        public void FillBy(OperationType operationType, CheckInTargetType targetType, Int32 targetTypeId)
        {
            // Only fills the fields; nothing is added to a context or saved, so the caller still
            // has to add the entity and save it.
            OperationType = operationType;
            TargetType = targetType;
            TargetTypeID = targetTypeId;
            // The user comes from the global GeneralConstants.CurrentUserId and the time is local
            // DateTime.Now, the same values CreateCheckIn stores.
            UserId = GeneralConstants.CurrentUserId;
            OperationDate = DateTime.Now;
        }

        /// <summary>
        /// Returns true when no CHECKIN row exists for this type and id, meaning the target is free
        /// and a new check-in may be created.
        /// </summary>
        public static bool CheckCheckIn(CheckInTargetType targetType, int targetTypeId)
        {
            using (var context = new MELVILIAContext(0))
            {
                // Both type and id must match, so the same id under another target type counts as
                // a different target.
                var checkIn = context.CheckIns.Where(x => x.TargetType == targetType && x.TargetTypeID == targetTypeId).FirstOrDefault();
                return checkIn == null;
            }
        }

        public static bool CheckCheckIn(CheckInTargetType targetType, int targetTypeId, MELVILIAContext context)
        {            
            var checkIn = context.CheckIns.Where(x => x.TargetType == targetType && x.TargetTypeID == targetTypeId).FirstOrDefault();
            return checkIn == null;
        }

        /// <summary>
        /// Inserts a row for the current user at the current local time and saves at once; it does
        /// not look for an existing row, so CheckCheckIn has to be called first to avoid a second
        /// row for the same target.
        /// </summary>
        public static void CreateCheckIn(OperationType operationType, Int32 targetTypeId, CheckInTargetType targetType)
        {
            using (var context = new MELVILIAContext(0))
            {
                var checkIn = new CheckIn()
                {
                    OperationType = operationType,
                    UserId = GeneralConstants.CurrentUserId,
                    OperationDate = DateTime.Now,
                    TargetType = targetType,
                    TargetTypeID = targetTypeId
                };
                context.CheckIns.Add(checkIn);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Calls SaveChanges itself, which also commits any other pending changes already tracked
        /// by the passed context.
        /// </summary>
        public static void CreateCheckIn(OperationType operationType, Int32 targetTypeId, CheckInTargetType targetType, MELVILIAContext context)
        {            
            var checkIn = new CheckIn()
            {
                OperationType = operationType,
                UserId = GeneralConstants.CurrentUserId,
                OperationDate = DateTime.Now,
                TargetType = targetType,
                TargetTypeID = targetTypeId
            };
            context.CheckIns.Add(checkIn);
            context.SaveChanges();            
        }

        /// <summary>
        /// Returns false when nothing matches; otherwise removes the first match and saves, so with
        /// duplicate rows each call removes only one.
        /// </summary>
        public static bool DeleteCheckIn(Int32 targetTypeId, CheckInTargetType targetType)
        {
            using (var context = new MELVILIAContext(0))
            {
                var checkIn = context.CheckIns.Where(x => x.TargetTypeID == targetTypeId && x.TargetType == targetType)
                                        .FirstOrDefault();
                if (checkIn == null)
                {
                    return false;
                }
                context.CheckIns.Remove(checkIn);
                context.SaveChanges();
            }
            return true;
        }

        /// <summary>
        /// Only marks the row Deleted; the removal reaches the database when the caller calls
        /// SaveChanges on this same context.
        /// </summary>
        public static bool DeleteCheckIn(Int32 targetTypeId, CheckInTargetType targetType, MELVILIAContext context)
        {
            var checkIn = context.CheckIns.Where(x => x.TargetTypeID == targetTypeId && x.TargetType == targetType)
                                            .FirstOrDefault();
            if (checkIn == null)
            {
                return false;
            }
            context.Entry(checkIn).State = System.Data.Entity.EntityState.Deleted;            
            return true;
        }

        /// <summary>
        /// Returns the first matching row or null, read through a context that is disposed before
        /// the caller gets the entity.
        /// </summary>
        public static CheckIn GetCheckIn(Int32 targetTypeId, CheckInTargetType targetType)
        {
            using (var context = new MELVILIAContext(0))
            {
                var checkIn = context.CheckIns.Where(x => x.TargetTypeID == targetTypeId && x.TargetType == targetType)
                                            .FirstOrDefault();
                if (checkIn != null)
                {
                    return checkIn;
                }
                return null;
            }
        }

        public static CheckIn GetCheckIn(Int32 targetTypeId, CheckInTargetType targetType, MELVILIAContext context)
        {            
            var checkIn = context.CheckIns.Where(x => x.TargetTypeID == targetTypeId && x.TargetType == targetType)
                                .FirstOrDefault();
            if (checkIn != null)
            {
                return checkIn;
            }
            return null;            
        }

        /// <summary>
        /// Returns null when the target is free, otherwise a message naming the holder by FIO.
        /// </summary>
        public static string GetError(CheckInTargetType targetType, Int32 targetTypeId)
        {
            using (var context = new MELVILIAContext(0))
            {
                var checkIn = context.CheckIns.Where(x => x.TargetTypeID == targetTypeId && x.TargetType == targetType).FirstOrDefault();
                if (checkIn != null)
                {
                    // If the user row is missing, user is null and the interpolation inserts an
                    // empty name instead of throwing.
                    var user = context.MELVILIA_USERS.Where(x => x.Id == checkIn.UserId).FirstOrDefault();
                    return $"Пользователь {user?.FIO} уже выполняет данную операцию.";
                }
            }
            return null;
        }

        public static string GetError(CheckInTargetType targetType, Int32 targetTypeId, MELVILIAContext context)
        {            
                var checkIn = context.CheckIns.Where(x => x.TargetTypeID == targetTypeId && x.TargetType == targetType).FirstOrDefault();
                if (checkIn != null)
                {
                    var user = context.MELVILIA_USERS.Where(x => x.Id == checkIn.UserId).FirstOrDefault();
                    return $"Пользователь {user?.FIO} уже выполняет данную операцию.";
                }
                return null;            
        }
    }
}
